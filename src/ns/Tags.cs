namespace ns
{
    /// <summary>
    /// Auto-generated code based on values saved in Tags.
    /// </summary>
    public static class Tags
    {
        /// <remarks>From "Untagged"</remarks>
        public const string UNTAGGED = "Untagged";

        /// <remarks>From "Respawn"</remarks>
        public const string RESPAWN = "Respawn";

        /// <remarks>From "Finish"</remarks>
        public const string FINISH = "Finish";

        /// <remarks>From "EditorOnly"</remarks>
        public const string EDITOR_ONLY = "EditorOnly";

        /// <remarks>From "MainCamera"</remarks>
        public const string MAIN_CAMERA = "MainCamera";

        /// <remarks>From "Player"</remarks>
        public const string PLAYER = "Player";

        /// <remarks>From "GameController"</remarks>
        public const string GAME_CONTROLLER = "GameController";

        /// <remarks>From "Bullet"</remarks>
        public const string BULLET = "Bullet";

        /// <remarks>From "Enemy"</remarks>
        public const string ENEMY = "Enemy";

        /// <remarks>From "Bonus"</remarks>
        public const string BONUS = "Bonus";

        /// <remarks>From "EnvObj"</remarks>
        public const string ENV_OBJ = "EnvObj";

        /// <remarks>From "Water"</remarks>
        public const string WATER = "Water";

        /// <remarks>From "MapLooper"</remarks>
        public const string MAP_LOOPER = "MapLooper";

        /// <remarks>From "MiniBossLv1Path"</remarks>
        public const string MINI_BOSS_LV1PATH = "MiniBossLv1Path";

        /// <remarks>From "RadioAvatar"</remarks>
        public const string RADIO_AVATAR = "RadioAvatar";

        /// <remarks>From "SoundManager"</remarks>
        public const string SOUND_MANAGER = "SoundManager";

        /// <remarks>From "WaterCamera"</remarks>
        public const string WATER_CAMERA = "WaterCamera";

        /// <remarks>From "AtomicPowerPlant"</remarks>
        public const string ATOMIC_POWER_PLANT = "AtomicPowerPlant";

        /// <remarks>From "Lantern"</remarks>
        public const string LANTERN = "Lantern";

        /// <remarks>From "ArachnotronX"</remarks>
        public const string ARACHNOTRON_X = "ArachnotronX";

        /// <remarks>From "Ponton"</remarks>
        public const string PONTON = "Ponton";

        /// <remarks>From "BodyParts"</remarks>
        public const string BODY_PARTS = "BodyParts";
    }
}
