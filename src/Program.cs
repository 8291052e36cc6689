/*
 * Starts the Windows Forms app with visual styles and runs MainForm until it closes.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace KALauncher
{
  internal static class Program
  {
    [DllImport("kernel32", EntryPoint = "AllocConsole")]
    private static extern bool AllocConsole();

    [STAThread]
    private static void Main()
    {
      Application.EnableVisualStyles();
      Application.SetCompatibleTextRenderingDefault(false);
      Application.Run(new MainForm());
    }
  }
}
