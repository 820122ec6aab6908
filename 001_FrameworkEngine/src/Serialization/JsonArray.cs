/*
 * Holds an ordered list of JSON elements that can be indexed, replaced, added to, enumerated and
 * written out as JSON text. Nulls coming in through the indexer or Add become the JsonNull
 * instance, so Append can call each item's own Append without a null check, and Equals compares
 * the items pairwise in order.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace FrameworkEngine.Serialization
{
    public sealed class JsonArray : JsonElement,
                                    IEnumerable<JsonElement>
    {
        private readonly List<JsonElement> _elements = new List<JsonElement>();

        public override JsonElementType Type => JsonElementType.Array;

        public override int Count => _elements.Count;

        /// <summary>
        /// A null item is stored as JsonNull.Instance, so Append can write it.
        /// </summary>
        public override JsonElement this[int index]
        {
            get => _elements[index];
            set => _elements[index] = value ?? JsonNull.Instance;
        }

        public void Add(JsonElement element)
        {
            _elements.Add(element ?? JsonNull.Instance);
        }

        public IEnumerator<JsonElement> GetEnumerator()
        {
            return _elements.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public override bool Equals(object obj) => obj is JsonArray other && _elements.SequenceEqual(other._elements);

        public override int GetHashCode() => Count;

        public override void Append(StringBuilder builder)
        {
            builder.Append('[');
            for (var i = 0; i < _elements.Count; i++)
            {
                // A comma goes before every item but the first, so two items give [a,b] and an
                // empty array gives [].
                if (i != 0) builder.Append(',');
                _elements[i].Append(builder);
            }

            builder.Append(']');
        }
    }
}
