// Stand-in for the Thrift C# library (old synchronous API), handing the encoding to the ApacheThrift package.
namespace Thrift.Protocol
{
    public class TProtocolException : TException
    {
        public const int UNKNOWN = 0;
        public const int INVALID_DATA = 1;
        public const int NEGATIVE_SIZE = 2;
        public const int SIZE_LIMIT = 3;
        public const int BAD_VERSION = 4;
        public const int NOT_IMPLEMENTED = 5;
        public const int DEPTH_LIMIT = 6;

        protected int type_ = UNKNOWN;

        public TProtocolException()
        {
        }

        public TProtocolException(int type) : this(type, "Thrift protocol error " + type)
        {
        }

        public TProtocolException(int type, string message) : base(message)
        {
            type_ = type;
        }

        public TProtocolException(string message) : base(message)
        {
        }

        public int getType()
        {
            return type_;
        }
    }
}
