// Stand-in for the Unity engine (UnityEngine), which can't be had here: Sprite, Texture2D, AudioClip, AudioSource and Camera. Nothing is drawn or heard.
namespace UnityEngine
{
    public class Texture2D : Object
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public int width { get; private set; }
        public int height { get; private set; }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            Sprite sprite = new Sprite();
            sprite.texture = texture;
            return sprite;
        }
    }

    public class AudioClip : Object { }

    /// <summary>Play only sets isPlaying and Stop clears it.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool mute { get; set; }
        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class Camera : Behaviour
    {
        /// <summary>The first live, enabled camera on an active object; null when there is none.</summary>
        public static Camera main
        {
            get
            {
                foreach (Component c in Engine.components)
                {
                    Camera camera = c as Camera;
                    if (!ReferenceEquals(camera, null) && !camera.destroyed && camera.enabled && camera.gameObject.activeInHierarchy)
                    {
                        return camera;
                    }
                }
                return null;
            }
        }
    }
}
