// Stands in for the Unity engine (UnityEngine). No scale, and a Transform turns about y only. No
// time passes by itself in an Animation.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; }
        /// <summary>
        /// Tests only for a null reference; Unity also treats a destroyed object as false.
        /// </summary>
        public static implicit operator bool(Object o) => o is not null;
    }

    public class GameObject : Object
    {
        private readonly List<Component> _components = new();

        public GameObject(string name) => (this.name, transform) = (name, AddComponent<Transform>());

        public Transform transform { get; }
        public T GetComponent<T>() => _components.OfType<T>().FirstOrDefault();
        public T[] GetComponentsInChildren<T>() =>
            transform.SelfAndDescendants().SelectMany(t => t.gameObject._components.OfType<T>()).ToArray();

        public T AddComponent<T>() where T : Component, new()
        {
            // Awake is not called here, unlike Unity, which runs it on AddComponent; Scene sends
            // it instead.
            var component = new T { gameObject = this };
            _components.Add(component);
            return component;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
    }

    public class Transform : Component
    {
        private readonly List<Transform> _children = new();

        /// <summary>
        /// Stored as given: moving a parent does not move its children, unlike Unity's world
        /// position.
        /// </summary>
        public Vector3 position { get; set; }
        public Vector3 eulerAngles { get; set; }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            var (offset, angle) = (point - position, eulerAngles.y * MathF.PI / 180);
            return new(offset.x * MathF.Cos(angle) - offset.z * MathF.Sin(angle), offset.y, offset.x * MathF.Sin(angle) + offset.z * MathF.Cos(angle));
        }

        internal IEnumerable<Transform> SelfAndDescendants() => _children.SelectMany(c => c.SelfAndDescendants()).Prepend(this);

        public Transform parent
        {
            get;
            set
            {
                field?._children.Remove(this);
                field = value;
                value?._children.Add(this);
            }
        }
    }

    public class Collider : Component
    {
        public bool isTrigger { get; set; }
        public bool enabled { get; set; } = true;
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float height { get; set; }
        public float radius { get; set; }
    }

    public class SkinnedMeshRenderer : Component
    {
        public Transform rootBone { get; set; }
    }

    public struct Vector3(float x, float y, float z)
    {
        public float x = x, y = y, z = z;
        public static Vector3 zero => default;
        public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new(a.x * d, a.y * d, a.z * d);
        public static Vector3 Min(Vector3 a, Vector3 b) => new(Math.Min(a.x, b.x), Math.Min(a.y, b.y), Math.Min(a.z, b.z));
        public static Vector3 Max(Vector3 a, Vector3 b) => new(Math.Max(a.x, b.x), Math.Max(a.y, b.y), Math.Max(a.z, b.z));
        public override string ToString() => $"({x}, {y}, {z})";
    }

    public struct Bounds(Vector3 center, Vector3 size)
    {
        public Vector3 center { get; set; } = center;
        public Vector3 extents { get; set; } = size * 0.5f;
        public Vector3 size => extents * 2;
        public Vector3 min => center - extents;
        public Vector3 max => center + extents;
        public void SetMinMax(Vector3 min, Vector3 max) => (extents, center) = ((max - min) * 0.5f, (min + max) * 0.5f);
        public void Encapsulate(Vector3 point) => SetMinMax(Vector3.Min(min, point), Vector3.Max(max, point));
    }

    public static class Mathf
    {
        public static float Abs(float f) => Math.Abs(f);
        public static float Max(float a, float b) => Math.Max(a, b);
    }

    public class SerializeField : Attribute
    {
    }

    public class AnimationClip : Object
    {
    }

    public enum WrapMode
    {
        Once,
        Loop
    }

    public class AnimationState
    {
        public AnimationClip clip { get; init; }
        public float speed { get; set; } = 1;
        public float time { get; set; }
        public WrapMode wrapMode { get; set; }
    }

    public class Animation : Behaviour, IEnumerable
    {
        private readonly OrderedDictionary<string, AnimationState> _states = new();
        private AnimationState _playing;

        public AnimationClip clip { get; set; }
        public bool isPlaying => _playing != null;
        /// <summary>
        /// An unknown name throws KeyNotFoundException here, whereas Unity returns null.
        /// </summary>
        public AnimationState this[string name] => _states[name];
        public void AddClip(AnimationClip clip, string name) => _states[name] = new AnimationState { clip = clip };
        public void Play(string name) => _playing = _states[name];
        /// <summary>
        /// Switches instantly with no blending, unlike Unity, which fades in over time.
        /// </summary>
        public void CrossFade(string name) => Play(name);
        public IEnumerator GetEnumerator() => _states.Values.GetEnumerator();

        public void Stop()
        {
            _playing = null;
            foreach (var state in _states.Values)
            {
                state.time = 0;
            }
        }
    }
}
