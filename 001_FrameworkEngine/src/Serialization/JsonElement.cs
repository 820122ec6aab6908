/*
 * Base of the JSON tree: each subclass reports one JsonElementType, and callers test it with the
 * IsJson predicates, read through the virtual accessors and indexers, or narrow with the AsJson
 * methods. Members a subclass doesn't override throw NotSupportedException naming the subclass, so
 * misuse fails at the call rather than returning a placeholder. Text output goes through Append,
 * which ToString drives with a fresh StringBuilder.
 */
using System;
using System.Text;

namespace FrameworkEngine.Serialization
{
    public abstract class JsonElement
    {
        /// <summary>
        /// Each subclass reports exactly one kind, and the four IsJson predicates below are derived
        /// from it.
        /// </summary>
        public abstract JsonElementType Type { get; }

        public bool IsJsonNull    => Type == JsonElementType.Null;
        public bool IsJsonPrimitive => Type == JsonElementType.Primitive;
        public bool IsJsonArray  => Type == JsonElementType.Array;
        public bool IsJsonObject => Type == JsonElementType.Object;

        /// <summary>
        /// Value and Count have no base meaning; a subclass must override them before they can
        /// answer.
        /// </summary>
        public virtual object Value => throw new NotSupportedException(GetType().Name);
        public virtual int    Count => throw new NotSupportedException(GetType().Name);

        /// <summary>
        /// Keyed and positional access both throw here; JsonObject overrides the string indexer.
        /// </summary>
        public virtual JsonElement this[string key]
        {
            get => throw new NotSupportedException(GetType().Name);
            set => throw new NotSupportedException(GetType().Name);
        }

        public virtual JsonElement this[int index]
        {
            get => throw new NotSupportedException(GetType().Name);
            set => throw new NotSupportedException(GetType().Name);
        }

        /// <summary>
        /// The scalar conversions all throw in the base; JsonNull overrides only AsString,
        /// returning null.
        /// </summary>
        public virtual bool AsBool()
        {
            throw new NotSupportedException(GetType().Name);
        }

        public virtual byte AsByte()
        {
            throw new NotSupportedException(GetType().Name);
        }

        public virtual char AsChar()
        {
            throw new NotSupportedException(GetType().Name);
        }

        public virtual float AsFloat()
        {
            throw new NotSupportedException(GetType().Name);
        }

        public virtual double AsDouble()
        {
            throw new NotSupportedException(GetType().Name);
        }

        public virtual short AsShort()
        {
            throw new NotSupportedException(GetType().Name);
        }

        public virtual int AsInt()
        {
            throw new NotSupportedException(GetType().Name);
        }

        public virtual long AsLong()
        {
            throw new NotSupportedException(GetType().Name);
        }

        public virtual string AsString()
        {
            throw new NotSupportedException(GetType().Name);
        }

        /// <summary>
        /// The check uses the reported Type and the as cast then narrows, so both must agree for a
        /// non-null result.
        /// </summary>
        public JsonArray AsJsonArray()
        {
            if (IsJsonArray) return this as JsonArray;
            throw new InvalidCastException($"{GetType()} is not a {nameof(JsonArray)}.");
        }

        public JsonNull AsJsonNull()
        {
            if (IsJsonNull)
                return this as JsonNull;

            throw new InvalidCastException($"{GetType()} is not a {nameof(JsonNull)}.");
        }

        public JsonObject AsJsonObject()
        {
            if (IsJsonObject)
                return this as JsonObject;

            throw new InvalidCastException($"{GetType()} is not a {nameof(JsonObject)}.");
        }

        public JsonPrimitive AsJsonPrimitive()
        {
            if (IsJsonPrimitive)
                return this as JsonPrimitive;

            throw new InvalidCastException($"{GetType()} is not a {nameof(JsonPrimitive)}.");
        }

        /// <summary>
        /// The JSON text that Append writes.
        /// </summary>
        public override string ToString()
        {
            var builder = new StringBuilder();
            Append(builder);
            return builder.ToString();
        }

        /// <summary>
        /// The base appends nothing, so an element that doesn't override Append prints as an empty
        /// string from ToString.
        /// </summary>
        public virtual void Append(StringBuilder builder)
        {
            // no op
        }
    }
}
