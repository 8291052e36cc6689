/*
 * Downloads the patch list over FTP in text mode and turns each meaningful line into an XMRPath,
 * replacing PathList's previous contents.
 */
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading.Tasks;

namespace KALauncher
{
  public class XMRPaths
  {
    private readonly string requestUriString;

    public LinkedList<XMRPath> PathList { get; } = new LinkedList<XMRPath>();

    public XMRPaths(string requestUriString) => this.requestUriString = requestUriString;

    public async Task Request()
    {
      this.PathList.Clear();
      FtpWebRequest req = (FtpWebRequest) WebRequest.Create(this.requestUriString);
      req.Method = "RETR";
      req.UseBinary = false;
      using (FtpWebResponse response = (FtpWebResponse) await req.GetResponseAsync())
      {
        StreamReader sr = new StreamReader(response.GetResponseStream());
        string str;
        while ((str = sr.ReadLine()) != null)
        {
          // Blank lines and lines starting with "||" are skipped, and the rest are trimmed. A
          // malformed line throws and aborts the whole request.
          if (str.Trim().Length != 0 && !str.TrimStart().StartsWith("||"))
            this.PathList.AddLast(new XMRPath(str.Trim()));
        }
      }
    }
  }
}
