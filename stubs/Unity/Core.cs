// Stand-in for Unity's object model: Object, GameObject, Component, Behaviour, MonoBehaviour,
// Transform and RectTransform, with messages, coroutines and Invoke driven by EngineHost.
// Only what the game's scripts call, with Unity's documented behaviour where they rely on it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private string _name = string.Empty;
        [NonSerialized]
        internal bool IsDestroyed;

        public virtual string name
        {
            // A destroyed object still returns its name here; Unity throws a
            // MissingReferenceException when a script reads the name of a destroyed object.
            get { return _name; }
            set { _name = value; }
        }

        internal Object ShallowCopy()
        {
            return (Object)MemberwiseClone();
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = IsNull(a);
            bool bNull = IsNull(b);
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object obj)
        {
            return !IsNull(obj);
        }

        public override bool Equals(object other)
        {
            return ReferenceEquals(this, other) || (other == null && IsDestroyed);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            // Uses the short type name, giving for example "Player (GameObject)", whereas Unity
            // prints the namespace-qualified name, "Player (UnityEngine.GameObject)".
            return name + " (" + GetType().Name + ")";
        }

        private static bool IsNull(Object obj)
        {
            return ReferenceEquals(obj, null) || obj.IsDestroyed;
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Cloner.Clone(original);
        }

        /// <summary>
        /// Destruction happens at once, so the object already reads as null on the caller's next
        /// line; Unity delays the actual destruction until after the current Update loop, though
        /// still within the frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (IsNull(obj))
            {
                return;
            }
            var go = obj as GameObject;
            if (go != null)
            {
                go.DestroyTree();
                return;
            }
            var component = obj as Component;
            if (component != null)
            {
                component.gameObject.RemoveComponent(component);
                return;
            }
            obj.IsDestroyed = true;
        }

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? ((Component)target).gameObject;
            // A child object here marks its root to survive scene loads; Unity only keeps root
            // objects and, for a child, logs a warning that DontDestroyOnLoad works only for root
            // objects.
            go.transform.root.gameObject.KeepOnLoad = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            var found = EngineHost.ActiveComponents<T>();
            return found.Count > 0 ? found[0] : null;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> Components = new List<Component>();
        internal bool IsAsset;
        internal bool KeepOnLoad;
        private bool _activeSelf = true;
        private string _tag = "Untagged";
        private int _layer;
        internal bool WasActive;

        public GameObject(string name)
        {
            this.name = name;
            EngineHost.Register(this);
            Components.Add(new Transform { Owner = this });
            WasActive = Live;
        }

        public Transform transform
        {
            get { return (Transform)Components[0]; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public string tag
        {
            get { return _tag; }
            // Any string is stored as the tag; Unity throws a UnityException when the tag is not
            // defined in the project's tags.
            set { _tag = value; }
        }

        public int layer
        {
            get { return _layer; }
            // Any number is stored; Unity accepts only layers 0 to 31 and logs an error for any
            // other value.
            set { _layer = value; }
        }

        public bool activeSelf
        {
            get { return _activeSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (!_activeSelf || IsDestroyed)
                {
                    return false;
                }
                var parent = transform.parent;
                return parent == null || parent.gameObject.activeInHierarchy;
            }
        }

        internal bool InScene
        {
            get { return !transform.root.gameObject.IsAsset; }
        }

        internal bool Live
        {
            get { return InScene && activeInHierarchy && !EngineHost.Loading; }
        }

        public void SetActive(bool value)
        {
            if (_activeSelf == value)
            {
                return;
            }
            _activeSelf = value;
            transform.root.gameObject.RefreshActivation();
        }

        /// <summary>
        /// Sends Awake/OnEnable to what became live and OnDisable to what stopped, parents first.
        /// </summary>
        internal void RefreshActivation()
        {
            bool live = Live;
            if (live != WasActive)
            {
                WasActive = live;
                foreach (var component in Components.ToArray())
                {
                    if (WasActive != live)
                    {
                        // A message above changed this object's state, which sent its own messages.
                        return;
                    }
                    if (live)
                    {
                        component.Activate();
                    }
                    else
                    {
                        component.Deactivate();
                    }
                }
            }
            var children = transform.Children.ToArray();
            foreach (var child in children)
            {
                child.gameObject.RefreshActivation();
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type, true);
            component.Owner = this;
            var newTransform = component as Transform;
            if (newTransform != null)
            {
                // A RectTransform replaces the plain Transform and takes over its place.
                newTransform.TakeOver(transform);
                Components[0] = newTransform;
                return newTransform;
            }
            Components.Add(component);
            if (WasActive)
            {
                component.Activate();
            }
            return component;
        }

        internal void RemoveComponent(Component component)
        {
            if (WasActive)
            {
                component.Deactivate();
            }
            Components.Remove(component);
            component.IsDestroyed = true;
        }

        internal void DestroyTree()
        {
            _activeSelf = false;
            RefreshActivation();
            transform.Detach();
            MarkDestroyed();
        }

        private void MarkDestroyed()
        {
            IsDestroyed = true;
            foreach (var component in Components)
            {
                component.IsDestroyed = true;
                var behaviour = component as MonoBehaviour;
                if (behaviour != null)
                {
                    behaviour.StopAllCoroutines();
                    behaviour.CancelInvoke();
                }
            }
            foreach (var child in transform.Children)
            {
                child.gameObject.MarkDestroyed();
            }
            EngineHost.Unregister(this);
        }

        public T GetComponent<T>()
        {
            foreach (var component in Components)
            {
                if (component is T)
                {
                    return (T)(object)component;
                }
            }
            return default(T);
        }

        public T[] GetComponents<T>()
        {
            var found = new List<T>();
            foreach (var component in Components)
            {
                if (component is T)
                {
                    found.Add((T)(object)component);
                }
            }
            return found.ToArray();
        }

        public Component GetComponent(Type type)
        {
            foreach (var component in Components)
            {
                if (type.IsInstanceOfType(component))
                {
                    return component;
                }
            }
            return null;
        }

        public T GetComponentInChildren<T>()
        {
            var all = GetComponentsInChildren<T>();
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            var found = new List<T>();
            if (IsActiveForSearch)
            {
                CollectInChildren(found);
            }
            return found.ToArray();
        }

        /// <summary>
        /// The *InChildren and *InParent searches skip inactive objects; a prefab asset counts its
        /// own active flags only.
        /// </summary>
        private bool IsActiveForSearch
        {
            get { return InScene ? activeInHierarchy : _activeSelf; }
        }

        private void CollectInChildren<T>(List<T> found)
        {
            if (!_activeSelf)
            {
                return;
            }
            foreach (var component in Components)
            {
                if (component is T)
                {
                    found.Add((T)(object)component);
                }
            }
            foreach (var child in transform.Children)
            {
                child.gameObject.CollectInChildren(found);
            }
        }

        public T GetComponentInParent<T>()
        {
            for (var current = transform; current != null; current = current.parent)
            {
                if (!current.gameObject.IsActiveForSearch)
                {
                    continue;
                }
                var component = current.gameObject.GetComponent<T>();
                if (component != null)
                {
                    return component;
                }
            }
            return default(T);
        }
    }

    public class Component : Object
    {
        [NonSerialized]
        internal GameObject Owner;
        [NonSerialized]
        internal bool Awoken;

        public GameObject gameObject
        {
            get { return Owner; }
        }

        public Transform transform
        {
            get { return Owner.transform; }
        }

        public override string name
        {
            get { return Owner.name; }
            set { Owner.name = value; }
        }

        public string tag
        {
            get { return Owner.tag; }
            set { Owner.tag = value; }
        }

        public T GetComponent<T>()
        {
            return Owner.GetComponent<T>();
        }


        public T GetComponentInChildren<T>()
        {
            return Owner.GetComponentInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return Owner.GetComponentsInChildren<T>();
        }

        public T GetComponentInParent<T>()
        {
            return Owner.GetComponentInParent<T>();
        }

        internal virtual void OnEngineAwake()
        {
        }

        internal virtual void OnEngineEnable()
        {
        }

        internal virtual void OnEngineDisable()
        {
        }

        internal virtual void Activate()
        {
            if (!Awoken)
            {
                Awoken = true;
                OnEngineAwake();
            }
            OnEngineEnable();
        }

        internal virtual void Deactivate()
        {
            OnEngineDisable();
        }
    }

    public class Behaviour : Component
    {
        private bool _enabled = true;
        [NonSerialized]
        private bool _enableSent;

        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value)
                {
                    return;
                }
                _enabled = value;
                if (Owner == null || !Awoken || !Owner.Live)
                {
                    return;
                }
                if (value)
                {
                    OnBecameEnabled();
                }
                else
                {
                    OnBecameDisabled();
                }
            }
        }

        internal override void Activate()
        {
            if (!Awoken)
            {
                Awoken = true;
                OnEngineAwake();
                EngineHost.Call(this, "Awake");
                if (!Owner.Live)
                {
                    return;
                }
            }
            if (_enabled)
            {
                OnBecameEnabled();
            }
        }

        internal override void Deactivate()
        {
            OnBecameDisabled();
        }

        private void OnBecameEnabled()
        {
            _enableSent = true;
            OnEngineEnable();
            EngineHost.Call(this, "OnEnable");
        }

        private void OnBecameDisabled()
        {
            if (!_enableSent)
            {
                return;
            }
            _enableSent = false;
            OnEngineDisable();
            EngineHost.Call(this, "OnDisable");
        }
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized]
        internal bool Started;
        [NonSerialized]
        internal readonly List<Coroutine> Coroutines = new List<Coroutine>();
        [NonSerialized]
        internal readonly List<KeyValuePair<float, string>> Invokes = new List<KeyValuePair<float, string>>();

        internal override void Deactivate()
        {
            base.Deactivate();
            // Deactivating the object stops its coroutines; disabling the script does not.
            StopAllCoroutines();
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!Owner.Live)
            {
                Debug.LogError("A coroutine can't start on '" + name + "': the game object is inactive.");
                return null;
            }
            var coroutine = new Coroutine(this, routine);
            Coroutines.Add(coroutine);
            coroutine.Resume();
            return coroutine;
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (var coroutine in Coroutines.ToArray())
            {
                if (coroutine.Routine == routine)
                {
                    coroutine.Stop();
                }
            }
        }

        public void StopCoroutine(Coroutine coroutine)
        {
            if (coroutine != null)
            {
                coroutine.Stop();
            }
        }

        public void StopAllCoroutines()
        {
            foreach (var coroutine in Coroutines.ToArray())
            {
                coroutine.Stop();
            }
        }

        public void Invoke(string methodName, float time)
        {
            Invokes.Add(new KeyValuePair<float, string>(Time.time + time, methodName));
        }

        public void CancelInvoke()
        {
            Invokes.Clear();
        }

        internal void RunInvokes()
        {
            foreach (var invoke in Invokes.ToArray())
            {
                if (invoke.Key <= Time.time && Invokes.Remove(invoke))
                {
                    EngineHost.Call(this, invoke.Value);
                }
            }
        }

        internal void RunCoroutines(bool endOfFrame)
        {
            foreach (var coroutine in Coroutines.ToArray())
            {
                if (!coroutine.Done && coroutine.IsReady(endOfFrame))
                {
                    coroutine.Resume();
                }
            }
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float Seconds;

        public WaitForSeconds(float seconds)
        {
            Seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly IEnumerator Routine;
        internal bool Done;
        private readonly MonoBehaviour _owner;
        private object _waitFor;
        private float _resumeAt;
        private int _resumeFrame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            _owner = owner;
            Routine = routine;
        }

        internal bool IsReady(bool endOfFrame)
        {
            if (_waitFor is WaitForEndOfFrame)
            {
                return endOfFrame;
            }
            if (endOfFrame || Time.frameCount < _resumeFrame)
            {
                return false;
            }
            var inner = _waitFor as Coroutine;
            if (inner != null)
            {
                return inner.Done;
            }
            return Time.time >= _resumeAt;
        }

        internal void Resume()
        {
            bool more;
            try
            {
                more = Routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogError(e.ToString());
                more = false;
            }
            if (!more)
            {
                Stop();
                return;
            }
            _waitFor = Routine.Current;
            _resumeFrame = Time.frameCount + 1;
            _resumeAt = 0f;
            var wait = _waitFor as WaitForSeconds;
            if (wait != null)
            {
                _resumeAt = Time.time + wait.Seconds;
            }
            var nested = _waitFor as IEnumerator;
            if (nested != null)
            {
                _waitFor = _owner.StartCoroutine(nested);
            }
        }

        internal void Stop()
        {
            Done = true;
            _owner.Coroutines.Remove(this);
        }
    }

    public class Transform : Component
    {
        [NonSerialized]
        internal List<Transform> Children = new List<Transform>();
        [NonSerialized]
        private Transform _parent;
        private Vector3 _localPosition;
        private Quaternion _localRotation = Quaternion.identity;
        private Vector3 _localScale = Vector3.one;

        internal void TakeOver(Transform old)
        {
            _localPosition = old._localPosition;
            _localRotation = old._localRotation;
            _localScale = old._localScale;
            _parent = old._parent;
            Children = old.Children;
            foreach (var child in Children)
            {
                child._parent = this;
            }
            if (_parent != null)
            {
                _parent.Children[_parent.Children.IndexOf(old)] = this;
            }
            old.IsDestroyed = true;
        }

        public Transform parent
        {
            get { return _parent; }
            set { SetParent(value); }
        }

        public Transform root
        {
            get { return _parent == null ? this : _parent.root; }
        }

        public int childCount
        {
            get { return Children.Count; }
        }

        public Transform GetChild(int index)
        {
            // An index out of range throws the list's ArgumentOutOfRangeException here, where
            // Unity throws a UnityException saying the transform child is out of bounds.
            return Children[index];
        }

        public Transform Find(string childName)
        {
            // Only direct children are matched, by exact name; Unity's Find also takes a
            // slash-separated path such as "Panel/Button" that reaches deeper children.
            foreach (var child in Children)
            {
                if (child.name == childName)
                {
                    return child;
                }
            }
            return null;
        }

        public Transform FindChild(string childName)
        {
            return Find(childName);
        }

        public void SetParent(Transform newParent)
        {
            SetParent(newParent, true);
        }

        internal void Detach()
        {
            if (_parent != null)
            {
                _parent.Children.Remove(this);
            }
            _parent = null;
        }

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            var worldPosition = position;
            var worldRotation = rotation;
            Detach();
            _parent = newParent;
            if (newParent != null)
            {
                newParent.Children.Add(this);
            }
            // World position and rotation are kept but world scale is not; Unity's SetParent with
            // worldPositionStays also rewrites localScale so that the world scale stays the same
            // under the new parent.
            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
            }
            gameObject.RefreshActivation();
        }

        public Vector3 localPosition
        {
            get { return _localPosition; }
            set { _localPosition = value; }
        }

        public Vector3 localScale
        {
            get { return _localScale; }
            set { _localScale = value; }
        }

        public Vector3 lossyScale
        {
            get { return _parent == null ? _localScale : Vector3.Scale(_parent.lossyScale, _localScale); }
        }

        public Vector3 position
        {
            get { return _parent == null ? _localPosition : _parent.TransformPoint(_localPosition); }
            set { _localPosition = _parent == null ? value : _parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return _parent == null ? _localRotation : _parent.rotation * _localRotation; }
            set { _localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
        }

        public Vector3 localEulerAngles
        {
            get { return _localRotation.eulerAngles; }
            set { _localRotation = Quaternion.Euler(value); }
        }

        public Vector3 TransformPoint(Vector3 point)
        {
            return position + rotation * Vector3.Scale(lossyScale, point);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            var local = Quaternion.Inverse(rotation) * (point - position);
            var scale = lossyScale;
            return new Vector3(local.x / scale.x, local.y / scale.y, local.z / scale.z);
        }

        public void Rotate(Vector3 eulers)
        {
            _localRotation = _localRotation * Quaternion.Euler(eulers);
        }
    }

    public sealed class RectTransform : Transform
    {
        private Vector2 _sizeDelta = new Vector2(100f, 100f);
        private Vector2 _pivot = new Vector2(0.5f, 0.5f);
        private Vector2 _anchorMin = new Vector2(0.5f, 0.5f);
        private Vector2 _anchorMax = new Vector2(0.5f, 0.5f);

        public Rect rect
        {
            get { return new Rect(-_pivot.x * _sizeDelta.x, -_pivot.y * _sizeDelta.y, _sizeDelta.x, _sizeDelta.y); }
        }

        public Vector2 sizeDelta
        {
            get { return _sizeDelta; }
            set { _sizeDelta = value; }
        }

        public Vector2 pivot
        {
            get { return _pivot; }
            set { _pivot = value; }
        }

        public Vector2 anchorMin
        {
            get { return _anchorMin; }
            set { _anchorMin = value; }
        }

        public Vector2 anchorMax
        {
            get { return _anchorMax; }
            set { _anchorMax = value; }
        }

        /// <summary>
        /// The pivot's offset from the anchor point; kept in localPosition (the anchors' spread is
        /// not laid out here).
        /// </summary>
        public Vector2 anchoredPosition
        {
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        public Vector2 offsetMin
        {
            get { return anchoredPosition - Vector2.Scale(_sizeDelta, _pivot); }
            set
            {
                var max = offsetMax;
                _sizeDelta = max - value;
                anchoredPosition = value + Vector2.Scale(_sizeDelta, _pivot);
            }
        }

        public Vector2 offsetMax
        {
            get { return anchoredPosition + Vector2.Scale(_sizeDelta, Vector2.one - _pivot); }
            set
            {
                var min = offsetMin;
                _sizeDelta = value - min;
                anchoredPosition = min + Vector2.Scale(_sizeDelta, _pivot);
            }
        }
    }
}
