// Stand-in for UnityEngine's Transform and RectTransform (engine replacement; not Unity's code).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform parentInternal;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 _localPosition, _localScale = Vector3.one, _localEuler;

        public virtual Vector3 localPosition { get => _localPosition; set => _localPosition = value; }
        public Vector3 localScale { get => _localScale; set => _localScale = value; }
        public Vector3 localEulerAngles { get => Wrap(_localEuler); set => _localEuler = value; }

        public Vector3 lossyScale => parentInternal == null ? _localScale : Vector3.Scale(parentInternal.lossyScale, _localScale);

        public Vector3 position
        {
            // Parent rotation is not applied here, unlike Unity, which rotates localPosition by
            // the parent's rotation, so results agree only when no ancestor is rotated.
            get => parentInternal == null ? localPosition : parentInternal.position + Vector3.Scale(parentInternal.lossyScale, localPosition);
            set => localPosition = parentInternal == null ? value : Div(value - parentInternal.position, parentInternal.lossyScale);
        }

        public Vector3 eulerAngles
        {
            // Angles are added to the parent's per axis here, whereas Unity composes rotations as
            // quaternions, so the two agree only when all rotation is about one shared axis.
            get => parentInternal == null ? Wrap(_localEuler) : Wrap(parentInternal.eulerAngles + _localEuler);
            set => _localEuler = parentInternal == null ? value : value - parentInternal.eulerAngles;
        }

        public Vector3 up => Rotate(eulerAngles, Vector3.up);
        public Vector3 right => Rotate(eulerAngles, Vector3.right);
        public Vector3 forward => Rotate(eulerAngles, Vector3.forward);

        public Transform parent { get => parentInternal; set => SetParent(value, true); }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public void SetParent(Transform p) => SetParent(p, true);

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, parentInternal)) return;
            for (Transform t = p; t != null; t = t.parentInternal)
                if (t == this) { Debug.LogError("Cannot parent a transform to itself or its child."); return; }
            bool wasActive = owner != null && owner.activeInHierarchy;
            Vector3 wp = position, ws = lossyScale, we = eulerAngles;
            parentInternal?.children.Remove(this);
            parentInternal = p;
            p?.children.Add(this);
            if (worldPositionStays)
            {
                position = wp;
                _localScale = p == null ? ws : Div(ws, p.lossyScale);
                eulerAngles = we;
            }
            if (owner != null && wasActive != owner.activeInHierarchy) Lifecycle.RefreshHierarchy(owner);
        }

        public void SetAsFirstSibling() => SetSiblingIndex(0);
        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);
        public void SetSiblingIndex(int index)
        {
            // A root transform keeps its order in this stub, whereas Unity also reorders root
            // objects within their scene.
            if (parentInternal == null) return;
            var list = parentInternal.children;
            list.Remove(this);
            list.Insert(Math.Max(0, Math.Min(index, list.Count)), this);
        }

        public bool IsChildOf(Transform p)
        {
            for (Transform t = this; t != null; t = t.parentInternal) if (t == p) return true;
            return false;
        }

        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

        internal virtual void TakeOver(Transform old)
        {
            parentInternal = old.parentInternal;
            if (parentInternal != null) parentInternal.children[parentInternal.children.IndexOf(old)] = this;
            foreach (Transform c in old.children) { children.Add(c); c.parentInternal = this; }
            old.children.Clear();
            localPosition = old.localPosition;
            _localScale = old._localScale;
            _localEuler = old._localEuler;
        }

        internal virtual void CopyLocalFrom(Transform src)
        {
            _localPosition = src._localPosition;
            _localScale = src._localScale;
            _localEuler = src._localEuler;
        }

        static Vector3 Div(Vector3 a, Vector3 b) => new Vector3(b.x != 0 ? a.x / b.x : 0, b.y != 0 ? a.y / b.y : 0, b.z != 0 ? a.z / b.z : 0);
        static float Wrap(float a) { a %= 360f; return a < 0 ? a + 360f : a; }
        static Vector3 Wrap(Vector3 e) => new Vector3(Wrap(e.x), Wrap(e.y), Wrap(e.z));

        // Unity's euler order: Z first, then X, then Y.
        static Vector3 Rotate(Vector3 euler, Vector3 v)
        {
            float z = euler.z * Mathf.Deg2Rad, x = euler.x * Mathf.Deg2Rad, y = euler.y * Mathf.Deg2Rad;
            v = new Vector3(v.x * Mathf.Cos(z) - v.y * Mathf.Sin(z), v.x * Mathf.Sin(z) + v.y * Mathf.Cos(z), v.z);
            v = new Vector3(v.x, v.y * Mathf.Cos(x) - v.z * Mathf.Sin(x), v.y * Mathf.Sin(x) + v.z * Mathf.Cos(x));
            return new Vector3(v.x * Mathf.Cos(y) + v.z * Mathf.Sin(y), v.y, -v.x * Mathf.Sin(y) + v.z * Mathf.Cos(y));
        }
    }

    public sealed class RectTransform : Transform
    {
        Vector2 _anchorMin = new Vector2(0.5f, 0.5f), _anchorMax = new Vector2(0.5f, 0.5f), _pivot = new Vector2(0.5f, 0.5f);
        Vector2 _anchored, _sizeDelta = new Vector2(100, 100);
        float _z;

        Vector2 AnchorReference()
        {
            if (!(parentInternal is RectTransform pr)) return Vector2.zero;
            Rect r = pr.rect;
            float ax = _anchorMin.x + (_anchorMax.x - _anchorMin.x) * _pivot.x, ay = _anchorMin.y + (_anchorMax.y - _anchorMin.y) * _pivot.y;
            return new Vector2(r.x + r.width * ax, r.y + r.height * ay);
        }

        public override Vector3 localPosition
        {
            get { Vector2 p = AnchorReference() + _anchored; return new Vector3(p.x, p.y, _z); }
            set { _anchored = (Vector2)value - AnchorReference(); _z = value.z; }
        }

        public Vector2 anchoredPosition { get => _anchored; set => _anchored = value; }
        public Vector2 sizeDelta { get => _sizeDelta; set => _sizeDelta = value; }
        public Vector2 anchorMin { get => _anchorMin; set => _anchorMin = value; }
        public Vector2 anchorMax { get => _anchorMax; set => _anchorMax = value; }
        public Vector2 pivot { get => _pivot; set => _pivot = value; }

        public Rect rect
        {
            get
            {
                Vector2 size = _sizeDelta;
                if (parentInternal is RectTransform pr)
                {
                    Vector2 ps = pr.rect.size;
                    size += new Vector2((_anchorMax.x - _anchorMin.x) * ps.x, (_anchorMax.y - _anchorMin.y) * ps.y);
                }
                return new Rect(-_pivot.x * size.x, -_pivot.y * size.y, size.x, size.y);
            }
        }

        public Vector2 offsetMin
        {
            get => _anchored - _sizeDelta * _pivot;
            set
            {
                Vector2 d = value - offsetMin;
                _sizeDelta -= d;
                _anchored += d * (Vector2.one - _pivot);
            }
        }

        public Vector2 offsetMax
        {
            get => _anchored + _sizeDelta * (Vector2.one - _pivot);
            set
            {
                Vector2 d = value - offsetMax;
                _sizeDelta += d;
                _anchored += d * _pivot;
            }
        }

        public void GetLocalCorners(Vector3[] corners)
        {
            Rect r = rect;
            corners[0] = new Vector3(r.xMin, r.yMin, 0);
            corners[1] = new Vector3(r.xMin, r.yMax, 0);
            corners[2] = new Vector3(r.xMax, r.yMax, 0);
            corners[3] = new Vector3(r.xMax, r.yMin, 0);
        }

        public void GetWorldCorners(Vector3[] corners)
        {
            GetLocalCorners(corners);
            Vector3 p = position, s = lossyScale;
            // Only position and lossyScale are applied here; Unity also applies the rotation when
            // it computes world corners.
            for (int i = 0; i < 4; i++) corners[i] = p + Vector3.Scale(s, corners[i]);
        }

        internal override void TakeOver(Transform old)
        {
            base.TakeOver(old);
            if (old is RectTransform o) CopyRect(o);
        }

        internal override void CopyLocalFrom(Transform src)
        {
            base.CopyLocalFrom(src);
            if (src is RectTransform o) CopyRect(o);
        }

        void CopyRect(RectTransform o)
        {
            _anchorMin = o._anchorMin; _anchorMax = o._anchorMax; _pivot = o._pivot;
            _anchored = o._anchored; _sizeDelta = o._sizeDelta; _z = o._z;
        }
    }
}
