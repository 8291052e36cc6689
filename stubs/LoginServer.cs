// Stand-in for the game's login server (not a rebuild of it): it speaks the launcher's
// protocol on 127.0.0.1:14001 so that sign-in, patching and game start can be run here.
// Built with Connection.cs and the launcher's own Cipher and packet classes (linked from src/).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace KALauncher
{
  /// <summary>
  /// Reads its flags and the space-separated ID and password pairs in accounts.txt, then accepts
  /// loopback clients on a background thread. Each client is served by Serve on its own thread
  /// until Receive returns null or an IOException ends it. Console lines box, log and signout
  /// become packets sent to every connection in the shared list, which is locked for adding,
  /// removing and sending.
  /// </summary>
  internal static class LoginServer
  {
    private static readonly List<Connection> connections = new List<Connection>();
    private static Dictionary<string, string> accounts;
    private static string name0 = Connection.LauncherName(0);
    private static string patchList = "patch.lst";
    private static bool refuseLaunch;

    private static void Main(string[] args)
    {
      for (int i = 0; i < args.Length; i++)
      {
        if (args[i] == "--outdated")
          name0 = "outdated launcher";
        else if (args[i] == "--list")
          patchList = args[++i];
        else if (args[i] == "--refuse-launch")
          refuseLaunch = true;
      }
      accounts = File.ReadAllLines("accounts.txt").Select(entry => entry.Split(' ')).ToDictionary(f => f[0], f => f[1]);
      TcpListener listener = new TcpListener(IPAddress.Loopback, 14001);
      listener.Start();
      new Thread(() =>
      {
        while (true)
        {
          TcpClient client = listener.AcceptTcpClient();
          new Thread(() => Serve(client)) { IsBackground = true }.Start();
        }
      }) { IsBackground = true }.Start();
      Console.WriteLine("Login server stand-in on 127.0.0.1:14001. Type 'box <text>', 'log <text>' or 'signout'; Ctrl-D stops it.");
      string line;
      while ((line = Console.ReadLine()) != null)
      {
        string[] words = line.Split(new char[] { ' ' }, 2);
        OutPacket packet = words[0] == "box" ? new OutPacket(1, 5) : words[0] == "log" ? new OutPacket(1, 6) : words[0] == "signout" ? new OutPacket(2, 6) : null;
        if (packet == null)
          continue;
        if (words[0] != "signout")
          packet.Write(words.Length > 1 ? words[1] : "");
        lock (connections)
        {
          foreach (Connection connection in connections)
            connection.Send(packet);
        }
      }
    }

    private static void Serve(TcpClient client)
    {
      Connection connection = new Connection(client.GetStream(), name0, Connection.LauncherName(1));
      lock (connections)
        connections.Add(connection);
      try
      {
        InPacket packet;
        while ((packet = connection.Receive()) != null)
        {
          int sid = packet.ReadByte(), mid = packet.ReadByte();
          Console.Write("received ({0},{1})", sid, mid);
          if (sid == 1 && mid == 2)
            Console.Write(" server type {0}", packet.ReadInt32());
          if (sid == 2 && mid == 1)
          {
            packet.ReadByte();
            string id = packet.ReadString(256);
            string password = packet.ReadString(256);
            Console.Write(" id {0}", id);
            string listed;
            connection.SignedIn = accounts.TryGetValue(id, out listed) && listed == password;
            OutPacket reply = new OutPacket(2, connection.SignedIn ? 3 : 2);
            if (!connection.SignedIn)
              reply.Write("아이디 또는 비밀번호가 맞지 않습니다.");
            connection.Send(reply);
          }
          else if (sid == 2 && mid == 5)
            connection.SignedIn = false;
          else if (sid == 4 && mid == 1 && connection.SignedIn)
          {
            OutPacket reply = new OutPacket(4, 2);
            reply.Write("ftp://127.0.0.1:2121/" + patchList);
            connection.Send(reply);
          }
          else if (sid == 4 && mid == 3)
          {
            OutPacket reply = new OutPacket(4, 4);
            reply.Write(refuseLaunch ? "" : Guid.NewGuid().ToString("N"), 256);
            if (refuseLaunch)
              reply.Write("서버 점검 중입니다.");
            connection.Send(reply);
          }
          Console.WriteLine();
        }
      }
      catch (IOException)
      {
      }
      finally
      {
        lock (connections)
          connections.Remove(connection);
        client.Close();
      }
    }
  }
}
