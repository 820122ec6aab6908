/*
 * Wraps one scalar JSON value, boxed by its constructor as a bool, char, string, long or double,
 * and converts it on demand to other .NET types or to JSON text. Equality and hashing go through
 * the boxed value, so a primitive made from the long 1 and one made from the double 1.0 are not
 * equal.
 */
using System;
using System.Globalization;
using System.Text;

namespace FrameworkEngine.Serialization
{
    /// <summary>
    /// A bool, a char, a string or a number. The As* conversions use the invariant culture.
    /// </summary>
    public sealed class JsonPrimitive : JsonElement
    {
        private readonly object _value;

        public JsonPrimitive(bool value)
        {
            _value = value;
        }

        public JsonPrimitive(char value)
        {
            _value = value;
        }

        public JsonPrimitive(string value)
        {
            _value = value;
        }

        public JsonPrimitive(long value)
        {
            _value = value;
        }

        public JsonPrimitive(double value)
        {
            _value = value;
        }

        public override JsonElementType Type => JsonElementType.Primitive;

        public override object Value => _value;

        public override bool Equals(object obj) => obj is JsonPrimitive other && Equals(_value, other._value);

        public override int GetHashCode() => _value?.GetHashCode() ?? 0;

        public override bool AsBool() => Convert.ToBoolean(_value, CultureInfo.InvariantCulture);

        public override byte AsByte() => Convert.ToByte(_value, CultureInfo.InvariantCulture);

        public override char AsChar() => Convert.ToChar(_value, CultureInfo.InvariantCulture);

        public override float AsFloat() => Convert.ToSingle(_value, CultureInfo.InvariantCulture);

        public override double AsDouble() => Convert.ToDouble(_value, CultureInfo.InvariantCulture);

        public override short AsShort() => Convert.ToInt16(_value, CultureInfo.InvariantCulture);

        /// <summary>
        /// Convert rounds halves to the even neighbour, so AsInt gives 2 for a stored 2.5 and 4 for
        /// 3.5; a value out of range, such as a long 300 through AsByte, throws OverflowException.
        /// </summary>
        public override int AsInt() => Convert.ToInt32(_value, CultureInfo.InvariantCulture);

        public override long AsLong() => Convert.ToInt64(_value, CultureInfo.InvariantCulture);

        public override string AsString() => Convert.ToString(_value, CultureInfo.InvariantCulture);

        /// <summary>
        /// Strings and chars are quoted and escaped, bools are true/false, numbers invariant.
        /// </summary>
        public override void Append(StringBuilder builder)
        {
            if (_value is bool b)
            {
                builder.Append(b ? "true" : "false");
                return;
            }

            // Numbers take this branch and are written by AsString through the invariant culture,
            // so a double 1.5 is written 1.5 even where the current culture uses a decimal comma.
            if (!(_value is string) && !(_value is char))
            {
                builder.Append(AsString());
                return;
            }

            builder.Append('"');
            foreach (var c in AsString())
            {
                switch (c)
                {
                    case '"':  builder.Append("\\\""); break;
                    case '\\': builder.Append("\\\\"); break;
                    case '\n': builder.Append("\\n"); break;
                    case '\r': builder.Append("\\r"); break;
                    case '\t': builder.Append("\\t"); break;
                    default:
                        if (c < ' ') builder.Append("\\u").Append(((int) c).ToString("x4"));
                        else builder.Append(c);
                        break;
                }
            }

            builder.Append('"');
        }
    }
}
