// Stand-in for the stats server at http://www.stats-host.example:8019/api/timeApi: a local HTTP server on 127.0.0.1
// that appends each form POST's fields to a log file (one line per post). The game reaches it through
// HTTP_PROXY=http://127.0.0.1:<port>, so it also takes proxy-form requests (absolute URL); it forwards nothing.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

internal static class StatsServer
{
    public const string Host = "www.stats-host.example";
    public const string ApiPath = "/api/timeApi";

    private static readonly object logLock = new object();

    // `Game stats-server <port> <log>`: serves until Ctrl+C or SIGTERM. Port 0 takes a free port; the port is printed.
    public static int Command(string[] args)
    {
        if (args.Length != 3 || !int.TryParse(args[1], out int port))
        {
            Console.Error.WriteLine("usage: stats-server <port> <log file>");
            return 2;
        }
        using var cts = new CancellationTokenSource();
        Console.CancelKeyPress += (s, e) =>
        {
            e.Cancel = true;
            cts.Cancel();
        };
        using var term = PosixSignalRegistration.Create(PosixSignal.SIGTERM, c =>
        {
            c.Cancel = true;
            cts.Cancel();
        });
        Task loop = Start(port, args[2], cts.Token, out int bound);
        Console.WriteLine("stats-server listening on 127.0.0.1:" + bound);
        loop.Wait();
        return 0;
    }

    public static void Run(int port, string logPath, CancellationToken ct)
    {
        Start(port, logPath, ct, out _).Wait();
    }

    // Binds 127.0.0.1:port and returns the accept loop, which ends when ct is cancelled.
    public static Task Start(int port, string logPath, CancellationToken ct, out int boundPort)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(logPath)));
        var listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        boundPort = ((IPEndPoint)listener.LocalEndpoint).Port;
        return Serve(listener, logPath, ct);
    }

    private static async Task Serve(TcpListener listener, string logPath, CancellationToken ct)
    {
        try
        {
            while (true)
            {
                TcpClient client = await listener.AcceptTcpClientAsync(ct);
                _ = Handle(client, logPath, ct);
            }
        }
        catch (OperationCanceledException)
        {
        }
        finally
        {
            listener.Stop();
        }
    }

    private static async Task Handle(TcpClient client, string logPath, CancellationToken ct)
    {
        using (client)
        using (var timeout = CancellationTokenSource.CreateLinkedTokenSource(ct))
        {
            timeout.CancelAfter(TimeSpan.FromSeconds(10));
            NetworkStream stream = client.GetStream();
            try
            {
                var (status, body) = await Answer(stream, logPath, timeout.Token);
                byte[] bytes = Encoding.UTF8.GetBytes(body);
                string head = "HTTP/1.1 " + status + "\r\nContent-Type: text/plain; charset=utf-8\r\nContent-Length: " + bytes.Length + "\r\nConnection: close\r\n\r\n";
                await stream.WriteAsync(Encoding.ASCII.GetBytes(head), timeout.Token);
                await stream.WriteAsync(bytes, timeout.Token);
            }
            catch (Exception e) when (e is IOException || e is OperationCanceledException || e is SocketException)
            {
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("stats-server: " + e);
            }
        }
    }

    private static async Task<(string, string)> Answer(Stream stream, string logPath, CancellationToken ct)
    {
        // Read the head (request line and headers), then Content-Length bytes of body.
        var buffer = new byte[16384];
        int length = 0;
        int headEnd;
        while ((headEnd = IndexOfHeadEnd(buffer, length)) < 0)
        {
            if (length == buffer.Length)
            {
                return ("431 Request Header Fields Too Large", "headers too large");
            }
            int n = await stream.ReadAsync(buffer.AsMemory(length), ct);
            if (n == 0)
            {
                throw new IOException("closed");
            }
            length += n;
        }
        string[] lines = Encoding.ASCII.GetString(buffer, 0, headEnd).Split("\r\n");
        string[] request = lines[0].Split(' ');
        if (request.Length != 3)
        {
            return ("400 Bad Request", "bad request");
        }
        int contentLength = -1;
        foreach (string line in lines)
        {
            int colon = line.IndexOf(':');
            if (colon > 0 && line.Substring(0, colon).Trim().Equals("Content-Length", StringComparison.OrdinalIgnoreCase))
            {
                int.TryParse(line.Substring(colon + 1).Trim(), out contentLength);
            }
        }
        // Origin form "/api/timeApi" or proxy form "http://www.stats-host.example:8019/api/timeApi".
        string target = request[1];
        if (target.StartsWith("http://", StringComparison.OrdinalIgnoreCase))
        {
            bool ours = Uri.TryCreate(target, UriKind.Absolute, out Uri uri) && uri.Host.Equals(Host, StringComparison.OrdinalIgnoreCase);
            target = ours ? uri.AbsolutePath : string.Empty;
        }
        if (target.Split('?')[0] != ApiPath)
        {
            return ("404 Not Found", "not found");
        }
        if (request[0] != "POST")
        {
            return ("405 Method Not Allowed", "POST only");
        }
        if (contentLength < 0 || contentLength > 65536)
        {
            return ("411 Length Required", "Content-Length required");
        }
        var body = new byte[contentLength];
        int have = Math.Min(length - headEnd - 4, contentLength);
        Array.Copy(buffer, headEnd + 4, body, 0, have);
        await stream.ReadExactlyAsync(body.AsMemory(have), ct);
        Append(logPath, Encoding.UTF8.GetString(body));
        return ("200 OK", "ok");
    }

    private static int IndexOfHeadEnd(byte[] buffer, int length)
    {
        return buffer.AsSpan(0, length).IndexOf("\r\n\r\n"u8);
    }

    // One line: the time, then each field as name=value (both escaped, so a line never breaks).
    private static void Append(string logPath, string form)
    {
        var line = new StringBuilder(DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ssZ"));
        foreach (string pair in form.Split('&', StringSplitOptions.RemoveEmptyEntries))
        {
            string[] kv = pair.Split('=', 2);
            line.Append(' ').Append(Uri.EscapeDataString(WebUtility.UrlDecode(kv[0])));
            line.Append('=').Append(Uri.EscapeDataString(kv.Length > 1 ? WebUtility.UrlDecode(kv[1]) : string.Empty));
        }
        lock (logLock)
        {
            File.AppendAllText(logPath, line.Append('\n').ToString());
        }
    }
}
