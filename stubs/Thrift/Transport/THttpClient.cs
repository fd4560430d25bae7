// Stand-in for the Thrift C# library (old synchronous API), handing the encoding to the ApacheThrift package.
extern alias ApacheThrift;
using System;
using Pkg = ApacheThrift::Thrift;

namespace Thrift.Transport
{
    public class THttpClient : TTransport
    {
        public THttpClient(Uri uri) : base(new Pkg.Transport.Client.THttpTransport(uri, new Pkg.TConfiguration(), null, null))
        {
        }
    }
}
