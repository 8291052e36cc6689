/*
 * Declares the user32 SendMessage overload and the struct used to pass a string to another window
 * through WM_COPYDATA.
 */
using System;
using System.Runtime.InteropServices;

namespace KALauncher
{
  public static class NativeFunctions
  {
    public const int WM_COPYDATA = 74;

    [DllImport("user32.dll", EntryPoint = "SendMessage", CharSet = CharSet.Auto)]
    public static extern IntPtr SendMessage(
      IntPtr hWnd,
      int Msg,
      IntPtr wParam,
      ref NativeFunctions.COPYDATASTRUCT lParam);

    public struct COPYDATASTRUCT
    {
      public IntPtr dwData;
      public int cbData;
      /// <summary>
      /// Marshalled as a pointer to an ANSI copy.
      /// </summary>
      [MarshalAs(UnmanagedType.LPStr)]
      public string lpData;
    }
  }
}
