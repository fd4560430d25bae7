// Stand-in for the Thrift C# library (old synchronous API), handing the encoding to the ApacheThrift package.
extern alias ApacheThrift;
using System;
using Thrift.Protocol;
using Pkg = ApacheThrift::Thrift;

namespace Thrift.Transport
{
    public abstract class TTransport : IDisposable
    {
        internal readonly Pkg.Transport.TTransport Inner;

        internal TTransport(Pkg.Transport.TTransport inner)
        {
            Inner = inner;
        }

        public virtual bool IsOpen => Inner.IsOpen;

        public virtual void Open() => TProtocol.Run(() => Inner.OpenAsync(default));

        public virtual void Close() => Inner.Close();

        public virtual int Read(byte[] buf, int off, int len) => TProtocol.Run(() => Inner.ReadAsync(buf, off, len, default));

        public int ReadAll(byte[] buf, int off, int len) => TProtocol.Run(() => Inner.ReadAllAsync(buf, off, len, default));

        public void Write(byte[] buf) => Write(buf, 0, buf.Length);

        public virtual void Write(byte[] buf, int off, int len) => TProtocol.Run(() => Inner.WriteAsync(buf, off, len, default));

        public virtual void Flush() => TProtocol.Run(() => Inner.FlushAsync(default));

        public void Dispose()
        {
            Inner.Dispose();
        }
    }
}
