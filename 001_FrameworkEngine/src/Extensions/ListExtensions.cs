using System.Collections.Generic;

namespace FrameworkEngine.Extensions
{
    public static class ListExtensions
    {
        /// <summary>
        /// Moves the last item into the index and drops the last, so the order is not kept, and the
        /// index then holds the item that was last.
        /// </summary>
        public static void RemoveAtUnsorted<T>(this List<T> list,
                                               int index)
        {
            var last = list.Count - 1;
            list[index] = list[last];
            list.RemoveAt(last);
        }
    }
}
