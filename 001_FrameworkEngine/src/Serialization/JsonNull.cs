/*
 * Represents JSON null through a shared Instance that prints the literal null and carries a null
 * Value.
 */
using System.Text;

namespace FrameworkEngine.Serialization
{
    public sealed class JsonNull : JsonElement
    {
        public static readonly string    NullString = "null";
        public static readonly JsonNull Instance   = new JsonNull();

        public override JsonElementType Type => JsonElementType.Null;
        public override object Value => null;

        public override bool Equals(object obj)
        {
            // Any two JsonNull objects are equal, and the hash comes from the type alone, so they
            // also hash alike.
            return this == obj || obj is JsonNull;
        }

        public override int GetHashCode()
        {
            return GetType().GetHashCode();
        }

        /// <summary>
        /// Unlike the base, reading null as a string yields null instead of throwing.
        /// </summary>
        public override string AsString()
        {
            return null;
        }

        public override string ToString()
        {
            return NullString;
        }

        public override void Append(StringBuilder builder)
        {
            builder.Append(NullString);
        }
    }
}
