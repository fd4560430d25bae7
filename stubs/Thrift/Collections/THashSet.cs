// Stand-in for the Thrift C# library (old synchronous API), handing the encoding to the ApacheThrift package.
using System.Collections.Generic;

namespace Thrift.Collections
{
    public class THashSet<T> : HashSet<T>
    {
        public THashSet()
        {
        }

        public THashSet(IEnumerable<T> items) : base(items)
        {
        }
    }
}
