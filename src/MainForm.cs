/*
 * Runs the launcher window. The first sign-in click connects to the login server, later clicks
 * send login or logout packets, and ProcessPacket reacts to replies by their two header bytes.
 * Reply (4,2) checks files from an FTP list, downloads mismatches and hands a launcher self-update
 * to KAAgent.exe. Reply (4,4) stores a token and starts the game with this window's handle as its
 * argument, and WndProc later copies that token to the window named in message 2258's WParam. The
 * socket, authen and signUpMode fields carry state between handlers, and ResetByNetwork drops the
 * socket so the next click reconnects.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using Microsoft.Win32;

namespace KALauncher
{
  public class MainForm : Form
  {
    /// <summary>
    /// Null until the first sign-in click and again after ResetByNetwork; buttonSignIn_Click
    /// reconnects whenever it is null or disconnected.
    /// </summary>
    private ClientSocket socket;
    private bool signUpMode;
    /// <summary>
    /// Set by reply (2,3). It decides whether the sign-in button logs out and whether game start is
    /// enabled.
    /// </summary>
    private bool authen;
    /// <summary>
    /// Holds this window's handle as text, passed as the game's command line when reply (4,4)
    /// starts it.
    /// </summary>
    private string processParam;
    /// <summary>
    /// Stays empty until reply (4,4) supplies a nonempty token.
    /// </summary>
    private string token;
    private System.ComponentModel.IContainer components;
    private TextBox textBoxID;
    private TextBox textBoxPW;
    private Button buttonSignIn;
    private CheckBox checkBoxAutoLogin;
    private LinkLabel linkLabelSignUp;
    private Button buttonGameStart;
    private RichTextBox richTextBoxLog;
    private ProgressBar progressBarFile;

    public MainForm()
    {
      this.InitializeComponent();
      this.processParam = this.Handle.ToString();
      this.token = "";
      // Runs after InitializeComponent because it fills the checkbox and text boxes created there.
      this.LoadRegistry();
      this.SignUpMode(this.signUpMode);
      this.SetAuthen(this.authen);
      this.Log("버전 : 2.5.9.6");
      this.Log("주소 : https://www.game-portal.example");
    }

    protected override void WndProc(ref Message m)
    {
      // WParam is used as the target window handle. The reply goes back synchronously as
      // WM_COPYDATA with dwData 1027, the token marshalled as an ANSI string, and cbData set to
      // the token's character count.
      if (m.Msg == 2258)
      {
        IntPtr wParam = m.WParam;
        NativeFunctions.COPYDATASTRUCT lParam = new NativeFunctions.COPYDATASTRUCT();
        lParam.dwData = new IntPtr(1027);
        lParam.cbData = this.token.Length;
        lParam.lpData = this.token;
        NativeFunctions.SendMessage(wParam, NativeFunctions.WM_COPYDATA, IntPtr.Zero, ref lParam);
      }
      base.WndProc(ref m);
    }

    /// <summary>
    /// Stops early when the key is absent or AutoLogin is 0, leaving ID and password blank. The
    /// password is DPAPI-protected for the current user, and a missing or non-byte-array value
    /// yields an empty box.
    /// </summary>
    public void LoadRegistry()
    {
      using (RegistryKey currentUser = Registry.CurrentUser)
      {
        using (RegistryKey registryKey = currentUser.OpenSubKey("Software\\KeroroFighterOrigin"))
        {
          if (registryKey == null)
            return;
          this.checkBoxAutoLogin.Checked = (int) registryKey.GetValue("AutoLogin", 0) != 0;
          if (!this.checkBoxAutoLogin.Checked)
            return;
          this.textBoxID.Text = (string) registryKey.GetValue("LoginID", string.Empty);
          this.textBoxPW.Text = registryKey.GetValue("LoginPW") is byte[] loginPW ? Encoding.UTF8.GetString(ProtectedData.Unprotect(loginPW, null, DataProtectionScope.CurrentUser)) : string.Empty;
          this.buttonSignIn.Focus();
        }
      }
    }

    /// <summary>
    /// With auto-login on, writes AutoLogin=1, the ID and the protected password. With it off,
    /// writes 0 and deletes both values, passing false so absent values do not throw.
    /// </summary>
    public void SaveRegistry()
    {
      using (RegistryKey currentUser = Registry.CurrentUser)
      {
        using (RegistryKey subKey = currentUser.CreateSubKey("Software\\KeroroFighterOrigin"))
        {
          if (this.checkBoxAutoLogin.Checked)
          {
            subKey.SetValue("AutoLogin", 1);
            subKey.SetValue("LoginID", this.textBoxID.Text);
            subKey.SetValue("LoginPW", ProtectedData.Protect(Encoding.UTF8.GetBytes(this.textBoxPW.Text), null, DataProtectionScope.CurrentUser));
          }
          else
          {
            subKey.SetValue("AutoLogin", 0);
            subKey.DeleteValue("LoginID", false);
            subKey.DeleteValue("LoginPW", false);
          }
        }
      }
    }

    /// <summary>
    /// In sign-up mode the main button submits a sign-up and the link offers login; otherwise the
    /// labels are reversed.
    /// </summary>
    public void SignUpMode(bool b)
    {
      this.signUpMode = b;
      this.buttonSignIn.Text = b ? "회원가입" : "로그인";
      this.linkLabelSignUp.Text = b ? "로그인" : "회원가입";
    }

    /// <summary>
    /// b enables the inputs and btn the main button separately, so after authentication the inputs
    /// lock while the button stays usable. Disabling forces signUpMode off and labels the button as
    /// logout, which is why callers that disable the panel restore the mode afterwards.
    /// </summary>
    public void EnableLoginPanel(bool b, bool btn)
    {
      this.textBoxID.Enabled = b;
      this.textBoxPW.Enabled = b;
      if (this.signUpMode & b)
      {
        this.SignUpMode(true);
      }
      else
      {
        this.SignUpMode(false);
        this.buttonSignIn.Text = b ? "로그인" : "로그아웃";
      }
      this.checkBoxAutoLogin.Enabled = b;
      this.buttonSignIn.Enabled = btn;
      this.linkLabelSignUp.Enabled = b;
    }

    /// <summary>
    /// Pressing Enter triggers game start once authenticated, and sign-in otherwise.
    /// </summary>
    public void SetAuthen(bool b)
    {
      this.authen = b;
      this.buttonGameStart.Enabled = b;
      this.progressBarFile.Enabled = b;
      if (b)
      {
        this.AcceptButton = this.buttonGameStart;
        this.buttonGameStart.Focus();
      }
      else
        this.AcceptButton = this.buttonSignIn;
    }

    private async void buttonSignIn_Click(object sender, EventArgs e)
    {
      // Saved because EnableLoginPanel(false, false) resets signUpMode; it is restored after each
      // panel change below.
      bool signUpMode = this.signUpMode;
      if (this.socket == null || this.socket.Disconnected)
      {
        this.EnableLoginPanel(false, false);
        this.SignUpMode(signUpMode);
        this.socket = new ClientSocket(Properties.Settings.Default.LoginServerHost, 14001, 400, this.ProcessPacket, this.ResetByNetwork);
        int errno = await this.socket.ConnectAsync();
        // Code -1 exits at once. Code -2 only warns here, then also reaches the nonzero branch
        // below.
        if (errno == -1)
        {
          MessageBox.Show("런처 업데이트가 필요합니다.");
          Application.Exit();
          return;
        }
        if (errno == -2)
        {
          MessageBox.Show("런처 업데이트를 권장합니다.");
        }
        // Any nonzero code re-enables the panel and restores the saved mode so the user can retry.
        if (errno != 0)
        {
          this.Invoke(new Action(() =>
          {
            MessageBox.Show(string.Format("E{0} : 로그인 서버에 접속할 수 없습니다.", errno));
            this.EnableLoginPanel(true, true);
            this.SignUpMode(signUpMode);
          }));
          return;
        }
        // On a fresh connection, packet (1,2) carrying ServerType goes out before any login
        // traffic.
        OutPacket serverTypePacket = new OutPacket(1, 2);
        serverTypePacket.Write(this.socket.ServerType);
        await this.socket.SendPacket(serverTypePacket);
      }
      // When authenticated, the button acts as logout: it sends (2,5), clears the form and
      // unchecks auto-login, so SaveRegistry below deletes the stored ID and password.
      if (this.authen)
      {
        this.SetAuthen(false);
        await this.socket.SendPacket(new OutPacket(2, 5));
        this.EnableLoginPanel(true, true);
        this.textBoxID.ResetText();
        this.textBoxPW.ResetText();
        this.checkBoxAutoLogin.Checked = false;
      }
      else
      {
        string id = this.textBoxID.Text;
        string pass = this.textBoxPW.Text;
        // InputBox returns null on cancel, which also counts as a mismatch.
        if (this.signUpMode && MainForm.InputBox("사용하실 비밀번호를 똑같이 한번 더 입력해주십시오.", "비밀번호 재확인", "확인", this.textBoxPW.PasswordChar) != pass)
        {
          this.Invoke(new Action(() =>
          {
            MessageBox.Show("비밀번호가 일치하지 않습니다.");
            this.EnableLoginPanel(true, true);
            this.SignUpMode(signUpMode);
          }));
          return;
        }
        // Login packet (2,1) is a byte 2, then the ID and the password, each in a zero-padded
        // 256-byte field; for example, "abc" becomes 3 bytes plus 253 zeros.
        OutPacket outPacket = new OutPacket(2, 1);
        outPacket.Write((byte) 2);
        outPacket.Write(id, 256);
        outPacket.Write(pass, 256);
        await this.socket.SendPacket(outPacket);
      }
      this.SaveRegistry();
    }

    private void linkLabelSignUp_LinkClicked(
      object sender,
      LinkLabelLinkClickedEventArgs e)
    {
      Process.Start("https://www.game-portal.example");
    }

    /// <summary>
    /// The button is re-enabled only by the (4,4) handler or SetAuthen, so one click sends one
    /// (4,1).
    /// </summary>
    private async void buttonGameStart_Click(object sender, EventArgs e)
    {
      this.buttonGameStart.Enabled = false;
      await this.socket.SendPacket(new OutPacket(4, 1));
    }

    /// <summary>
    /// Socket callback that reaches controls only through Invoke or Log. The first two bytes are
    /// the ids that OutPacket's constructor writes, and unknown pairs are ignored.
    /// </summary>
    private async void ProcessPacket(InPacket iPacket)
    {
      byte sid = iPacket.ReadByte();
      byte mid = iPacket.ReadByte();
      switch (sid)
      {
        case 1:
          switch (mid)
          {
            case 3:
              break;
            case 4:
              break;
            case 5:
              // ReadString(-1) reads an Int32 length prefix, matching OutPacket.Write(string).
              string text = iPacket.ReadString(-1);
              this.Invoke(new Action(() => MessageBox.Show(text)));
              break;
            case 6:
              string line = iPacket.ReadString(-1);
              this.Invoke(new Action(() => this.Log(line)));
              break;
          }
          break;
        case 2:
          switch (mid)
          {
            // Login rejected: the inputs come back, and an empty reason suppresses the dialog.
            case 2:
              string reason = iPacket.ReadString(-1);
              this.Invoke(new Action(() =>
              {
                this.EnableLoginPanel(true, true);
                if (reason.Length == 0)
                  return;
                MessageBox.Show(reason);
              }));
              break;
            // Authenticated: the inputs lock, but the button stays enabled and is labeled as
            // logout.
            case 3:
              this.Invoke(new Action(() =>
              {
                this.SetAuthen(true);
                this.EnableLoginPanel(false, true);
              }));
              break;
            case 6:
              this.Invoke(new Action(() => this.SetAuthen(false)));
              break;
          }
          break;
        case 4:
          switch (mid)
          {
            case 2:
              // The string is the FTP URI of the file list. KAAgent.exe must exist in the working
              // directory, because any launcher self-update is handed to it.
              string patchListUri = iPacket.ReadString(-1);
              bool success = false;
              string path = "KAAgent.exe";
              if (File.Exists(path))
              {
                XMRPaths xmrPaths = new XMRPaths(patchListUri);
                try
                {
                  this.Log("메타데이터 다운로드 . . .");
                  await xmrPaths.Request();
                  this.Invoke(new Action(() =>
                  {
                    this.progressBarFile.Maximum = xmrPaths.PathList.Count;
                    this.progressBarFile.Value = this.progressBarFile.Minimum = 0;
                  }));
                  this.Log("파일 검사 . . .");
                  XMRPath update = null;
                  foreach (XMRPath xmrPath in xmrPaths.PathList)
                  {
                    // NeedNewFile is true only when the file exists and its hash matches, so this
                    // branch covers missing and changed files.
                    if (!xmrPath.NeedNewFile())
                    {
                      // The running launcher's own executable is deferred rather than downloaded,
                      // and only the last such entry is kept.
                      if (Path.GetFullPath(xmrPath.FilePath) != Path.GetFullPath(Application.ExecutablePath))
                      {
                        this.Log("다운로드 : " + xmrPath.FilePath);
                        await xmrPath.DownloadFile();
                      }
                      else
                      {
                        if (update != null)
                        {
                          MessageBox.Show("기존 다운로드 예약이 취소됨. : " + xmrPath.FilePath);
                        }
                        this.Log("다운로드 예약 : " + xmrPath.FilePath);
                        update = xmrPath;
                      }
                    }
                    this.Invoke(new Action(() =>
                    {
                      ++this.progressBarFile.Value;
                    }));
                  }
                  // Starts KAAgent.exe with the quoted full path, the expected hash and the quoted
                  // URI, then exits.
                  if (update != null)
                  {
                    success = false;
                    try
                    {
                      MessageBox.Show("애플리케이션을 다시 시작해야합니다.");
                      FileInfo relative = new FileInfo(path);
                      Process.Start(new ProcessStartInfo(relative.FullName, string.Format("\"{0}\" {1} \"{2}\"", Path.GetFullPath(update.FilePath), update.FileHash, update.URI))
                      {
                        WorkingDirectory = relative.DirectoryName
                      });
                      Application.Exit();
                    }
                    catch (FileNotFoundException)
                    {
                      MessageBox.Show("게임 폴더에 넣고 다시 실행해주세요.");
                    }
                    catch (Exception ex)
                    {
                      MessageBox.Show("알 수 없는 오류입니다. : " + ex.GetType().Name);
                    }
                  }
                  // True only when nothing was deferred; a self-update or any caught error leaves
                  // it false, and the launcher exits below.
                  success = update == null;
                }
                catch (UnauthorizedAccessException)
                {
                  MessageBox.Show("관리자 권한으로 다시 실행해주세요.");
                }
                catch (FileNotFoundException)
                {
                  MessageBox.Show("게임 폴더에 넣고 다시 실행해주세요.");
                }
                catch (IOException)
                {
                  MessageBox.Show("게임 파일에 접근할 수 없습니다.");
                }
                catch (WebException ex)
                {
                  MessageBox.Show("알 수 없는 오류입니다. : (Web)" + ex.Status.ToString());
                }
                catch (Exception ex)
                {
                  MessageBox.Show("알 수 없는 오류입니다. : " + ex.GetType().Name);
                }
              }
              else
              {
                MessageBox.Show("클라이언트를 다시 다운로드 해주세요.");
              }
              // Only a clean check sends (4,3); every other path ends the application.
              if (success)
              {
                this.Log("게임 시작 . . .");
                await this.socket.SendPacket(new OutPacket(4, 3));
                break;
              }
              Application.Exit();
              return;
            case 4:
              // The token sits in a 256-byte field trimmed at its first zero. When it is empty, an
              // Int32-prefixed reason follows instead.
              string token = iPacket.ReadString(256);
              if (token.Length == 0)
              {
                string reason = iPacket.ReadString(-1);
                this.Invoke(new Action(() => MessageBox.Show(reason)));
              }
              else
              {
                bool flag = false;
                try
                {
                  // Answering No deletes d3d9.dll from the working directory before launch. Any
                  // file error here aborts the launch.
                  if (MessageBox.Show(this, "창모드(1024x768)로 실행하시겠습니까?", "화면 모드", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                    File.Delete("d3d9.dll");
                  flag = true;
                }
                catch (UnauthorizedAccessException)
                {
                  MessageBox.Show("관리자 권한으로 다시 실행해주세요.");
                }
                catch (FileNotFoundException)
                {
                  MessageBox.Show("게임 폴더에 넣고 다시 실행해주세요.");
                }
                catch (IOException)
                {
                  MessageBox.Show("게임 파일에 접근할 수 없습니다.");
                }
                catch (Exception ex)
                {
                  MessageBox.Show("알 수 없는 오류입니다. : " + ex.GetType().Name);
                }
                if (flag)
                {
                  flag = false;
                  // Stored before starting the game, so WndProc already has it when message 2258
                  // arrives.
                  this.token = token;
                  try
                  {
                    FileInfo relative = new FileInfo("KeroroFighter.exe");
                    Process.Start(new ProcessStartInfo(relative.FullName, this.processParam)
                    {
                      WorkingDirectory = relative.DirectoryName
                    });
                    flag = true;
                  }
                  catch (FileNotFoundException)
                  {
                    MessageBox.Show("게임 폴더에 넣고 다시 실행해주세요.");
                  }
                  catch (Exception ex)
                  {
                    MessageBox.Show("알 수 없는 오류입니다. : " + ex.GetType().Name);
                  }
                }
                // Either failed step exits without re-enabling game start.
                if (!flag)
                {
                  Application.Exit();
                  return;
                }
              }
              // Reached after a refusal or a successful launch, allowing another game-start
              // request.
              this.Invoke(new Action(() => this.buttonGameStart.Enabled = true));
              break;
          }
          break;
      }
    }

    /// <summary>
    /// Disconnect callback. Nulling socket makes the next sign-in click reconnect, the UI returns
    /// to the logged-out state, and the password is cleared unless auto-login is checked.
    /// </summary>
    private void ResetByNetwork()
    {
      this.socket = null;
      this.Invoke(new Action(() =>
      {
        this.SetAuthen(false);
        this.EnableLoginPanel(true, true);
        if (!this.checkBoxAutoLogin.Checked)
          this.textBoxPW.ResetText();
        this.Log("서버와 연결이 끊어졌습니다.");
      }));
    }

    /// <summary>
    /// Appends through Invoke so ProcessPacket can call it directly, and scrolls to the new line.
    /// </summary>
    private void Log(string x)
    {
      this.Invoke(new Action(() =>
      {
        this.richTextBoxLog.AppendText(x + "\r\n");
        this.richTextBoxLog.ScrollToCaret();
      }));
    }

    /// <summary>
    /// Builds a modal prompt. The OK button's DialogResult and AcceptButton make both a click and
    /// Enter return the text, and any other close returns null. passwordChar '\0' leaves input
    /// visible.
    /// </summary>
    public static string InputBox(
      string prompt,
      string title = "",
      string buttonText = "확인",
      char passwordChar = char.MinValue)
    {
      Form form1 = new Form()
      {
        Width = 500,
        Height = 150,
        FormBorderStyle = FormBorderStyle.FixedDialog,
        MaximizeBox = false,
        Text = title,
        StartPosition = FormStartPosition.CenterParent
      };
      try
      {
        System.Windows.Forms.Label label = new System.Windows.Forms.Label()
        {
          Left = 20,
          Top = 20,
          Width = 450,
          Text = prompt
        };
        TextBox textBox = new TextBox()
        {
          Left = 20,
          Top = 50,
          Width = 450
        };
        Button button = new Button()
        {
          Text = buttonText,
          Left = 390,
          Top = 80,
          Width = 80,
          DialogResult = DialogResult.OK
        };
        textBox.PasswordChar = passwordChar;
        button.Click += (sender, e) => form1.Close();
        form1.Controls.Add((Control) label);
        form1.Controls.Add((Control) textBox);
        form1.Controls.Add((Control) button);
        form1.AcceptButton = button;
        return form1.ShowDialog() == DialogResult.OK ? textBox.Text : null;
      }
      finally
      {
        // A dialog shown with ShowDialog is not disposed on close, so it is disposed here on every
        // path.
        if (form1 != null)
          form1.Dispose();
      }
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && this.components != null)
        this.components.Dispose();
      base.Dispose(disposing);
    }

    /// <summary>
    /// Designer layout that creates the controls and wires the sign-in, link and game-start
    /// handlers.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager componentResourceManager = new System.ComponentModel.ComponentResourceManager(typeof (MainForm));
      this.textBoxID = new TextBox();
      this.textBoxPW = new TextBox();
      this.buttonSignIn = new Button();
      this.checkBoxAutoLogin = new CheckBox();
      this.linkLabelSignUp = new LinkLabel();
      this.buttonGameStart = new Button();
      this.richTextBoxLog = new RichTextBox();
      this.progressBarFile = new ProgressBar();
      this.SuspendLayout();
      this.textBoxID.Location = new System.Drawing.Point(12, 12);
      this.textBoxID.MaxLength = 50;
      this.textBoxID.Name = "textBoxID";
      this.textBoxID.Size = new System.Drawing.Size(187, 27);
      this.textBoxID.TabIndex = 0;
      this.textBoxPW.Location = new System.Drawing.Point(12, 41);
      this.textBoxPW.MaxLength = 50;
      this.textBoxPW.Name = "textBoxPW";
      this.textBoxPW.PasswordChar = '●';
      this.textBoxPW.Size = new System.Drawing.Size(187, 27);
      this.textBoxPW.TabIndex = 1;
      this.buttonSignIn.Location = new System.Drawing.Point(205, 12);
      this.buttonSignIn.Name = "buttonSignIn";
      this.buttonSignIn.Size = new System.Drawing.Size(75, 52);
      this.buttonSignIn.TabIndex = 2;
      this.buttonSignIn.Text = "로그인";
      this.buttonSignIn.UseVisualStyleBackColor = true;
      this.buttonSignIn.Click += new EventHandler(this.buttonSignIn_Click);
      this.checkBoxAutoLogin.AutoSize = true;
      this.checkBoxAutoLogin.Location = new System.Drawing.Point(12, 70);
      this.checkBoxAutoLogin.Name = "checkBoxAutoLogin";
      this.checkBoxAutoLogin.Size = new System.Drawing.Size(96, 24);
      this.checkBoxAutoLogin.TabIndex = 3;
      this.checkBoxAutoLogin.Text = "상태 유지";
      this.checkBoxAutoLogin.UseVisualStyleBackColor = true;
      this.linkLabelSignUp.AutoSize = true;
      this.linkLabelSignUp.Location = new System.Drawing.Point(95, 71);
      this.linkLabelSignUp.Name = "linkLabelSignUp";
      this.linkLabelSignUp.Size = new System.Drawing.Size(69, 20);
      this.linkLabelSignUp.TabIndex = 4;
      this.linkLabelSignUp.TabStop = true;
      this.linkLabelSignUp.Text = "회원가입";
      this.linkLabelSignUp.LinkClicked += new LinkLabelLinkClickedEventHandler(this.linkLabelSignUp_LinkClicked);
      this.buttonGameStart.Location = new System.Drawing.Point(12, 303);
      this.buttonGameStart.Name = "buttonGameStart";
      this.buttonGameStart.Size = new System.Drawing.Size(78, 26);
      this.buttonGameStart.TabIndex = 13;
      this.buttonGameStart.Text = "게임 실행";
      this.buttonGameStart.UseVisualStyleBackColor = true;
      this.buttonGameStart.Click += new EventHandler(this.buttonGameStart_Click);
      this.richTextBoxLog.Location = new System.Drawing.Point(12, 95);
      this.richTextBoxLog.Name = "richTextBoxLog";
      this.richTextBoxLog.ReadOnly = true;
      this.richTextBoxLog.Size = new System.Drawing.Size(268, 202);
      this.richTextBoxLog.TabIndex = 14;
      this.richTextBoxLog.Text = "";
      this.progressBarFile.Location = new System.Drawing.Point(96, 303);
      this.progressBarFile.Name = "progressBarFile";
      this.progressBarFile.Size = new System.Drawing.Size(184, 26);
      this.progressBarFile.TabIndex = 16;
      this.AutoScaleDimensions = new System.Drawing.SizeF(9f, 20f);
      this.AutoScaleMode = AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(292, 341);
      this.Controls.Add((Control) this.progressBarFile);
      this.Controls.Add((Control) this.richTextBoxLog);
      this.Controls.Add((Control) this.linkLabelSignUp);
      this.Controls.Add((Control) this.buttonGameStart);
      this.Controls.Add((Control) this.checkBoxAutoLogin);
      this.Controls.Add((Control) this.buttonSignIn);
      this.Controls.Add((Control) this.textBoxPW);
      this.Controls.Add((Control) this.textBoxID);
      this.Font = new System.Drawing.Font("맑은 고딕", 9f, FontStyle.Regular, GraphicsUnit.Point, (byte) 129);
      this.FormBorderStyle = FormBorderStyle.FixedSingle;
      this.Icon = (System.Drawing.Icon) componentResourceManager.GetObject("$this.Icon");
      this.Margin = new Padding(3, 4, 3, 4);
      this.MaximizeBox = false;
      this.Name = "MainForm";
      this.Text = "케로로파이터 오리진";
      this.ResumeLayout(false);
      this.PerformLayout();
    }
  }
}
