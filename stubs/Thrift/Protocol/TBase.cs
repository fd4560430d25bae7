// Stand-in for the Thrift C# library (old synchronous API), handing the encoding to the ApacheThrift package.
namespace Thrift.Protocol
{
    public interface TAbstractBase
    {
        void Write(TProtocol oprot);
    }

    public interface TBase : TAbstractBase
    {
        void Read(TProtocol iprot);
    }
}
