using System;
using System.IO;

namespace KALauncher
{
  internal class InPacket : BinaryReader
  {
    private string str;

    public InPacket(byte[] input) : base((Stream) new MemoryStream(input, false), Packet.MS949)
    {
      this.str = BitConverter.ToString(input);
    }

    public override string ReadString() => throw new NotSupportedException();

    public string ReadString(int size) => this.ReadString(-1, size);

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
            size = (int) this.ReadByte() + 1;
            break;
        }
      }
      byte[] buf = this.ReadBytes(size);
      if (length == -1)
        length = Packet.StrLen(buf);
      byte[] destinationArray = new byte[length];
      Array.Copy((Array) buf, (Array) destinationArray, destinationArray.Length);
      return Packet.MS949.GetString(destinationArray);
    }

  }
}
