// A plain stand-in for the Unity engine: the camera (no projection: a screen point is a world point),
// lights, renderers, materials, animations, sound, particles, assets and the UI parts the scripts
// use. They hold their values; nothing is drawn or played.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5, aspect = 16f / 9f, depth, fieldOfView = 60;
        public bool orthographic = true;
        public Color backgroundColor;
        public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();
        public static Camera[] allCameras => FindObjectsOfType<Camera>();
        // From behind the camera, so what turns with a tilted camera (its UI) is met as on screen.
        public Ray ScreenPointToRay(Vector3 p) => new Ray(new Vector3(p.x, p.y, transform.position.z - 100), Vector3.forward);
        public Vector3 ScreenToWorldPoint(Vector3 p) => new Vector3(p.x, p.y, transform.position.z + p.z);
        public Vector3 WorldToScreenPoint(Vector3 p) => new Vector3(p.x, p.y, p.z - transform.position.z);
    }

    public class Light : Behaviour
    {
        public float intensity = 1, range = 10;
        public Color color = Color.white;
        public LightShadows shadows = LightShadows.Hard;
        public int cullingMask = -1;
    }

    public class Shader : Object
    {
        public static Shader Find(string n) => new Shader { name = n };
    }

    public class Material : Object
    {
        public Color color = Color.white;
        public Shader shader;
        public Texture mainTexture;
        public Material() { }
        public Material(Material m) { name = m.name; color = m.color; shader = m.shader; mainTexture = m.mainTexture; }
        public Material(Shader s) { shader = s; }
    }

    public class Texture : Object { }
    public class Texture2D : Texture { }
    public class Sprite : Object { public Texture2D texture; }
    public class TextAsset : Object
    {
        public string text;
        public TextAsset() { }
        public TextAsset(string t) { text = t; }
    }

    public class Renderer : Behaviour
    {
        public Material material;
        public Material sharedMaterial { get => material; set => material = value; }
        public Material[] materials { get => new[] { material }; set => material = value.FirstOrDefault(); }
        public bool receiveShadows = true;
    }
    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }
    public class SpriteRenderer : Renderer { public Sprite sprite; public Color color = Color.white; }

    public enum WrapMode { Default, Once, Loop, PingPong, ClampForever }

    [Serializable]
    public class AnimationState
    {
        public string name;
        public float length = 1, speed = 1, time, weight;
        public bool enabled;
        public WrapMode wrapMode;
    }

    public class Animation : Behaviour
    {
        public List<AnimationState> stany = new List<AnimationState>();
        public WrapMode wrapMode;

        /// <summary>The host's prefabs name their clips and lengths.</summary>
        public void Dodaj(string nazwa, float dlugosc) => stany.Add(new AnimationState { name = nazwa, length = dlugosc });
        public AnimationState this[string nazwa] => stany.FirstOrDefault(s => s.name == nazwa);
        public bool isPlaying => stany.Any(s => s.enabled);
        public bool IsPlaying(string n) => this[n]?.enabled == true;
        public bool Play() => stany.Count > 0 && Play(stany[0].name);
        public bool Play(string nazwa)
        {
            AnimationState s = this[nazwa];
            if (s == null) return false;
            foreach (AnimationState x in stany) x.enabled = false;
            s.enabled = true;
            s.time = 0;
            return true;
        }
        public void CrossFade(string nazwa) => Play(nazwa);
        public void Stop() { foreach (AnimationState x in stany) x.enabled = false; }
    }

    public class AudioClip : Object { }
    public class AudioSource : Behaviour
    {
        public float volume = 1, pitch = 1;
        public AudioClip clip;
        public bool loop, playOnAwake = true;
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
        public void PlayOneShot(AudioClip c) { }
    }

    public enum ParticleSystemShapeType { Sphere, Hemisphere, Cone, Box }

    public class ParticleSystem : Component
    {
        public struct ShapeModule { public ParticleSystemShapeType shapeType { get; set; } public float radius { get; set; } }
        public struct EmissionModule { public float rateOverTime { get; set; } public bool enabled { get; set; } }
        public struct MainModule { public float duration { get; set; } public bool loop { get; set; } }
        public ShapeModule shape => new ShapeModule();
        public EmissionModule emission => new EmissionModule();
        public MainModule main => new MainModule();
        public float emissionRate, startLifetime = 5, startSpeed = 5;
        public bool isPlaying { get; private set; } = true;
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
        public void Simulate(float t) { }
    }
}

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour { }
    public class EventSystem : UIBehaviour { public static EventSystem current => FindObjectOfType<EventSystem>(); }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public class UnityEvent
    {
        readonly List<UnityAction> sluchacze = new List<UnityAction>();
        public void AddListener(UnityAction a) => sluchacze.Add(a);
        public void RemoveAllListeners() => sluchacze.Clear();
        public void Invoke() { foreach (UnityAction a in sluchacze.ToList()) a(); }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : EventSystems.UIBehaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
        public RectTransform rectTransform => transform as RectTransform;
    }
    public class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        [SerializeField] string tresc = "";
        public string text { get => tresc; set { tresc = value; if (!gameObject.zasob) Silnik.ZmianaTekstu?.Invoke(this); } }
        public int fontSize = 14;
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;
        public float fillAmount = 1;
    }

    public class Selectable : EventSystems.UIBehaviour { public bool interactable = true; }
    public class Button : Selectable
    {
        public class ButtonClickedEvent : Events.UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }
    public class Canvas : Behaviour { }
}
