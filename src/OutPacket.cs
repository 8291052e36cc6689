/*
 * Builds outgoing packets in a growing buffer: two header bytes, then fields, with strings in the
 * MS949 layouts InPacket reads.
 */
using System;
using System.IO;

namespace KALauncher
{
  internal class OutPacket : BinaryWriter
  {
    public OutPacket(int sid, int mid) : base(new MemoryStream(16), Packet.MS949)
    {
      this.Write((byte) sid);
      this.Write((byte) mid);
    }

    public byte[] ToArray() => ((MemoryStream) this.BaseStream).ToArray();

    public override void Write(string value) => this.Write(value, -1);

    /// <summary>
    /// Length -1 adds an Int32 count and -2 a byte count plus a trailing zero. A positive length
    /// zero-pads or cuts; for example, "ab" with 4 gives 61 62 00 00.
    /// </summary>
    public void Write(string value, int length)
    {
      byte[] bytes = Packet.MS949.GetBytes(value);
      if (length < 0)
      {
        int byteCount = bytes.Length;
        switch (-length)
        {
          case 1:
            this.Write(byteCount);
            break;
          case 2:
            this.Write((byte) byteCount);
            ++byteCount;
            break;
        }
        length = byteCount;
      }
      byte[] destinationArray = new byte[length];
      Array.Copy(bytes, destinationArray, Math.Min(bytes.Length, length));
      this.Write(destinationArray);
    }
  }
}
