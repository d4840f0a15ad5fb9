// A plain stand-in for the Unity engine's art and sound: holders, and an audio device that
// prints what it plays.
namespace UnityEngine
{
    public class Sprite : Object { }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = new Color(1, 1, 1, 1);
    }

    public class Animator : Behaviour { }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        /// <summary>
        /// This stays true until Stop is called, whereas Unity's turns false once a clip that does
        /// not loop has ended.
        /// </summary>
        public bool isPlaying { get; private set; }

        public void PlayOneShot(AudioClip clip) => System.Console.WriteLine("sound: " + clip.name);

        public void Play()
        {
            isPlaying = true;
            System.Console.WriteLine("music on: " + clip?.name);
        }

        public void Stop()
        {
            isPlaying = false;
            System.Console.WriteLine("music off");
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour { public string text; }

    public class Image : Behaviour { public Sprite sprite; }

    public class Slider : Behaviour { public float value; }
}
