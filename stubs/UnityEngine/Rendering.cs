// Stand-in for Unity's camera, renderers, animator and audio. Nothing is drawn or heard: values are
// kept, and every sound started prints one line naming its clip. It is not Unity.
using System;
using System.Linq;

namespace UnityEngine
{
    public class Material : Object
    {
        public Color color;
    }

    public class Sprite : Object
    {
    }

    public class Renderer : Component
    {
        public bool enabled = true;
    }

    public class MeshRenderer : Renderer
    {
        public Material material;
    }

    public class SkinnedMeshRenderer : Renderer
    {
    }

    public class SpriteRenderer : Renderer
    {
    }

    public class TrailRenderer : Renderer
    {
        public float time;
    }

    public class Animator : Behaviour
    {
        public float speed = 1f;

        public void SetTrigger(string name)
        {
        }
    }

    /// <summary>
    /// Looks straight down; the screen is Screen.width pixels across 10 world units around the
    /// camera's x/z.
    /// </summary>
    public class Camera : Behaviour
    {
        private const float unitsAcross = 10f;
        public Color backgroundColor;

        public static Camera main
        {
            get
            {
                GameObject camera = Engine.objects.FirstOrDefault(o => o.activeInHierarchy && o.CompareTag("MainCamera"));
                return camera == null ? null : camera.GetComponent<Camera>();
            }
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 eye = transform.position;
            float pixelsPerUnit = Screen.width / unitsAcross;
            return new Vector3((position.x - eye.x) * pixelsPerUnit + Screen.width / 2f, (position.z - eye.z) * pixelsPerUnit + Screen.height / 2f, eye.y - position.y);
        }
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool isPlaying;

        public void Play()
        {
            isPlaying = true;
            Print(clip);
        }

        public void Stop()
        {
            isPlaying = false;
        }

        public void PlayOneShot(AudioClip clip)
        {
            Print(clip);
        }

        public static void Print(AudioClip clip)
        {
            Console.WriteLine("sound: " + (clip == null ? "none" : clip.name));
        }
    }
}
