/*
 * The four kinds an element reports through its Type property.
 */
namespace FrameworkEngine.Serialization
{
    public enum JsonElementType
    {
        Null,
        Primitive,
        Array,
        Object
    }
}
