// Stand-in for the Unity engine: objects, components and a transform tree. Positions are world positions set by the
// host; nothing is rendered.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using UnhollowerRuntimeLib;

namespace UnityEngine
{
    public enum HideFlags
    {
        DontUnloadUnusedAsset = 32
    }

    public class Object
    {
        public virtual string name { get; set; }
        public HideFlags hideFlags;

        public T Cast<T>() where T : Object => (T)this;

        /// <summary>
        /// Only a null reference is false here, while Unity's operator also gives false for a
        /// destroyed object.
        /// </summary>
        public static implicit operator bool(Object obj) => !ReferenceEquals(obj, null);
    }

    public class GameObject : Object
    {
        private readonly List<Component> components = new List<Component>();
        public readonly Transform transform = new Transform();

        public GameObject(string name)
        {
            this.name = name;
            transform.gameObject = this;
        }

        // Mod types, built through their IntPtr constructor, must be registered first.
        public T AddComponent<T>() where T : Component
        {
            ConstructorInfo injected = typeof(T).GetConstructor(new[] { typeof(IntPtr) });
            if (injected != null && !ClassInjector.registered.Contains(typeof(T)))
                throw new InvalidOperationException(typeof(T).Name + " is not registered in Il2Cpp");
            T component = injected != null ? (T)injected.Invoke(new object[] { IntPtr.Zero }) : Activator.CreateInstance<T>();
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
                if (t.gameObject.GetComponent<T>() is T found)
                    return found;
            return default;
        }

        public T GetComponentInChildren<T>()
        {
            if (GetComponent<T>() is T found)
                return found;
            for (int i = 0; i < transform.childCount; i++)
                if (transform.GetChild(i).gameObject.GetComponentInChildren<T>() is T inChild)
                    return inChild;
            return default;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public override string name
        {
            get => gameObject.name;
            set => gameObject.name = value;
        }

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
    }

    public class MonoBehaviour : Component
    {
        public MonoBehaviour(IntPtr intPtr = default)
        {
        }
    }

    public class Transform : Component
    {
        private readonly List<Transform> children = new List<Transform>();
        private Transform parentTransform;
        public Vector3 position;
        public Vector3 forward = new Vector3(0, 0, 1);
        public Vector3 up = new Vector3(0, 1, 0);
        public Vector3 right = new Vector3(1, 0, 0);

        public Transform parent
        {
            get => parentTransform;
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        /// <summary>
        /// This stub matches a direct child's name only, whereas Unity's Find also takes a
        /// slash-separated path to a deeper child.
        /// </summary>
        public Transform Find(string childName) => children.FirstOrDefault(child => child.name == childName);

        /// <summary>
        /// Only forward changes here, while Unity's LookAt rotates the whole transform, so up and
        /// right turn with it.
        /// </summary>
        public void LookAt(Transform target) => forward = (target.position - position).normalized;
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public float magnitude => MathF.Sqrt(Dot(this, this));
        public Vector3 normalized => magnitude > 1e-5f ? this * (1 / magnitude) : new Vector3();

        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

        public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
        public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
        public static Vector3 ProjectOnPlane(Vector3 vector, Vector3 planeNormal) => vector - planeNormal * (Dot(vector, planeNormal) / Dot(planeNormal, planeNormal));

        public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
    }

    public class Collider : Component
    {
        public bool isTrigger;
    }

    public class SphereCollider : Collider
    {
        public float radius;
    }

    public class Rigidbody : Component
    {
    }

    public class Canvas : Component
    {
    }

    public class MeshRenderer : Component
    {
        public Material material;
    }

    public class Material : Object
    {
        public Shader shader;
    }

    public class Shader : Object
    {
        /// <summary>
        /// Any name gives a new Shader in this stub, unlike Unity, which gives null for a shader it
        /// cannot find.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white => new Color(1, 1, 1, 1);

        public override string ToString() => $"RGBA({r:F3}, {g:F3}, {b:F3}, {a:F3})";
    }

    public struct Color32
    {
        public byte r, g, b, a;

        public Color32(byte r, byte g, byte b, byte a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static implicit operator Color(Color32 c) => new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
    }

    // The placeholder bundle lists the names of the materials it holds, one a line.
    public class Il2CppAssetBundle
    {
        private readonly string[] assetNames;

        internal Il2CppAssetBundle(string[] assetNames) => this.assetNames = assetNames;

        /// <summary>
        /// Each call builds a new Material, so two loads of one name give different objects, while
        /// a Unity bundle hands back its loaded asset.
        /// </summary>
        public Object LoadAsset(string name) => assetNames.Contains(name) ? new Material { name = name } : null;
    }

    public static class Il2CppAssetBundleManager
    {
        public static Il2CppAssetBundle LoadFromMemory(byte[] data) => new Il2CppAssetBundle(Encoding.UTF8.GetString(data).Split('\n', StringSplitOptions.TrimEntries | StringSplitOptions.RemoveEmptyEntries));
    }
}
