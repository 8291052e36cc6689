/*
 * Models one patch-list entry: a path, an expected hash and a source URI, parsed from a
 * pipe-separated line. NeedNewFile compares the local file's SimpleHash with the listed hash.
 * DownloadFile replaces or deletes the file after checking that its path resolves under the
 * working directory.
 */
using System;
using System.IO;
using System.Net;
using System.Threading.Tasks;

namespace KALauncher
{
  public class XMRPath
  {
    public string FilePath { get; }

    public uint FileHash { get; }

    public string URI { get; }

    public XMRPath(string path, uint hash, string uri)
    {
      this.FilePath = path;
      this.FileHash = hash;
      this.URI = uri;
    }

    /// <summary>
    /// Expects "path|hash|uri" with a decimal uint hash. Fewer than three fields or a bad number
    /// throws, and extra fields are ignored.
    /// </summary>
    public XMRPath(string line)
    {
      string[] strArray = line.Split('|');
      this.FilePath = strArray[0];
      this.FileHash = uint.Parse(strArray[1]);
      this.URI = strArray[2];
    }

    public override string ToString() => this.FilePath + "|" + this.FileHash + "|" + this.URI;

    /// <summary>
    /// Returns false for a missing file, and true only when the listed hash equals the hash of the
    /// file's current bytes.
    /// </summary>
    public bool NeedNewFile()
    {
      if (!File.Exists(this.FilePath))
        return false;
      uint fileHash = SimpleHash.Function(File.ReadAllBytes(this.FilePath));
      return this.FileHash == fileHash;
    }

    public async Task DownloadFile()
    {
      if (!XMRPath.IsInsideBaseFolder(this.FilePath))
        throw new InvalidDataException("File path is outside the game folder: " + this.FilePath);
      // An empty or whitespace URI means the file is deleted instead of downloaded.
      if (string.IsNullOrWhiteSpace(this.URI))
      {
        File.Delete(this.FilePath);
      }
      else
      {
        string directoryName = Path.GetDirectoryName(this.FilePath);
        if (!string.IsNullOrEmpty(directoryName))
          Directory.CreateDirectory(directoryName);
        // FileMode.Create truncates any existing file before the transfer begins.
        FileStream fileStream = File.Open(this.FilePath, FileMode.Create, FileAccess.Write, FileShare.None);
        try
        {
          FtpWebRequest req = (FtpWebRequest) WebRequest.Create(this.URI);
          req.Method = "RETR";
          req.UseBinary = true;
          using (FtpWebResponse response = (FtpWebResponse) await req.GetResponseAsync())
            await response.GetResponseStream().CopyToAsync(fileStream);
        }
        finally
        {
          if (fileStream != null)
            fileStream.Dispose();
        }
      }
    }

    private static bool IsInsideBaseFolder(string path)
    {
      // The trailing separator stops a sibling such as C:\Game2 from matching the base C:\Game.
      // The comparison ignores case and resolves against the current directory.
      string baseDir = Path.GetFullPath(Directory.GetCurrentDirectory()).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
      string fullPath = Path.GetFullPath(path);
      return fullPath.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase);
    }
  }
}
