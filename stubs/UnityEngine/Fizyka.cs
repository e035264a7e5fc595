// A plain stand-in for the Unity engine: colliders as boxes in world space, the physics queries the
// scripts call (Raycast, Linecast, OverlapSphere, OverlapBox, CheckBox, the 2D ones), Rigidbody, a
// contact step that keeps bodies out of what stands still, collision and trigger messages. No forces
// are simulated.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 o, Vector3 d) { origin = o; direction = d.normalized; }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Collider collider;
        public Transform transform => collider ? collider.transform : null;
    }

    public class Collision
    {
        public Collider collider;
        public Transform transform => collider.transform;
    }

    public class Collider : Behaviour
    {
        public bool isTrigger;
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();

        // The world-space box this collider covers.
        internal virtual (Vector3 min, Vector3 max) Granice() { Vector3 p = transform.position; return (p, p); }

        /// <summary>
        /// Queries in this stub test the axis-aligned box around the turned box, so a rotated
        /// collider covers more than in Unity, which tests the turned box itself.
        /// </summary>
        internal static (Vector3, Vector3) Pudelko(Transform t, Vector3 srodek, Vector3 rozmiar)
        {
            Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue), max = -min;
            for (int i = 0; i < 8; i++)
            {
                Vector3 r = new Vector3((i & 1) == 0 ? -0.5f : 0.5f, (i & 2) == 0 ? -0.5f : 0.5f, (i & 4) == 0 ? -0.5f : 0.5f);
                Vector3 w = t.TransformPoint(srodek + Vector3.Scale(rozmiar, r));
                min = new Vector3(Math.Min(min.x, w.x), Math.Min(min.y, w.y), Math.Min(min.z, w.z));
                max = new Vector3(Math.Max(max.x, w.x), Math.Max(max.y, w.y), Math.Max(max.z, w.z));
            }
            return (min, max);
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center, size = Vector3.one;
        internal override (Vector3 min, Vector3 max) Granice() => Pudelko(transform, center, size);
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool isKinematic;
        public float mass = 1, sleepThreshold, maxAngularVelocity = 7;
        public Vector3 position { get => transform.position; set => transform.position = value; }
    }

    public abstract class Collider2D : Behaviour
    {
        internal abstract bool WKole(Vector2 p, float r);
        internal abstract (Vector2 min, Vector2 max) Granice();
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal override bool WKole(Vector2 p, float r) => Vector2.Distance(transform.position, p) <= r + radius * transform.lossyScale.x;
        internal override (Vector2 min, Vector2 max) Granice()
        {
            Vector2 s = transform.position, d = Vector2.one * radius * transform.lossyScale.x;
            return (s - d, s + d);
        }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        public const int AllLayers = ~0;
        /// <summary>The project's "Queries Hit Triggers" setting: false leaves triggers out of every query.</summary>
        public static bool queriesHitTriggers = true;

        static IEnumerable<(Collider k, Vector3 min, Vector3 max)> Kolidery(int maska) =>
            Fizyka.kolidery.Where(k => k.enabled && k.Zyje && (maska & (1 << k.gameObject.layer)) != 0 && (queriesHitTriggers || !k.isTrigger))
                .Select(k => { var (a, b) = k.Granice(); return (k, a, b); }).ToList();

        public static bool Raycast(Ray r, out RaycastHit hit, float dystans = Mathf.Infinity, int maska = DefaultRaycastLayers)
        {
            hit = new RaycastHit();
            float najblizej = float.MaxValue;
            // As in Unity, a collider that holds the ray's start is not reported.
            foreach (var (k, a, b) in Kolidery(maska).Where(k => OdlegloscKw(r.origin, k.min, k.max) > 0))
                if (Odcinek(r.origin, r.direction, dystans, a, b, out float t) && t < najblizej)
                {
                    najblizej = t;
                    hit = new RaycastHit { collider = k, point = r.origin + r.direction * t };
                }
            return hit.collider != null;
        }
        public static bool Raycast(Vector3 p, Vector3 kierunek, float dystans = Mathf.Infinity, int maska = DefaultRaycastLayers) => Raycast(new Ray(p, kierunek), out _, dystans, maska);

        /// <summary>
        /// A collider that already holds a is reported in this stub, unlike Unity, whose Linecast,
        /// like Raycast, skips a collider its start lies inside.
        /// </summary>
        public static bool Linecast(Vector3 a, Vector3 b, int maska = DefaultRaycastLayers)
        {
            Vector3 d = b - a;
            float dl = d.magnitude;
            return Kolidery(maska).Any(k => Odcinek(a, dl > 0 ? d / dl : Vector3.forward, dl, k.min, k.max, out _));
        }

        public static Collider[] OverlapSphere(Vector3 p, float r, int maska = AllLayers) =>
            Kolidery(maska).Where(k => OdlegloscKw(p, k.min, k.max) <= r * r).Select(k => k.k).ToArray();

        /// <summary>
        /// The rotation obrot is ignored in this stub, which tests an unturned box, unlike Unity,
        /// which turns the query box by it.
        /// </summary>
        public static Collider[] OverlapBox(Vector3 srodek, Vector3 polowa, Quaternion obrot, int maska = AllLayers) =>
            Kolidery(maska).Where(k => Nachodzi(srodek - polowa, srodek + polowa, k.min, k.max)).Select(k => k.k).ToArray();

        public static bool CheckBox(Vector3 srodek, Vector3 polowa, Quaternion obrot, int maska = DefaultRaycastLayers) =>
            OverlapBox(srodek, polowa, obrot, maska).Length > 0;
        public static bool CheckBox(Vector3 srodek, Vector3 polowa) => CheckBox(srodek, polowa, Quaternion.identity);

        internal static bool Nachodzi(Vector3 a1, Vector3 b1, Vector3 a2, Vector3 b2) =>
            a1.x <= b2.x && b1.x >= a2.x && a1.y <= b2.y && b1.y >= a2.y && a1.z <= b2.z && b1.z >= a2.z;

        static float OdlegloscKw(Vector3 p, Vector3 a, Vector3 b)
        {
            float dx = Math.Max(Math.Max(a.x - p.x, 0), p.x - b.x), dy = Math.Max(Math.Max(a.y - p.y, 0), p.y - b.y), dz = Math.Max(Math.Max(a.z - p.z, 0), p.z - b.z);
            return dx * dx + dy * dy + dz * dz;
        }

        // Where a ray from o along d enters the box, within dl.
        static bool Odcinek(Vector3 o, Vector3 d, float dl, Vector3 a, Vector3 b, out float t)
        {
            float t0 = 0, t1 = dl;
            t = 0;
            float[] oo = { o.x, o.y, o.z }, dd = { d.x, d.y, d.z }, aa = { a.x, a.y, a.z }, bb = { b.x, b.y, b.z };
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(dd[i]) < 1e-9f)
                {
                    if (oo[i] < aa[i] || oo[i] > bb[i]) return false;
                    continue;
                }
                float u = (aa[i] - oo[i]) / dd[i], v = (bb[i] - oo[i]) / dd[i];
                if (u > v) (u, v) = (v, u);
                t0 = Math.Max(t0, u);
                t1 = Math.Min(t1, v);
                if (t0 > t1) return false;
            }
            t = t0;
            return true;
        }
    }

    public static class Physics2D
    {
        static IEnumerable<Collider2D> Wszystkie() => UnityEngine.Object.FindObjectsOfType<Collider2D>();
        public static Collider2D OverlapCircle(Vector2 p, float r) => Wszystkie().FirstOrDefault(k => k.WKole(p, r));
        /// <summary>
        /// The angle kat is ignored in this stub, which tests an unturned box, unlike Unity, which
        /// turns the box by kat.
        /// </summary>
        public static Collider2D[] OverlapBoxAll(Vector2 p, Vector2 rozmiar, float kat)
        {
            Vector2 a = p - rozmiar / 2, b = p + rozmiar / 2;
            return Wszystkie().Where(k => { var (c, d) = k.Granice(); return a.x <= d.x && b.x >= c.x && a.y <= d.y && b.y >= c.y; }).ToArray();
        }
    }

    // Keeps the enabled colliders of the scene, keeps bodies out of what stands still and sends
    // OnCollisionEnter and OnTriggerEnter when one starts to touch another or a trigger.
    static class Fizyka
    {
        internal static readonly List<Collider> kolidery = new List<Collider>();
        static readonly HashSet<(Collider, Collider)> styki = new HashSet<(Collider, Collider)>(), zderzenia = new HashSet<(Collider, Collider)>();

        // The contact step after a fixed step: a non-kinematic Rigidbody's solid collider is moved out
        // of the solid colliders of objects that have none, the shortest way; two solid colliders, one
        // on such a body, that begin to touch are both sent OnCollisionEnter. No forces.
        internal static void Styki()
        {
            var stale = new List<(Collider k, Vector3 a, Vector3 b)>();
            var ruchome = new List<(Collider k, Vector3 a, Vector3 b)>();
            foreach (Collider k in kolidery)
                if (k.Zyje && !k.isTrigger && k.enabled && k.gameObject.activeInHierarchy)
                {
                    var (a, b) = k.Granice();
                    (k.attachedRigidbody is Rigidbody r && !r.isKinematic ? ruchome : stale).Add((k, a, b));
                }
            for (int i = 0; i < ruchome.Count; i++)
                foreach (var (_, c, d) in stale)
                {
                    var (k, a, b) = ruchome[i];
                    if (!Physics.Nachodzi(a, b, c, d)) continue;
                    Vector3 w = Wyjscie(a, b, c, d);
                    k.attachedRigidbody.transform.position += w;
                    ruchome[i] = (k, a + w, b + w);
                }
            var teraz = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < ruchome.Count; i++)
            {
                var (r, a, b) = ruchome[i];
                foreach (var (k, c, d) in stale.Concat(ruchome.Skip(i + 1)))
                {
                    if (!Physics.Nachodzi(a, b, c, d)) continue;
                    teraz.Add((r, k));
                    if (zderzenia.Contains((r, k))) continue;
                    if (r.Zyje) r.SendMessage("OnCollisionEnter", new Collision { collider = k }, SendMessageOptions.DontRequireReceiver);
                    if (k.Zyje) k.SendMessage("OnCollisionEnter", new Collision { collider = r }, SendMessageOptions.DontRequireReceiver);
                }
            }
            zderzenia.Clear();
            zderzenia.UnionWith(teraz);
        }

        // The shortest move that takes box a..b out of box c..d.
        static Vector3 Wyjscie(Vector3 a, Vector3 b, Vector3 c, Vector3 d)
        {
            float[] ruch = { c.x - b.x, d.x - a.x, c.y - b.y, d.y - a.y, c.z - b.z, d.z - a.z };
            int i = Array.IndexOf(ruch, ruch.OrderBy(Math.Abs).First());
            return new Vector3(i / 2 == 0 ? ruch[i] : 0, i / 2 == 1 ? ruch[i] : 0, i / 2 == 2 ? ruch[i] : 0);
        }

        internal static void Zdarzenia()
        {
            kolidery.RemoveAll(k => !k.Zyje);
            var teraz = new HashSet<(Collider, Collider)>();
            foreach (Collider t in kolidery.Where(k => k.isTrigger && k.enabled && k.gameObject.activeInHierarchy).ToList())
            {
                // In this stub only the trigger's own object gets OnTriggerEnter, and no Rigidbody
                // is needed. Unity also sends it to the other collider's object and needs a
                // Rigidbody on one of the two.
                if (!t.GetComponents<MonoBehaviour>().Any(m => Wiadomosci.Metody(m.GetType(), "OnTriggerEnter").Length > 0)) continue;
                var (a, b) = t.Granice();
                foreach (Collider k in kolidery.ToList())
                {
                    if (k == t || !k.enabled || !k.Zyje || !k.gameObject.activeInHierarchy) continue;
                    var (c, d) = k.Granice();
                    if (!Physics.Nachodzi(a, b, c, d)) continue;
                    teraz.Add((t, k));
                    if (!styki.Contains((t, k)) && t.Zyje) t.SendMessage("OnTriggerEnter", k, SendMessageOptions.DontRequireReceiver);
                }
            }
            styki.Clear();
            styki.UnionWith(teraz);
        }
    }
}
