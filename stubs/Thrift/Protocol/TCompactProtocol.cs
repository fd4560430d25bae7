// Stand-in for the Thrift C# library (old synchronous API), handing the encoding to the ApacheThrift package.
extern alias ApacheThrift;
using Thrift.Transport;

namespace Thrift.Protocol
{
    public class TCompactProtocol : TProtocol
    {
        public TCompactProtocol(TTransport trans)
            : base(trans, new ApacheThrift::Thrift.Protocol.TCompactProtocol(trans.Inner))
        {
        }
    }
}
