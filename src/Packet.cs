/*
 * Shares the code page 949 encoding and StrLen, which counts bytes before the first zero, or all
 * bytes if there is none.
 */
using System.Text;

namespace KALauncher
{
  internal class Packet
  {
    public static readonly Encoding MS949 = Encoding.GetEncoding(949);

    public static int StrLen(byte[] buf)
    {
      int index = 0;
      while (index < buf.Length && buf[index] != 0)
        ++index;
      return index;
    }
  }
}
