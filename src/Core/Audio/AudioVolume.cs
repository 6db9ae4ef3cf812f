/*
 * Shared volume level for sound effects; it equals the default volume argument of AudioManager's
 * play methods.
 */
namespace Core.Audio
{
    public static class AudioVolume
    {
        public const int SFX = 2;
    }
}
