// Stand-in for the Unity engine's assets and sound device: Texture, Texture2D, AudioClip, AudioSource.
namespace UnityEngine
{
    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
        }
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool mute;
        public float pitch = 1f;
        public int playCount;

        public void Play() => playCount++;

        public void PlayOneShot(AudioClip clip) => playCount++;
    }
}
