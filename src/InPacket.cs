/*
 * Wraps a received packet in a reader that decodes text as MS949. Every string read needs a fixed
 * field size or a length prefix, matching the layouts OutPacket writes.
 */
using System;
using System.IO;

namespace KALauncher
{
  internal class InPacket : BinaryReader
  {
    private string hex;

    public InPacket(byte[] input) : base(new MemoryStream(input, false), Packet.MS949)
    {
      this.hex = BitConverter.ToString(input);
    }

    public override string ReadString() => throw new NotSupportedException();

    public string ReadString(int size) => this.ReadString(-1, size);

    /// <summary>
    /// Size -1 reads an Int32 prefix and -2 reads a byte prefix plus one. For example, prefix 2
    /// followed by "ab\0" reads 3 bytes, which StrLen trims to "ab".
    /// </summary>
    public string ReadString(int length, int size)
    {
      if (size < 0)
      {
        switch (-size)
        {
          case 1:
            size = this.ReadInt32();
            break;
          case 2:
            size = this.ReadByte() + 1;
            break;
        }
      }
      byte[] buf = this.ReadBytes(size);
      if (length == -1)
        length = Packet.StrLen(buf);
      byte[] destinationArray = new byte[length];
      Array.Copy(buf, destinationArray, destinationArray.Length);
      return Packet.MS949.GetString(destinationArray);
    }

  }
}
