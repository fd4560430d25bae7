// Stand-in for the Thrift C# library (old synchronous API), handing the encoding to the ApacheThrift package.
extern alias ApacheThrift;
using Thrift.Protocol;
using Pkg = ApacheThrift::Thrift;

namespace Thrift
{
    public class TApplicationException : TException
    {
        public enum ExceptionType
        {
            Unknown,
            UnknownMethod,
            InvalidMessageType,
            WrongMethodName,
            BadSequenceId,
            MissingResult,
            InternalError,
            ProtocolError,
            InvalidTransform,
            InvalidProtocol,
            UnsupportedClientType
        }

        protected ExceptionType type;

        public TApplicationException()
        {
        }

        public TApplicationException(ExceptionType type) : this(type, null)
        {
        }

        public TApplicationException(ExceptionType type, string message) : base(message)
        {
            this.type = type;
        }

        public ExceptionType Type => type;

        public static TApplicationException Read(TProtocol iprot)
        {
            var e = TProtocol.Run(() => Pkg.TApplicationException.ReadAsync(iprot.Inner, default));
            return new TApplicationException((ExceptionType)e.Type, e.Message);
        }

        public void Write(TProtocol oprot)
        {
            var e = new Pkg.TApplicationException((Pkg.TApplicationException.ExceptionType)type, Message);
            TProtocol.Run(() => e.WriteAsync(oprot.Inner, default));
        }
    }
}
