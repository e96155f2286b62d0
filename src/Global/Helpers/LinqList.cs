using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Global
{
    /// <summary>
    /// Typed view of an untyped collection (such as DataRowCollection) for LINQ queries.
    /// </summary>
    public class LinqList<T> : IEnumerable<T>
    {
        private readonly IEnumerable _items;

        public LinqList(IEnumerable items)
        {
            _items = items;
        }

        public IEnumerator<T> GetEnumerator()
        {
            return _items.Cast<T>().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
