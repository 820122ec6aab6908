namespace TMPro
{

	// Custom structure that also holds our current element index.
	public struct XML_TagAttribute
	{
		/// <summary>
		/// Names and values are compared by hash code. The index fields give the value's position
		/// and the location of its decimal point in the tag text.
		/// </summary>
		public int nameHashCode;
		public int valueStartIndex;
		public int valueDecimalIndex;
		public int valueLength;
		public int valueHashCode;
	}
}
