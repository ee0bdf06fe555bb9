namespace ns
{
    /// <summary>
    /// Auto-generated code based on values saved in TagManager.
    /// </summary>
    public static class SortingLayers
    {
        /// <remarks>SortingLayer Id for name "ParticleTopScreen"</remarks>
        public const int PARTICLE_TOP_SCREEN = -93607113;

        /// <remarks>SortingLayer Id for name "Default"</remarks>
        public const int DEFAULT = 0;
    }
}
