namespace TMPro
{
    /// <summary>
    /// Type of masking to be performed 
    /// </summary>
    public enum MaskingTypes
    {
        /// <summary>
        /// Selects how the text is clipped to its mask.
        /// </summary>
        MaskOff = 0,
        MaskHard = 1,
        MaskSoft = 2,
    }

    public enum MaskingOffsetMode
    {
        /// <summary>
        /// Chooses whether mask offsets are given as a percentage or in pixels.
        /// </summary>
        Percentage = 0,
        Pixel = 1,
    }
}
