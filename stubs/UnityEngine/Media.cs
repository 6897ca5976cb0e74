// Stand-in for Unity's sound, animation, sprite, camera and UI components, not the engine: sound
// and art are blank placeholders; what is played and shown goes to Host.Output.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length;

        public AudioClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool playOnAwake = true;
        float End = -1;

        // Playing until the clip's length has run.
        public bool isPlaying
        {
            get { return Time.time < End; }
        }

        public void Play()
        {
            if (clip == null)
                return;
            End = Time.time + clip.length;
            Host.Output?.Invoke("sound: " + clip.name);
        }

        public void Stop()
        {
            End = -1;
        }

        internal override void OnAwake()
        {
            if (playOnAwake)
                Play();
        }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, float> Values = new Dictionary<string, float>();

        /// <summary>
        /// Any name is stored here, with floats and bools sharing one table and no controller,
        /// unlike Unity, which warns when a parameter is not defined.
        /// </summary>
        public void SetFloat(string name, float value)
        {
            Values[name] = value;
        }

        public float GetFloat(string name)
        {
            return Values.TryGetValue(name, out float value) ? value : 0;
        }

        public void SetBool(string name, bool value)
        {
            Values[name] = value ? 1 : 0;
        }

        public bool GetBool(string name)
        {
            return GetFloat(name) != 0;
        }
    }

    public class Sprite : Object
    {
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = new Color(1, 1, 1);
        public Vector2 size = new Vector2(1, 1);
    }

    /// <summary>
    /// An orthographic camera: orthographicSize world units from the middle of the screen to its top.
    /// </summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        /// <summary>
        /// The screen is a fixed 800 by 600 in this stub. In Unity these values are read-only and
        /// come from the screen or render target.
        /// </summary>
        public int pixelWidth = 800;
        public int pixelHeight = 600;

        public static Camera main
        {
            get { return Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.gameObject.tag == "MainCamera"); }
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float unit = 2 * orthographicSize / pixelHeight;
            Vector3 centre = transform.position;
            return new Vector3(centre.x + (position.x - pixelWidth / 2f) * unit, centre.y + (position.y - pixelHeight / 2f) * unit, centre.z + position.z);
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        string Shown;

        public string text
        {
            get { return Shown; }
            set
            {
                if (value != Shown)
                    Host.Output?.Invoke("text: " + value);
                Shown = value;
            }
        }
    }
}
