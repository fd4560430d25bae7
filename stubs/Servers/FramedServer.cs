// Base of the server stand-ins: listens on 127.0.0.1 at a free port and reads frames of a 4-byte
// big-endian length and a compact Thrift record, as the game's TcpRequest and JAnalytics write them.
using System;
using System.Buffers.Binary;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Thrift.Transport;

namespace Servers
{
    public abstract class FramedServer : IDisposable
    {
        readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);

        public int Port { get; }

        protected FramedServer()
        {
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            new Thread(Accept) { IsBackground = true }.Start();
        }

        protected abstract byte[] Answer(byte[] request);

        public void Dispose() => listener.Stop();

        void Accept()
        {
            try
            {
                while (true)
                {
                    var client = listener.AcceptTcpClient();
                    new Thread(() => Serve(client)) { IsBackground = true }.Start();
                }
            }
            catch (Exception e) when (e is SocketException || e is ObjectDisposedException)
            {
            }
        }

        void Serve(TcpClient client)
        {
            using (client)
            {
                try
                {
                    var stream = client.GetStream();
                    byte[] frame;
                    while ((frame = ReadExact(stream, 4)) != null && (frame = ReadExact(stream, BinaryPrimitives.ReadInt32BigEndian(frame))) != null)
                    {
                        var answer = Answer(frame);
                        if (answer == null)
                            continue;
                        var length = new byte[4];
                        BinaryPrimitives.WriteInt32BigEndian(length, answer.Length);
                        stream.Write(length);
                        stream.Write(answer);
                    }
                }
                catch (IOException)
                {
                }
            }
        }

        protected static byte[] ReadExact(Stream stream, int count)
        {
            var buffer = new byte[count];
            for (int read = 0, n; read < count; read += n)
                if ((n = stream.Read(buffer, read, count - read)) <= 0)
                    return null;
            return buffer;
        }

        protected static Type Record(string name, string member) =>
            UnityEngine.Prefab.LoadedTypes().First(t => (t.FullName == name || t.Name == name) && t.GetProperty(member) != null);

        protected static object Read(Type type, byte[] data) =>
            typeof(TMemoryBuffer).GetMethod(nameof(TMemoryBuffer.DeSerializeCompact)).MakeGenericMethod(type).Invoke(null, new object[] { data });
    }
}
