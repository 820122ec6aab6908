using System.Collections.Generic;

namespace Framework.Utility
{
    public static class CollectionUtlity
    {
        /// <summary>
        /// A random item of the array.
        /// </summary>
        public static T Random<T>(this T[] array)
        {
            return array[UnityEngine.Random.Range(0, array.Length)];
        }

        /// <summary>
        /// Leaves an empty list: a new one with the capacity when there is none.
        /// </summary>
        public static void ResetList<T>(ref List<T> list,
                                        int capacity)
        {
            if (list == null) list = new List<T>(capacity);
            else list.Clear();
        }
    }
}
