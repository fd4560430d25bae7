// Stand-in for the Thrift C# library (old synchronous API), handing the encoding to the ApacheThrift package.
extern alias ApacheThrift;
using Thrift.Protocol;
using Pkg = ApacheThrift::Thrift;

namespace Thrift.Transport
{
    public class TMemoryBuffer : TTransport
    {
        public TMemoryBuffer() : base(new Pkg.Transport.Client.TMemoryBufferTransport(new Pkg.TConfiguration(), 2048))
        {
        }

        public TMemoryBuffer(byte[] buf) : base(new Pkg.Transport.Client.TMemoryBufferTransport(buf, new Pkg.TConfiguration()))
        {
        }

        public byte[] GetBuffer() => ((Pkg.Transport.Client.TMemoryBufferTransport)Inner).GetBuffer();

        public static byte[] Serialize(TAbstractBase s) => Write(s, t => new TBinaryProtocol(t));

        public static T DeSerialize<T>(byte[] buf) where T : TBase, new() => Read<T>(buf, t => new TBinaryProtocol(t));

        public static byte[] SerializeCompact(TAbstractBase s) => Write(s, t => new TCompactProtocol(t));

        public static T DeSerializeCompact<T>(byte[] buf) where T : TBase, new() => Read<T>(buf, t => new TCompactProtocol(t));

        static byte[] Write(TAbstractBase s, System.Func<TTransport, TProtocol> proto)
        {
            var trans = new TMemoryBuffer();
            s.Write(proto(trans));
            return trans.GetBuffer();
        }

        static T Read<T>(byte[] buf, System.Func<TTransport, TProtocol> proto) where T : TBase, new()
        {
            var t = new T();
            t.Read(proto(new TMemoryBuffer(buf)));
            return t;
        }
    }
}
