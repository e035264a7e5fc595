// A plain stand-in for the Unity engine: the camera (no projection: a screen point is a ground point),
// lights, renderers, materials, animations, sound, particles, assets and the UI parts the scripts
// use. They hold their values; nothing is drawn or played.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5, aspect = 16f / 9f;
        public Color backgroundColor;
        public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();
        public static Camera[] allCameras => FindObjectsOfType<Camera>();
        // From the point p takes one unit before the camera, turned with it as its UI is, to the ground
        // point (p.x, p.y): a screen point meets the same UI at any tilt. Untilted, the ray runs along +z.
        public Ray ScreenPointToRay(Vector3 p)
        {
            Vector3 c = transform.position, ekran = c + transform.rotation * new Vector3(p.x - c.x, p.y - c.y, 1);
            Vector3 d = (new Vector3(p.x, p.y, 0) - ekran).normalized;
            return new Ray(ekran - d * 100, d);
        }
        public Vector3 ScreenToWorldPoint(Vector3 p) => new Vector3(p.x, p.y, transform.position.z + p.z);
    }

    public class Light : Behaviour
    {
        public float intensity = 1, range = 10;
        public LightShadows shadows = LightShadows.Hard;
        public int cullingMask = -1;
    }

    public class Shader : Object
    {
        public static Shader Find(string n) => new Shader { name = n };
    }

    public class Material : Object
    {
        public Shader shader;
    }

    public class Sprite : Object { }
    public class TextAsset : Object
    {
        public string text;
        public TextAsset() { }
        public TextAsset(string t) { text = t; }
    }

    public class Renderer : Behaviour
    {
        public Material material;
    }
    public class MeshRenderer : Renderer { }

    public enum WrapMode { Default, Loop }

    [Serializable]
    public class AnimationState
    {
        public string name;
        public float length = 1, speed = 1, time;
        public bool enabled;
        public WrapMode wrapMode;
    }

    public class Animation : Behaviour
    {
        public List<AnimationState> stany = new List<AnimationState>();

        /// <summary>The host's prefabs name their clips and lengths.</summary>
        public void Dodaj(string nazwa, float dlugosc) => stany.Add(new AnimationState { name = nazwa, length = dlugosc });
        public AnimationState this[string nazwa] => stany.FirstOrDefault(s => s.name == nazwa);
        public bool Play(string nazwa)
        {
            AnimationState s = this[nazwa];
            if (s == null) return false;
            foreach (AnimationState x in stany) x.enabled = false;
            s.enabled = true;
            s.time = 0;
            return true;
        }
    }

    public class AudioSource : Behaviour
    {
        public float volume = 1;
        public void Play() { }
    }

    public enum ParticleSystemShapeType { Hemisphere }

    public class ParticleSystem : Component
    {
        public struct ShapeModule { public ParticleSystemShapeType shapeType { get; set; } }
        public struct EmissionModule { public float rateOverTime { get; set; } }
        public ShapeModule shape => new ShapeModule();
        public EmissionModule emission => new EmissionModule();
        public float emissionRate, startLifetime = 5, startSpeed = 5;
        public void Play() { }
        public void Stop() { }
        public void Simulate(float t) { }
    }
}

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour { }
}

// Historia_016 names this namespace in a using directive.
namespace UnityEngine.Events { public delegate void UnityAction(); }

namespace UnityEngine.UI
{
    public class Graphic : EventSystems.UIBehaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
        public RectTransform rectTransform => transform as RectTransform;
    }

    public class Text : Graphic
    {
        [SerializeField] string tresc = "";
        public string text { get => tresc; set { tresc = value; if (!gameObject.zasob) Silnik.ZmianaTekstu?.Invoke(this); } }
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }
}
