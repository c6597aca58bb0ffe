/*
 * Static shortcuts to SoundManager for one-shot sounds.
 */
namespace AudioHelper
{
    public static class AudioManager
    {
        public static void PlayAudioWithKey(string key)
        {
            SoundManager.Instance.Play(key, false);
        }

        public static void PlaySingleAudioWithKey(string key)
        {
            if (!SoundManager.Instance.IsPlaying(key))
            {
                SoundManager.Instance.Play(key, false);
            }
        }

        public static void StopAudioWithKey(string key, float fade)
        {
            SoundManager.Instance.Stop(key);
        }
    }
}
