using System;
using UnityEngine;

namespace TMPro
{
	/// <summary>
	/// Structure which holds information about the current page of text
	/// </summary>
	public struct TMP_PageInfo
	{
		/// <summary>
		/// These are character indices bounding the page, plus its vertical metrics.
		/// </summary>
		public int firstCharacterIndex;
		public int lastCharacterIndex;
		public float ascender;
		public float baseLine;
		public float descender;
	}
    
    /// <summary>
    /// Structure holding information about Sprite Elements in the text object.
    /// </summary>
    public struct TMP_SpriteInfo
    {
        /// <summary>
        /// spriteIndex picks the sprite, and the other two fields locate it among the characters
        /// and vertices.
        /// </summary>
        public int spriteIndex;
        public int characterIndex;
        public int vertexIndex;
    }


    /// <summary>
    /// Enum to identify type of text element in object.
    /// </summary>
    public enum TMP_TextElementType { Character, Sprite };


    /// <summary>
    /// Options for positional mapping modes for textures.
    /// </summary>
    public enum TextureMappingOptions { Character, Line, Paragraph, MatchAspect };


    /// <summary>
    /// Determines the render type of the struct.
    /// </summary>
    public enum TextRenderFlags { Render, DontRender, GetPreferredSizes };


	/// <summary>
	/// Enum containing different Overflow types.
	/// </summary>
	public enum TextOverflowModes { Overflow = 0,  Ellipsis = 1, Masking = 2, Truncate = 3, ScrollRect = 4, Page = 5 }
}
