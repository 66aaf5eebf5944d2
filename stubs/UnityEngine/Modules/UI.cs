// Stand-in for UnityEngine.UI's graphics, ScrollRect, layout and mask components, plus Canvas, CanvasGroup and RectTransformUtility (engine replacement; not Unity's code).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        Color _color = Color.white;
        Material _material;

        public virtual Color color { get => _color; set => _color = value; }
        public RectTransform rectTransform => transform as RectTransform ?? gameObject.AddComponent<RectTransform>();
        public virtual Material material { get => _material ?? (_material = new Material("Default UI Material")); set => _material = value; }
        public virtual Material materialForRendering => material;
    }

    public abstract class MaskableGraphic : Graphic
    {
        public bool maskable { get; set; } = true;
    }

    public class Image : MaskableGraphic
    {
        float _fillAmount = 1f;

        public Sprite sprite { get; set; }
        public float fillAmount { get => _fillAmount; set => _fillAmount = Mathf.Clamp01(value); }
    }

    public class RawImage : MaskableGraphic { }

    public class Text : MaskableGraphic
    {
        string _text = "";
        public virtual string text { get => _text; set => _text = value ?? ""; }
    }

    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        Vector2 _stored = new Vector2(0f, 1f);

        public RectTransform content { get; set; }
        public RectTransform viewport { get; set; }
        public bool horizontal { get; set; } = true;
        public bool vertical { get; set; } = true;

        RectTransform View => viewport != null ? viewport : transform as RectTransform;

        public Vector2 normalizedPosition
        {
            get => new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition);
            set { SetAxis(0, value.x); SetAxis(1, value.y); }
        }
        public float horizontalNormalizedPosition { get => GetAxis(0); set => SetAxis(0, value); }
        public float verticalNormalizedPosition { get => GetAxis(1); set => SetAxis(1, value); }

        // Content and view extents along an axis, in world units: (contentMin, contentSize, viewMin, viewSize).
        bool Extents(int axis, out float cMin, out float cSize, out float vMin, out float vSize)
        {
            cMin = cSize = vMin = vSize = 0f;
            if (content == null || View == null) return false;
            var c = new Vector3[4];
            var v = new Vector3[4];
            content.GetWorldCorners(c);
            View.GetWorldCorners(v);
            cMin = axis == 0 ? c[0].x : c[0].y;
            cSize = axis == 0 ? c[2].x - c[0].x : c[2].y - c[0].y;
            vMin = axis == 0 ? v[0].x : v[0].y;
            vSize = axis == 0 ? v[2].x - v[0].x : v[2].y - v[0].y;
            return true;
        }

        float GetAxis(int axis)
        {
            if (!Extents(axis, out float cMin, out float cSize, out float vMin, out float vSize))
                return axis == 0 ? _stored.x : _stored.y;
            float hidden = cSize - vSize;
            if (Mathf.Abs(hidden) < 1e-4f) return vMin > cMin ? 1f : 0f;
            return (vMin - cMin) / hidden;
        }

        void SetAxis(int axis, float value)
        {
            value = Mathf.Clamp01(value);
            if (axis == 0) _stored.x = value; else _stored.y = value;
            if (!Extents(axis, out float cMin, out float cSize, out float vMin, out float vSize)) return;
            float delta = vMin - value * (cSize - vSize) - cMin;
            Vector3 scale = content.parent != null ? content.parent.lossyScale : Vector3.one;
            Vector2 p = content.anchoredPosition;
            if (axis == 0 && scale.x != 0) p.x += delta / scale.x;
            if (axis == 1 && scale.y != 0) p.y += delta / scale.y;
            content.anchoredPosition = p;
        }

        public virtual void OnBeginDrag(PointerEventData eventData) { }
        /// <summary>
        /// Unlike Unity's ScrollRect, content moves by the raw pointer delta with no clamping,
        /// elasticity, inertia or canvas scaling, and begin and end drag do nothing.
        /// </summary>
        public virtual void OnDrag(PointerEventData eventData)
        {
            if (content == null || eventData == null) return;
            Vector2 d = eventData.delta;
            content.anchoredPosition += new Vector2(horizontal ? d.x : 0f, vertical ? d.y : 0f);
        }
        public virtual void OnEndDrag(PointerEventData eventData) { }
    }

    public class LayoutElement : UIBehaviour
    {
        public float preferredWidth { get; set; } = -1f;
    }

    /// <summary>
    /// This Mask does no clipping, whereas Unity's Mask clips its children to its graphic.
    /// </summary>
    public class Mask : UIBehaviour { }

    public class Scrollbar : UIBehaviour { }
}

namespace UnityEngine
{
    public class Canvas : Behaviour
    {
        public int sortingOrder { get; set; }
        // Layout is computed when read (RectTransform.rect, TMP layout), so there is nothing left to flush.
        public static void ForceUpdateCanvases() { }
    }

    public class CanvasGroup : Behaviour
    {
        float _alpha = 1f;
        public float alpha { get => _alpha; set => _alpha = Mathf.Clamp01(value); }
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
    }

    public static class RectTransformUtility
    {
        // UI world coordinates are taken as screen pixels (an overlay canvas).
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint)
        {
            if (rect == null) return false;
            var c = new Vector3[4];
            rect.GetWorldCorners(c);
            return screenPoint.x >= c[0].x && screenPoint.x <= c[2].x && screenPoint.y >= c[0].y && screenPoint.y <= c[2].y;
        }
    }
}
