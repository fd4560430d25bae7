// Stand-in for the Thrift C# library (old synchronous API), handing the encoding to the ApacheThrift package.
namespace Thrift.Transport
{
    public class TTransportException : TException
    {
        public enum ExceptionType
        {
            Unknown,
            NotOpen,
            AlreadyOpen,
            TimedOut,
            EndOfFile,
            Interrupted
        }

        protected ExceptionType type;

        public TTransportException()
        {
        }

        public TTransportException(ExceptionType type) : this(type, type.ToString())
        {
        }

        public TTransportException(ExceptionType type, string message) : base(message)
        {
            this.type = type;
        }

        public TTransportException(string message) : base(message)
        {
        }

        public ExceptionType Type => type;
    }
}
