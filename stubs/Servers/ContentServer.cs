// Stand-in for the servers the game downloads files from (the resource bundle, web images): an HTTP GET
// server on 127.0.0.1 that answers from a table of paths (404 for others), sending a body in timed chunks.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

public sealed class ContentServer : IDisposable
{
    readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);

    public readonly ConcurrentDictionary<string, byte[]> files = new ConcurrentDictionary<string, byte[]>();
    public int chunks = 1;
    public int chunkDelayMs;

    public ContentServer()
    {
        listener.Start();
        Task.Run(Accept);
    }

    public string Url(string path) => "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + path;

    async Task Accept()
    {
        while (true)
        {
            TcpClient client;
            try
            {
                client = await listener.AcceptTcpClientAsync();
            }
            catch (Exception)
            {
                return;
            }
            _ = Task.Run(() => Serve(client));
        }
    }

    async Task Serve(TcpClient client)
    {
        using (client)
        {
            try
            {
                client.NoDelay = true;
                var stream = client.GetStream();
                var reader = new StreamReader(stream, Encoding.ASCII);
                var path = (await reader.ReadLineAsync()).Split(' ')[1];
                while (!string.IsNullOrEmpty(await reader.ReadLineAsync()))
                {
                }
                byte[] body;
                bool found = files.TryGetValue(path, out body);
                if (!found)
                    body = Encoding.ASCII.GetBytes("Not Found");
                var head = "HTTP/1.1 " + (found ? "200 OK" : "404 Not Found") + "\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n";
                await stream.WriteAsync(Encoding.ASCII.GetBytes(head));
                int size = Math.Max(1, (body.Length + chunks - 1) / Math.Max(1, chunks));
                for (int at = 0; at < body.Length; at += size)
                {
                    if (at > 0)
                        await Task.Delay(chunkDelayMs);
                    await stream.WriteAsync(body, at, Math.Min(size, body.Length - at));
                    await stream.FlushAsync();
                }
            }
            catch (IOException)
            {
            }
            catch (SocketException)
            {
            }
        }
    }

    public void Dispose() => listener.Stop();
}
