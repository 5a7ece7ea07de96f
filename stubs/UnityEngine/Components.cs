// Stand-in for the Unity engine: the components that draw or play, kept as plain data.
namespace UnityEngine
{
    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public int sortingOrder;
    }

    /// <summary>
    /// A source that does not loop stops once its clip's length has passed.
    /// </summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool mute;
        private bool playing;
        private double startedAt;

        public bool isPlaying
        {
            get { return playing && (loop || Engine.unscaledClock - startedAt < clip.length); }
        }

        public void Play()
        {
            playing = true;
            startedAt = Engine.unscaledClock;
        }

        public void Stop()
        {
            playing = false;
        }
    }

    public class Animator : Behaviour
    {
        public bool playback;

        public void StartPlayback()
        {
            playback = true;
        }

        public void StopPlayback()
        {
            playback = false;
        }
    }

    public class LineRenderer : Component
    {
        public Vector3[] positions = new Vector3[2];

        public void SetPosition(int index, Vector3 position)
        {
            positions[index] = position;
        }
    }
}
