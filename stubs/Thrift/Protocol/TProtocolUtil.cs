// Stand-in for the Thrift C# library (old synchronous API), handing the encoding to the ApacheThrift package.
extern alias ApacheThrift;

namespace Thrift.Protocol
{
    public static class TProtocolUtil
    {
        public static void Skip(TProtocol prot, TType type)
        {
            TProtocol.Run(() => ApacheThrift::Thrift.Protocol.Utilities.TProtocolUtil.SkipAsync(
                prot.Inner, (ApacheThrift::Thrift.Protocol.Entities.TType)(byte)type, default));
        }
    }
}
