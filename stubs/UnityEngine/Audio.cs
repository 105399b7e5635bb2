// Stand-in for the Unity engine: silent audio that plays for its length in simulated time, particles and text assets.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; private set; }
        AudioClip() { }
        /// <summary>A silent clip of the given length in seconds.</summary>
        public static AudioClip Create(string name, float length) => new AudioClip { name = name, length = length };
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool playOnAwake = true;
        public float pitch = 1f;

        bool playing, started;
        float playEnd, oneShotEnd = float.NegativeInfinity;

        float Duration(AudioClip c) => c == null ? 0f : pitch > 0f ? c.length / pitch : c.length;

        /// <summary>True while the clip (or a one-shot) has time left, or until Stop while looping.</summary>
        public bool isPlaying => (playing && clip != null && (loop || Time.time < playEnd)) || Time.time < oneShotEnd;

        public void Play() { playing = true; playEnd = Time.time + Duration(clip); }
        public void PlayOneShot(AudioClip c, float volumeScale = 1f) { if (c != null) oneShotEnd = Mathf.Max(oneShotEnd, Time.time + Duration(c)); }
        public void Stop() { playing = false; oneShotEnd = float.NegativeInfinity; }

        protected internal override void OnEngineFrame()
        {
            if (started) return;
            started = true;
            if (playOnAwake && enabled && clip != null) Play();
        }
    }

    public class ParticleSystem : Component
    {
        // Like a default particle system, it plays from the start (play on awake).
        public bool isPlaying { get; private set; } = true;
        public float playbackSpeed = 1f;
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class TextAsset : Object
    {
        public string text { get; }
        public TextAsset(string text) { this.text = text; }
    }
}
