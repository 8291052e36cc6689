/*
 * Checks the launcher's building blocks without a form. It covers Cipher keys that both ends
 * advance with InnoHash and the OutPacket and InPacket string layouts. It also covers the codes
 * ClientSocket.ConnectAsync returns against a Connection peer, a split frame or a closed port, and
 * XMRPath parsing and path checks. The socket tests listen on port 0, so the OS picks their port.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using NUnit.Framework;

namespace KALauncher
{
  // The rules the jobs rest on: cipher, packet strings, handshake, patch list entries.
  [TestFixture]
  public class RuleTests
  {
    [Test]
    public void CipherRoundTripsWhileBothEndsAdvanceTheKey()
    {
      // Both ends start from one key and each advances it with InnoHash after every packet, so
      // they stay in step over all three bodies.
      int encryptKey = 0x2F6A1C35, decryptKey = encryptKey;
      foreach (string text in new[] { "첫 번째 패킷", "second body", "third body, longer than the others" })
      {
        byte[] plain = Packet.MS949.GetBytes(text);
        byte[] body = (byte[]) plain.Clone();
        Cipher.Encrypt(encryptKey, body);
        encryptKey = Cipher.InnoHash(encryptKey);
        Assert.That(body, Is.Not.EqualTo(plain));
        Cipher.Decrypt(decryptKey, body);
        decryptKey = Cipher.InnoHash(decryptKey);
        Assert.That(body, Is.EqualTo(plain));
      }
      // encryptKey has already advanced; decrypting with that key plus one must not give the text
      // back.
      byte[] wrong = Packet.MS949.GetBytes("wrong key");
      Cipher.Encrypt(encryptKey, wrong);
      Cipher.Decrypt(encryptKey + 1, wrong);
      Assert.That(wrong, Is.Not.EqualTo(Packet.MS949.GetBytes("wrong key")));
    }

    [Test]
    public void PacketStringsAreFixedFieldsOrCounted()
    {
      OutPacket outPacket = new OutPacket(1, 5);
      outPacket.Write("아이디", 8);
      outPacket.Write("0123456789", 4);
      outPacket.Write("서버 공지");
      byte[] bytes = outPacket.ToArray();
      // 2 header bytes come first, then the 8-byte field: the 6 MS949 bytes of 아이디 followed by two
      // zero bytes at indexes 8 and 9. Next is the 4-byte field cut to 0123, then 4 bytes ahead of
      // the 9 MS949 bytes of 서버 공지, 27 in all.
      Assert.That(bytes.Length, Is.EqualTo(2 + 8 + 4 + 4 + 9));
      Assert.That(new[] { bytes[8], bytes[9] }, Is.EqualTo(new byte[2]));
      InPacket inPacket = new InPacket(bytes);
      inPacket.ReadBytes(2);
      Assert.That(inPacket.ReadString(8), Is.EqualTo("아이디"));
      Assert.That(inPacket.ReadString(4), Is.EqualTo("0123"));
      // A size of -1 reads the counted form that Write produces when no size is given.
      Assert.That(inPacket.ReadString(-1), Is.EqualTo("서버 공지"));
    }

    [TestCase(0, -1)]
    [TestCase(1, -2)]
    public void HandshakeWithAnotherLauncherNameIsRefused(int wrongName, int expected)
    {
      TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
      listener.Start();
      try
      {
        ClientSocket socket = new ClientSocket("127.0.0.1", ((IPEndPoint) listener.LocalEndpoint).Port, 400, packet => { }, () => { });
        Task<int> connect = Task.Run(() => socket.ConnectAsync());
        using (TcpClient peer = listener.AcceptTcpClient())
        {
          // The constructor sends the handshake at once; a wrong first name must make ConnectAsync
          // give -1, a wrong second name -2.
          new Connection(peer.GetStream(), wrongName == 0 ? "old launcher" : Connection.LauncherName(0), wrongName == 1 ? "old launcher" : Connection.LauncherName(1));
          Assert.That(connect.Result, Is.EqualTo(expected));
        }
      }
      finally
      {
        listener.Stop();
      }
    }

    [Test]
    public void FramesSplitAcrossReadsArriveWhole()
    {
      TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
      listener.Start();
      try
      {
        TaskCompletionSource<string> received = new TaskCompletionSource<string>();
        // The handler gives the second header byte followed by the counted string. The close
        // handler sets "closed", so a dropped connection fails the check instead of leaving Result
        // waiting.
        ClientSocket socket = new ClientSocket("127.0.0.1", ((IPEndPoint) listener.LocalEndpoint).Port, 400, packet => received.TrySetResult(packet.ReadBytes(2)[1] + packet.ReadString(-1)), () => received.TrySetResult("closed"));
        Task<int> connect = Task.Run(() => socket.ConnectAsync());
        using (TcpClient peer = listener.AcceptTcpClient())
        {
          OutPacket handshake = new OutPacket(1, 1);
          // Handshake fields are the peer's send key, the first name, the peer's receive key and
          // the second name, all sent without the cipher.
          handshake.Write(0x1234);
          handshake.Write(Connection.LauncherName(0), 256);
          handshake.Write(0x5678);
          handshake.Write(Connection.LauncherName(1), 256);
          WriteSplit(peer.GetStream(), handshake.ToArray());
          Assert.That(connect.Result, Is.EqualTo(0));
          OutPacket notice = new OutPacket(1, 6);
          notice.Write("나뉘어 도착한 공지");
          byte[] body = notice.ToArray();
          // Ciphered with the first handshake key, which the launcher uses to decrypt what the
          // peer sends.
          Cipher.Encrypt(0x1234, body);
          WriteSplit(peer.GetStream(), body);
          Assert.That(received.Task.Result, Is.EqualTo("6나뉘어 도착한 공지"));
        }
      }
      finally
      {
        listener.Stop();
      }
    }

    // Writes one frame in two pieces, the second after a pause.
    private static void WriteSplit(NetworkStream stream, byte[] body)
    {
      stream.Write(BitConverter.GetBytes((ushort) (2 + body.Length)), 0, 2);
      stream.Write(body, 0, body.Length / 2);
      stream.Flush();
      // The pause lets the first half of the body arrive on its own before the rest is written.
      Thread.Sleep(200);
      stream.Write(body, body.Length / 2, body.Length - body.Length / 2);
    }

    [Test]
    public void HandshakeWithNothingListeningGivesTheSocketError()
    {
      TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
      listener.Start();
      int port = ((IPEndPoint) listener.LocalEndpoint).Port;
      listener.Stop();
      ClientSocket socket = new ClientSocket("127.0.0.1", port, 400, packet => { }, () => { });
      // The port was just free and nothing listens on it, so the connect error itself comes back
      // as an int, apart from the handshake's -1 and -2.
      Assert.That(Task.Run(() => socket.ConnectAsync()).Result, Is.EqualTo((int) SocketError.ConnectionRefused));
    }

    [Test]
    public void PatchListEntryParsesAndPrintsBack()
    {
      XMRPath entry = new XMRPath("data/file.dat|3576649783|ftp://127.0.0.1/data/file.dat");
      Assert.That(entry.FilePath, Is.EqualTo("data/file.dat"));
      // 3576649783 exceeds int.MaxValue, so the hash field must parse as an unsigned 32-bit
      // number.
      Assert.That(entry.FileHash, Is.EqualTo(3576649783u));
      Assert.That(entry.URI, Is.EqualTo("ftp://127.0.0.1/data/file.dat"));
      Assert.That(entry.ToString(), Is.EqualTo("data/file.dat|3576649783|ftp://127.0.0.1/data/file.dat"));
    }

    [Test]
    public void PatchEntryOutsideTheGameFolderIsRefused()
    {
      string root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
      string oldDirectory = Directory.GetCurrentDirectory();
      Directory.SetCurrentDirectory(Directory.CreateDirectory(Path.Combine(root, "game")).FullName);
      try
      {
        // ../outside.txt points above the current game folder; DownloadFile must throw
        // InvalidDataException and leave nothing in root.
        XMRPath entry = new XMRPath("../outside.txt", 0, "ftp://127.0.0.1:1/outside.txt");
        Assert.ThrowsAsync<InvalidDataException>(() => entry.DownloadFile());
        Assert.That(File.Exists(Path.Combine(root, "outside.txt")), Is.False);
      }
      finally
      {
        Directory.SetCurrentDirectory(oldDirectory);
        Directory.Delete(root, true);
      }
    }
  }
}
