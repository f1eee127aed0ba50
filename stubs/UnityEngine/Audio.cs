// Engine stand-in for Unity audio: a sound that plays is logged with its clip's name; nothing
// plays at volume 0.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length;
    }

    public enum AudioRolloffMode { Logarithmic, Linear, Custom }

    public class AudioListener : Behaviour
    {
        /// <summary>Scales every source that does not ignore the listener volume.</summary>
        public static float volume = 1;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool ignoreListenerVolume;
        public bool playOnAwake = true;
        public float volume = 1;
        public AudioRolloffMode rolloffMode;
        bool playing;
        double playingUntil;

        public bool isPlaying { get { return playing && (loop || Time.now < playingUntil); } }

        float Audible { get { return volume * (ignoreListenerVolume ? 1 : AudioListener.volume); } }

        public void Play()
        {
            if (clip == null) return;
            playing = true;
            playingUntil = Time.now + clip.length;
            if (Audible > 0) Debug.Log("Sound: " + clip.name + (loop ? " (loop)" : ""));
        }

        public void Stop() { playing = false; }

        public void PlayOneShot(AudioClip oneShot)
        {
            if (oneShot != null && Audible > 0) Debug.Log("Sound: " + oneShot.name);
        }
    }
}
