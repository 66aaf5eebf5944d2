// Stand-in for the EventSystem's pointer enter/exit delivery: host calls on the engine (engine replacement; not Unity's code).
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public static partial class Engine
    {
        public static void PointerEnter(GameObject target)
        {
            foreach (IPointerEnterHandler h in PointerTargets<IPointerEnterHandler>(target))
                h.OnPointerEnter(new PointerEventData { pointerEnter = target });
        }

        public static void PointerExit(GameObject target)
        {
            foreach (IPointerExitHandler h in PointerTargets<IPointerExitHandler>(target))
                h.OnPointerExit(new PointerEventData());
        }

        static T[] PointerTargets<T>(GameObject target)
        {
            if (target == null || !target.activeInHierarchy) return new T[0];
            return System.Array.FindAll(target.GetComponents<T>(), h => !(h is Behaviour b) || b.enabled);
        }
    }
}
