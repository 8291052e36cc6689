// Part of the login server stand-in (not a rebuild of the game's server): one launcher
// connection seen from the server's end, built on the launcher's own Cipher and packet classes.
// The tests use it as their peer too.
using System;
using System.IO;
using System.Reflection;

namespace KALauncher
{
  // A plain handshake, then ciphered frames.
  internal class Connection
  {
    private readonly Stream stream;
    private int sendKey;
    private int receiveKey;

    public bool SignedIn { get; set; }

    public Connection(Stream stream, string name0, string name1)
    {
      this.stream = stream;
      Random random = new Random();
      this.sendKey = random.Next();
      this.receiveKey = random.Next();
      OutPacket handshake = new OutPacket(1, 1);
      handshake.Write(this.sendKey);
      handshake.Write(name0, 256);
      handshake.Write(this.receiveKey);
      handshake.Write(name1, 256);
      this.Write(handshake.ToArray());
    }

    // The names the launcher expects in the handshake (its own private constants).
    public static string LauncherName(int index) => (string) typeof (ClientSocket).GetField("LAUNCHER_KEY" + index, BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);

    public void Send(OutPacket packet)
    {
      byte[] body = packet.ToArray();
      lock (this.stream)
      {
        Cipher.Encrypt(this.sendKey, body);
        this.sendKey = Cipher.InnoHash(this.sendKey);
        this.Write(body);
      }
    }

    // Returns null once the launcher has closed the connection.
    public InPacket Receive()
    {
      byte[] header = this.ReadFully(2);
      byte[] body = header == null ? null : this.ReadFully(BitConverter.ToUInt16(header, 0) - 2);
      if (body == null)
        return null;
      Cipher.Decrypt(this.receiveKey, body);
      this.receiveKey = Cipher.InnoHash(this.receiveKey);
      return new InPacket(body);
    }

    private void Write(byte[] body)
    {
      this.stream.Write(BitConverter.GetBytes((ushort) (2 + body.Length)), 0, 2);
      this.stream.Write(body, 0, body.Length);
    }

    private byte[] ReadFully(int size)
    {
      byte[] buf = new byte[size];
      for (int read = 0, n; read < size; read += n)
      {
        if ((n = this.stream.Read(buf, read, size - read)) == 0)
          return null;
      }
      return buf;
    }
  }
}
