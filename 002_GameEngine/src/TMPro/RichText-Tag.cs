namespace TMPro
{
	public enum TagUnits { Pixels = 0, FontUnits = 1, Percentage = 2 };  // Font Size is specified in various units such as percentage, em units, and pixels


	#region Custom Data Types
    /// <summary>
    /// The values are powers of two, so they can be combined as flags.
    /// </summary>
    public enum TagType { None = 0, NumericalValue = 1, StringValue = 2, ColorValue = 4 };


    public struct TagAttribute
    {
        /// <summary>
        /// Describes the part of a tag that holds an attribute, together with its hash for
        /// matching.
        /// </summary>
        public int startIndex;
        public int length;
        public int hashCode;
    }
	#endregion
}
