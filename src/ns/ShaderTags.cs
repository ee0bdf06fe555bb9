namespace ns
{
    /// <summary>
    /// Auto-generated code based on values saved in Tags.
    /// </summary>
    public static class ShaderTags
    {
        /// <remarks>From "Untagged"</remarks>
        public const string UNTAGGED = "Untagged";

        /// <remarks>From "CAMERA_GUI"</remarks>
        public const string CAMERA_GUI = "CAMERA_GUI";

        /// <remarks>From "FLASH_HIT_ON"</remarks>
        public const string FLASH_HIT_ON = "FLASH_HIT_ON";

        /// <remarks>From "BRDF_RED"</remarks>
        public const string BRDF_RED = "BRDF_RED";

        /// <remarks>From "BRDF_GREEN"</remarks>
        public const string BRDF_GREEN = "BRDF_GREEN";

        /// <remarks>From "BRDF_BLUE"</remarks>
        public const string BRDF_BLUE = "BRDF_BLUE";
    }
}
