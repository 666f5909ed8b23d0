// Stand-in for the upload server of the online platform (hrv-upload.example/loadhrv2.php),
// for running and testing HRV2's "Send" button here. It is NOT the real server.
// Usage: UploadServer.exe <port>; then run HRV2 with http_proxy=http://127.0.0.1:<port>.
// Each upload (the '^'-joined fields in query parameter s) is appended as one tab-separated
// line to uploads.txt next to this program, and that line is sent back as the reply body.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace UploadServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int port = int.Parse(args[0]);
            string store = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "uploads.txt");
            var listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Console.WriteLine("Upload stand-in listening on 127.0.0.1:" + port + ", storing to " + store);
            while (true)
            {
                using (TcpClient client = listener.AcceptTcpClient())
                {
                    try
                    {
                        Serve(client.GetStream(), store);
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine("Error: " + ex.Message);
                    }
                }
            }
        }

        private static void Serve(NetworkStream stream, string store)
        {
            var reader = new StreamReader(stream, Encoding.ASCII);
            string requestLine = reader.ReadLine() ?? "";
            while (!string.IsNullOrEmpty(reader.ReadLine()))
            {
                // Headers are not needed; read up to the blank line.
            }
            Console.WriteLine(requestLine);

            // Request target is absolute-form (via proxy) or origin-form; only path and query matter.
            string[] parts = requestLine.Split(' ');
            string target = parts.Length > 1 ? parts[1] : "";
            int q = target.IndexOf('?');
            string path = q < 0 ? target : target.Substring(0, q);
            string query = q < 0 ? "" : target.Substring(q + 1);
            string s = null;
            if (parts[0] == "GET" && path.EndsWith("/loadhrv2.php"))
            {
                foreach (string pair in query.Split('&'))
                {
                    if (pair.StartsWith("s="))
                    {
                        s = Uri.UnescapeDataString(pair.Substring(2).Replace('+', ' '));
                    }
                }
            }

            if (s == null)
            {
                Reply(stream, "404 Not Found", "Not found\n");
                return;
            }
            string[] fields = s.Split('^');
            string line = string.Join("\t", fields);
            File.AppendAllText(store, line + Environment.NewLine, new UTF8Encoding(false));
            Reply(stream, "200 OK", line);
        }

        private static void Reply(NetworkStream stream, string status, string body)
        {
            byte[] content = Encoding.UTF8.GetBytes(body);
            string head = "HTTP/1.1 " + status + "\r\n"
                + "Content-Type: text/plain; charset=utf-8\r\n"
                + "Content-Length: " + content.Length + "\r\n"
                + "Connection: close\r\n\r\n";
            byte[] headBytes = Encoding.ASCII.GetBytes(head);
            stream.Write(headBytes, 0, headBytes.Length);
            stream.Write(content, 0, content.Length);
            stream.Flush();
        }
    }
}
