// Stand-in for the level hot-fix server (http://hotfix.example/fruit/<version>/ in AbHotfix.cs): a tiny HTTP server on
// 127.0.0.1 (a free port) that answers GET /<path> with the file <folder>/<path>, and "hash_<name>" that the folder
// lacks with the MD5 of <name>, written as AbUtils.GetFileHash writes it (hex bytes without zero padding).
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

public class HotfixServer : IDisposable
{
    public readonly string folder;
    public readonly string url;   // http://127.0.0.1:<port>/
    readonly TcpListener listener;

    public HotfixServer(string folder)
    {
        this.folder = Path.GetFullPath(folder);
        listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        url = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/";
        new Thread(Serve) { IsBackground = true }.Start();
    }

    void Serve()
    {
        while (true)
        {
            TcpClient client;
            try { client = listener.AcceptTcpClient(); }
            catch (Exception) { return; }   // stopped
            try
            {
                using (client)
                using (NetworkStream stream = client.GetStream())
                {
                    var reader = new StreamReader(stream, Encoding.ASCII);
                    string[] request = (reader.ReadLine() ?? "").Split(' ');
                    while (!string.IsNullOrEmpty(reader.ReadLine())) { }
                    // Unlike a full HTTP server, this reads one request per connection, skips
                    // every header and ignores any body, answers only GET, drops the query string,
                    // and gives 404 for anything else, including a path outside the folder.
                    byte[] body = request.Length > 1 && request[0] == "GET" ? Answer(Uri.UnescapeDataString(request[1].Split('?')[0])) : null;
                    string head = body != null ? "HTTP/1.1 200 OK" : "HTTP/1.1 404 Not Found";
                    body ??= new byte[0];
                    byte[] header = Encoding.ASCII.GetBytes(head + "\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
                    stream.Write(header, 0, header.Length);
                    stream.Write(body, 0, body.Length);
                }
            }
            catch (IOException) { }
        }
    }

    byte[] Answer(string path)
    {
        string file = Path.GetFullPath(Path.Combine(folder, path.TrimStart('/')));
        if (!file.StartsWith(folder + Path.DirectorySeparatorChar)) return null;
        if (File.Exists(file)) return File.ReadAllBytes(file);
        string name = Path.GetFileName(file);
        string hashed = Path.Combine(Path.GetDirectoryName(file), name.Length > 5 ? name.Substring(5) : "");
        if (!name.StartsWith("hash_") || !File.Exists(hashed)) return null;
        var hex = new StringBuilder();
        foreach (byte b in MD5.HashData(File.ReadAllBytes(hashed))) hex.Append(Convert.ToString(b, 16));
        return Encoding.ASCII.GetBytes(hex.ToString());
    }

    public void Dispose() { listener.Stop(); }
}
