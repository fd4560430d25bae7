// Stand-in for the Thrift C# library (old synchronous API), handing the encoding to the ApacheThrift package.
extern alias ApacheThrift;
using Thrift.Transport;

namespace Thrift.Protocol
{
    public class TBinaryProtocol : TProtocol
    {
        public TBinaryProtocol(TTransport trans) : this(trans, false, true)
        {
        }

        public TBinaryProtocol(TTransport trans, bool strictRead, bool strictWrite)
            : base(trans, new ApacheThrift::Thrift.Protocol.TBinaryProtocol(trans.Inner, strictRead, strictWrite))
        {
        }
    }
}
