/*
 * Drives a real MainForm while the test plays the login server through Connection on port 14001.
 * SetUp saves and clears the launcher's registry key, then points the LoginServerHost setting at
 * loopback before the form is built and shown. Await and WaitUntil pump the UI thread while the
 * test waits, so the form's handlers keep running. TearDown closes any peer and waits for the
 * launcher to log the loss. It then disposes the form and restores the saved registry values.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Microsoft.Win32;
using NUnit.Framework;

namespace KALauncher
{
  // The jobs, through the real MainForm against a peer on 127.0.0.1:14001.
  [TestFixture]
  public class LauncherJobTests
  {
    private const string RegistryPath = "Software\\KeroroFighterOrigin";
    /// <summary>
    /// Values found under the key before the test, or null when it did not exist, in which case
    /// TearDown leaves the key deleted.
    /// </summary>
    private Dictionary<string, object> savedRegistry;
    private TcpListener listener;
    private TcpClient peerClient;
    private MainForm form;

    [SetUp]
    public void SetUp()
    {
      // OpenSubKey gives null for a missing key, so the ?. leaves savedRegistry null.
      using (RegistryKey key = Registry.CurrentUser.OpenSubKey(RegistryPath))
        this.savedRegistry = key?.GetValueNames().ToDictionary(name => name, name => key.GetValue(name));
      Registry.CurrentUser.DeleteSubKeyTree(RegistryPath, false);
      this.peerClient = null;
      Properties.Settings.Default["LoginServerHost"] = "127.0.0.1";
      this.listener = new TcpListener(IPAddress.Loopback, 14001);
      this.listener.Start();
      this.form = new MainForm();
      this.form.Show();
    }

    [TearDown]
    public void TearDown()
    {
      try
      {
        if (this.peerClient != null)
        {
          // Closing the peer ends the launcher's connection; waiting for its disconnect line lets
          // that handling finish before the form is disposed.
          this.peerClient.Close();
          this.WaitUntil(() => this.Log.Contains("서버와 연결이 끊어졌습니다."));
        }
      }
      finally
      {
        this.form.Dispose();
        this.listener.Stop();
        // The key is deleted and rebuilt from savedRegistry, so values a test wrote do not outlast
        // it.
        Registry.CurrentUser.DeleteSubKeyTree(RegistryPath, false);
        if (this.savedRegistry != null)
        {
          using (RegistryKey key = Registry.CurrentUser.CreateSubKey(RegistryPath))
          {
            foreach (KeyValuePair<string, object> value in this.savedRegistry)
              key.SetValue(value.Key, value.Value);
          }
        }
      }
    }

    [Test]
    public void StartLogsVersionAndPortal()
    {
      StringAssert.Contains("버전 : 2.5.9.6", this.Log);
      StringAssert.Contains("주소 : https://www.game-portal.example", this.Log);
    }

    [Test]
    public void RememberedSignInIsRestoredOnlyWhileTicked()
    {
      this.Control<CheckBox>("checkBoxAutoLogin").Checked = true;
      this.Control<TextBox>("textBoxID").Text = "tester";
      this.Control<TextBox>("textBoxPW").Text = "비밀번호";
      // SaveRegistry writes the key: the stored LoginPW must differ from the typed text, yet a new
      // form built from it must show 비밀번호 again.
      this.form.SaveRegistry();
      using (RegistryKey key = Registry.CurrentUser.OpenSubKey(RegistryPath))
        Assert.That(key.GetValue("LoginPW"), Is.Not.EqualTo("비밀번호"), "password stored as plain text");
      using (MainForm next = new MainForm())
      {
        Assert.That(next.Controls["textBoxID"].Text, Is.EqualTo("tester"));
        Assert.That(next.Controls["textBoxPW"].Text, Is.EqualTo("비밀번호"));
        ((CheckBox) next.Controls["checkBoxAutoLogin"]).Checked = false;
        // Saving with the box unticked must clear the remembered ID and password, which the third
        // form checks.
        next.SaveRegistry();
      }
      using (MainForm next = new MainForm())
      {
        Assert.That(((CheckBox) next.Controls["checkBoxAutoLogin"]).Checked, Is.False);
        Assert.That(next.Controls["textBoxID"].Text, Is.Empty);
        Assert.That(next.Controls["textBoxPW"].Text, Is.Empty);
      }
    }

    [Test]
    public void AcceptedSignInAuthenticates()
    {
      this.SignIn();
      Assert.That(this.Control<Button>("buttonGameStart").Enabled, Is.True);
      Assert.That(this.Control<Button>("buttonSignIn").Text, Is.EqualTo("로그아웃"));
      Assert.That(this.Control<TextBox>("textBoxID").Enabled, Is.False);
    }

    [Test]
    public void SignOutSendsItAndClearsTheFields()
    {
      Connection peer = this.SignIn();
      // While signed in, the same button signs out and must send (2,5).
      this.Control<Button>("buttonSignIn").PerformClick();
      InPacket packet = this.Await(peer.Receive);
      Assert.That(new[] { packet.ReadByte(), packet.ReadByte() }, Is.EqualTo(new byte[] { 2, 5 }));
      this.WaitUntil(() => this.Control<TextBox>("textBoxID").Text.Length == 0);
      Assert.That(this.Control<TextBox>("textBoxPW").Text, Is.Empty);
      Assert.That(this.Control<Button>("buttonSignIn").Text, Is.EqualTo("로그인"));
      Assert.That(this.Control<Button>("buttonGameStart").Enabled, Is.False);
    }

    [Test]
    public void GameStartPatchesTheGameFolder()
    {
      string root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
      string served = Directory.CreateDirectory(Path.Combine(root, "ftp")).FullName;
      string game = Directory.CreateDirectory(Path.Combine(root, "game")).FullName;
      string oldDirectory = Directory.GetCurrentDirectory();
      int port = FreePort();
      string uri = "ftp://127.0.0.1:" + port + "/";
      File.WriteAllText(Path.Combine(served, "new.txt"), "new file");
      File.WriteAllText(Path.Combine(served, "old.txt"), "old file, version 2");
      File.WriteAllText(Path.Combine(served, "same.txt"), "served copy that must not be fetched");
      File.WriteAllText(Path.Combine(game, "KAAgent.exe"), "agent");
      File.WriteAllText(Path.Combine(game, "old.txt"), "old file, version 1");
      File.WriteAllText(Path.Combine(game, "same.txt"), "current file");
      File.WriteAllText(Path.Combine(game, "gone.txt"), "file to delete");
      // Lines are path|hash|URI. After the leading line with empty fields: new.txt is missing
      // locally and old.txt differs. The listed hash for same.txt matches the local file, so the
      // different served copy must not be fetched. gone.txt has hash 0 and no URI and must be
      // deleted.
      File.WriteAllLines(Path.Combine(served, "patch.lst"), new[]
      {
        "||comment line",
        "new.txt|" + Hash("new file") + "|" + uri + "new.txt",
        "old.txt|" + Hash("old file, version 2") + "|" + uri + "old.txt",
        "same.txt|" + Hash("current file") + "|" + uri + "same.txt",
        "gone.txt|0|"
      });
      Process ftp = Process.Start(new ProcessStartInfo("/usr/bin/python3", "-m pyftpdlib -i 127.0.0.1 -p " + port + " -d " + served) { UseShellExecute = false });
      try
      {
        this.WaitUntil(() => Listening(port));
        // The launcher's relative patch paths and the File calls below both resolve against this
        // directory.
        Directory.SetCurrentDirectory(game);
        Connection peer = this.SignIn();
        this.Control<Button>("buttonGameStart").PerformClick();
        // Game start first asks for the patch list with (4,1); the reply (4,2) carries the list's
        // FTP address, as LoginServer sends it.
        InPacket packet = this.Await(peer.Receive);
        Assert.That(new[] { packet.ReadByte(), packet.ReadByte() }, Is.EqualTo(new byte[] { 4, 1 }));
        OutPacket patchList = new OutPacket(4, 2);
        patchList.Write(uri + "patch.lst");
        peer.Send(patchList);
        // Files are checked as soon as (4,3) arrives, so the test relies on patching being done
        // before the launcher sends it.
        packet = this.Await(peer.Receive);
        Assert.That(new[] { packet.ReadByte(), packet.ReadByte() }, Is.EqualTo(new byte[] { 4, 3 }));
        Assert.That(File.ReadAllText("new.txt"), Is.EqualTo("new file"));
        Assert.That(File.ReadAllText("old.txt"), Is.EqualTo("old file, version 2"));
        Assert.That(File.ReadAllText("same.txt"), Is.EqualTo("current file"));
        Assert.That(File.Exists("gone.txt"), Is.False);
        // Four entries follow the leading line, and the bar is expected to reach four.
        Assert.That(this.Control<ProgressBar>("progressBarFile").Value, Is.EqualTo(4));
        StringAssert.Contains("게임 시작", this.Log);
      }
      finally
      {
        Directory.SetCurrentDirectory(oldDirectory);
        ftp.Kill();
        Directory.Delete(root, true);
      }
    }

    [Test]
    public void ServerMessagesLogAndSignOut()
    {
      Connection peer = this.SignIn();
      // (1,6) carries a counted string for the launcher's log; (2,6) has no body and must sign the
      // launcher out.
      OutPacket notice = new OutPacket(1, 6);
      notice.Write("점검 안내");
      peer.Send(notice);
      this.WaitUntil(() => this.Log.Contains("점검 안내"));
      peer.Send(new OutPacket(2, 6));
      this.WaitUntil(() => !this.Control<Button>("buttonGameStart").Enabled);
    }

    [Test]
    public void ConnectionLossEnablesThePanelAgain()
    {
      this.SignIn();
      // Dropping the peer's side ends the connection; peerClient is then cleared so TearDown does
      // not close it and wait again.
      this.peerClient.Close();
      this.WaitUntil(() => this.Log.Contains("서버와 연결이 끊어졌습니다."));
      this.peerClient = null;
      Assert.That(this.Control<TextBox>("textBoxID").Enabled, Is.True);
      Assert.That(this.Control<Button>("buttonSignIn").Text, Is.EqualTo("로그인"));
      Assert.That(this.Control<TextBox>("textBoxPW").Text, Is.Empty);
      Assert.That(this.Control<Button>("buttonGameStart").Enabled, Is.False);
    }

    // Clicks 로그인 and plays the server: the launcher must send its server type, then the ID and password.
    private Connection SignIn()
    {
      this.Control<TextBox>("textBoxID").Text = "tester";
      this.Control<TextBox>("textBoxPW").Text = "비밀번호";
      this.Control<Button>("buttonSignIn").PerformClick();
      // Clicking makes the launcher connect to the listener from SetUp; the accept runs on a pool
      // thread while the form is pumped.
      this.peerClient = this.Await(this.listener.AcceptTcpClient);
      Connection peer = new Connection(this.peerClient.GetStream(), Connection.LauncherName(0), Connection.LauncherName(1));
      InPacket packet = this.Await(peer.Receive);
      Assert.That(new[] { packet.ReadByte(), packet.ReadByte() }, Is.EqualTo(new byte[] { 1, 2 }));
      Assert.That(packet.ReadInt32(), Is.EqualTo(400));
      packet = this.Await(peer.Receive);
      // (2,1) is followed by one byte that must be 2, then the two 256-byte fields.
      Assert.That(new[] { packet.ReadByte(), packet.ReadByte(), packet.ReadByte() }, Is.EqualTo(new byte[] { 2, 1, 2 }));
      Assert.That(packet.ReadString(256), Is.EqualTo("tester"));
      Assert.That(packet.ReadString(256), Is.EqualTo("비밀번호"));
      // (2,3) accepts the sign-in; LoginServer answers a wrong password with (2,2) and a message.
      peer.Send(new OutPacket(2, 3));
      this.WaitUntil(() => this.Control<Button>("buttonGameStart").Enabled);
      return peer;
    }

    private string Log => this.Control<RichTextBox>("richTextBoxLog").Text;

    /// <summary>
    /// Looks up by name among the form's direct children only; a missing name gives null.
    /// </summary>
    private T Control<T>(string name) where T : Control => (T) this.form.Controls[name];

    /// <summary>
    /// Runs a blocking call such as Receive or AcceptTcpClient on the thread pool and pumps the UI
    /// until the call ends. A failed call rethrows from Result inside an AggregateException, and on
    /// timeout the task is left running.
    /// </summary>
    private T Await<T>(Func<T> work)
    {
      Task<T> task = Task.Run(work);
      this.WaitUntil(() => task.IsCompleted);
      return task.Result;
    }

    // Pumps the UI thread until the condition holds, for at most ten seconds.
    private void WaitUntil(Func<bool> condition)
    {
      Stopwatch watch = Stopwatch.StartNew();
      while (!condition())
      {
        Assert.That(watch.Elapsed, Is.LessThan(TimeSpan.FromSeconds(10)), "timed out");
        Application.DoEvents();
        Thread.Sleep(10);
      }
    }

    /// <summary>
    /// The test texts are ASCII, which MS949 and the UTF-8 of File.WriteAllText encode alike, so
    /// these hashes are of the files' own bytes.
    /// </summary>
    private static uint Hash(string text) => SimpleHash.Function(Packet.MS949.GetBytes(text));

    private static int FreePort()
    {
      // Port 0 makes the OS pick a free port, which is read back after Start; the probe is then
      // stopped so the FTP server can bind that port.
      TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
      probe.Start();
      int port = ((IPEndPoint) probe.LocalEndpoint).Port;
      probe.Stop();
      return port;
    }

    private static bool Listening(int port)
    {
      try
      {
        using (new TcpClient("127.0.0.1", port))
          return true;
      }
      catch (SocketException)
      {
        return false;
      }
    }
  }
}
