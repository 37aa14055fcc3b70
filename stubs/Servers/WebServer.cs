// Stands in for the web servers the game calls: one loopback HTTP proxy answering the connectivity
// checks, the time API (real current Unix time) and Game.API_URL (posted form fields recorded, "OK").
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace Stubs
{
    public static class WebServer
    {
        // For tests: the form fields of each request to the API, in arrival order.
        public static readonly ConcurrentQueue<Dictionary<string, string>> ApiRequests = new ConcurrentQueue<Dictionary<string, string>>();
        // For tests: hosts that answer 503 (change it only between requests).
        public static readonly HashSet<string> FailingHosts = new HashSet<string>();

        static TcpListener _listener;

        // Starts the listener on a free loopback port, once; returns the proxy URL.
        public static string Start()
        {
            if (_listener == null)
            {
                var listener = new TcpListener(IPAddress.Loopback, 0);
                listener.Start();
                _listener = listener;
                Task.Run(async () =>
                {
                    while (true)
                    {
                        TcpClient client;
                        try { client = await listener.AcceptTcpClientAsync(); }
                        catch (Exception) { return; }
                        _ = Task.Run(() => Serve(client));
                    }
                });
            }
            return "http://127.0.0.1:" + ((IPEndPoint)_listener.LocalEndpoint).Port;
        }

        public static void Stop()
        {
            if (_listener != null) _listener.Stop();
            _listener = null;
        }

        static void Serve(TcpClient client)
        {
            using (client)
            using (NetworkStream stream = client.GetStream())
            {
                try
                {
                    string[] request = ReadLine(stream).Split(' ');
                    var headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                    for (string line = ReadLine(stream); line != ""; line = ReadLine(stream))
                    {
                        int colon = line.IndexOf(':');
                        headers[line.Substring(0, colon).Trim()] = line.Substring(colon + 1).Trim();
                    }
                    string length;
                    byte[] body = new byte[headers.TryGetValue("Content-Length", out length) ? int.Parse(length) : 0];
                    for (int read = 0; read < body.Length; read += stream.Read(body, read, body.Length - read)) { }

                    string method = request[0];
                    Uri uri = request[1].StartsWith("/") ? new Uri("http://" + headers["Host"] + request[1]) : new Uri(request[1]);
                    bool failing;
                    lock (FailingHosts) failing = FailingHosts.Contains(uri.Host);

                    if (method == "CONNECT")
                        Answer(stream, 405, "");
                    else if (failing)
                        Answer(stream, 503, "");
                    else if (method == "GET" && (uri.Host == "google.com" || uri.Host == "app.mi.com"))
                        Answer(stream, 200, "<html></html>");
                    else if (method == "GET" && uri.Host == "www.convert-unix-time.com" && uri.AbsolutePath == "/api")
                        Answer(stream, 200, "{\"timestamp\": " + DateTimeOffset.UtcNow.ToUnixTimeSeconds() + "}");
                    else if (method == "POST" && uri.Host == "torrelix.com" && uri.AbsolutePath == "/clicker-api.php")
                    {
                        var fields = new Dictionary<string, string>();
                        foreach (string pair in Encoding.UTF8.GetString(body).Split('&', StringSplitOptions.RemoveEmptyEntries))
                        {
                            string[] kv = pair.Split('=', 2);
                            fields[WebUtility.UrlDecode(kv[0])] = kv.Length > 1 ? WebUtility.UrlDecode(kv[1]) : "";
                        }
                        ApiRequests.Enqueue(fields);
                        Answer(stream, 200, "OK");
                    }
                    else
                        Answer(stream, 404, "Not Found");
                }
                catch (IOException) { }
            }
        }

        static string ReadLine(Stream stream)
        {
            var line = new StringBuilder();
            for (int b = stream.ReadByte(); b != '\n'; b = stream.ReadByte())
            {
                if (b < 0) throw new IOException("connection closed");
                if (b != '\r') line.Append((char)b);
            }
            return line.ToString();
        }

        static void Answer(Stream stream, int status, string body)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(body);
            string head = "HTTP/1.1 " + status + " " + (HttpStatusCode)status + "\r\nContent-Type: text/plain; charset=utf-8\r\nContent-Length: " +
                bytes.Length + "\r\nConnection: close\r\n\r\n";
            stream.Write(Encoding.ASCII.GetBytes(head));
            stream.Write(bytes);
        }
    }
}
