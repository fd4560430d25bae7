// Stand-in for the Thrift C# library (old synchronous API), handing the encoding to the ApacheThrift package.
using System;

namespace Thrift
{
    public class TException : Exception
    {
        public TException()
        {
        }

        public TException(string message) : base(message)
        {
        }

        public TException(string message, Exception inner) : base(message, inner)
        {
        }
    }
}
