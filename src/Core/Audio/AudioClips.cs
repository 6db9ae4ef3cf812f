namespace Core.Audio
{
    /// <summary>
    /// Names of the sound clips the game plays.
    /// </summary>
    public static class AudioClips
    {
        public static string BALL_COLLIDED = "ball_collided";
        public static string LEVEL_COMPLETE = "level_complete";
        public static string BUTTON_POSITIVE = "button_positive";
        public static string BUTTON_NEGATIVE = "button_negative";
        public static string START_PRESSED = "start_pressed";
        public static string AUDIO_SFX_CONFIRM = "sfx_confirm";
    }
}
