/*
 * A JSON object backed by a dictionary from key to element, reachable both through the JsonElement
 * string indexer and as a mutable IDictionary. Equality compares contents regardless of order,
 * while the hash uses keys only, so equal objects hash alike. Append writes entries in the
 * dictionary's enumeration order, each value appending its own text.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace FrameworkEngine.Serialization
{
    public sealed class JsonObject : JsonElement,
                                     IDictionary<string, JsonElement>
    {
        private readonly Dictionary<string, JsonElement> _elements;

        public override int Count => _elements.Count;

        bool ICollection<KeyValuePair<string, JsonElement>>.IsReadOnly => false;

        ICollection<string>       IDictionary<string, JsonElement>.Keys   => _elements.Keys;
        ICollection<JsonElement> IDictionary<string, JsonElement>.Values => _elements.Values;

        public bool IsEmpty => Count == 0;

        public override JsonElementType Type => JsonElementType.Object;

        public override JsonElement this[string key]
        {
            // Reading a missing key throws KeyNotFoundException; TryGetValue probes without
            // throwing.
            get => _elements[key];
            // Setting overwrites an existing key rather than throwing, unlike Add.
            set => _elements[key] = value ?? JsonNull.Instance;
        }

        public JsonObject()
        {
            _elements = new Dictionary<string, JsonElement>();
        }

        public JsonObject(int capacity)
        {
            _elements = new Dictionary<string, JsonElement>(capacity);
        }

        public JsonObject(ICollection<KeyValuePair<string, JsonElement>> keyCollection)
        {
            // Entries go through Add, so a duplicate key in the source throws ArgumentException
            // and leaves the object partly filled.
            _elements = new Dictionary<string, JsonElement>(keyCollection.Count);

            foreach (var element in keyCollection)
            {
                Add(element.Key, element.Value);
            }
        }

        public IEnumerator<KeyValuePair<string, JsonElement>> GetEnumerator()
        {
            return _elements.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        void ICollection<KeyValuePair<string, JsonElement>>.Add(KeyValuePair<string, JsonElement> item)
        {
            Add(item.Key, item.Value);
        }

        public void Clear()
        {
            _elements.Clear();
        }

        bool ICollection<KeyValuePair<string, JsonElement>>.Contains(KeyValuePair<string, JsonElement> item)
        {
            // Values are matched by reference, so a pair holding an equal but distinct element is
            // reported as absent.
            return _elements.TryGetValue(item.Key, out var value) && ReferenceEquals(value, item.Value);
        }

        void ICollection<KeyValuePair<string, JsonElement>>.CopyTo(KeyValuePair<string, JsonElement>[] array, int arrayIndex)
        {
            var i = 0;
            foreach (var element in _elements)
            {
                // Writes Count pairs from arrayIndex onward in enumeration order; the array must
                // have room for all of them.
                array[arrayIndex + i] = new KeyValuePair<string, JsonElement>(element.Key, element.Value);
                i++;
            }
        }

        bool ICollection<KeyValuePair<string, JsonElement>>.Remove(KeyValuePair<string, JsonElement> item)
        {
            // Only the key is matched; the pair's value is ignored.
            return _elements.Remove(item.Key);
        }

        public bool ContainsKey(string key)
        {
            return _elements.ContainsKey(key);
        }

        public void Add(string key, JsonElement value)
        {
            // A duplicate key throws ArgumentException from the dictionary.
            _elements.Add(key, value ?? JsonNull.Instance);
        }

        public bool Remove(string key)
        {
            return _elements.Remove(key);
        }

        public bool TryGetValue(string key, out JsonElement value)
        {
            return _elements.TryGetValue(key, out value);
        }

        public override bool Equals(object obj)
        {
            // Equal when both hold the same keys with equal values, in any order.
            return obj == this || obj is JsonObject other && other.Count == Count &&
                   _elements.All(e => other._elements.TryGetValue(e.Key, out var value) && Equals(e.Value, value));
        }

        public override int GetHashCode()
        {
            // Seeded with Count and XORed with each key's hash, ignoring values; keys "a" and "b"
            // give 2 ^ hash("a") ^ hash("b") in either order.
            return _elements.Keys.Aggregate(Count, (hash, key) => hash ^ key.GetHashCode());
        }

        public override void Append(StringBuilder builder)
        {
            builder.Append('{');
            var i = 0;
            foreach (var element in _elements)
            {
                builder.Append('"');
                builder.Append(element.Key);
                builder.Append('"');
                builder.Append(':');

                // Every way in stores a null value as JsonNull.Instance, so every value can append
                // itself.
                element.Value.Append(builder);

                // Commas go only between entries: with three entries one follows i = 0 and one
                // follows i = 1, none after i = 2.
                if (i != _elements.Count - 1)
                {
                    builder.Append(',');
                }

                i++;
            }

            builder.Append('}');
        }
    }
}
