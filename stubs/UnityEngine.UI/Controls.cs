// Stand-in for Unity's UnityEngine.UI controls and layout (Selectable, Button, Toggle, GridLayoutGroup, Canvas, GraphicRaycaster).
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        public bool interactable = true;

        public virtual bool IsInteractable()
        {
            // Only the field is consulted; Unity also turns interactability off when an enclosing
            // CanvasGroup forbids interaction.
            return interactable;
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        private ButtonClickedEvent _onClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return _onClick; }
            set { _onClick = value; }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            // Any pointer button triggers the click here, whereas Unity's Button ignores clicks
            // that are not from the left button.
            if (IsActive() && IsInteractable())
            {
                _onClick.Invoke();
            }
        }
    }

    public abstract class LayoutGroup : UIBehaviour
    {
    }

    public class GridLayoutGroup : LayoutGroup
    {
        /// <summary>
        /// Cell size and spacing are only stored; no children are positioned, unlike Unity's grid
        /// layout.
        /// </summary>
        public Vector2 cellSize = new Vector2(100f, 100f);
        public Vector2 spacing;
    }

    public class GraphicRaycaster : BaseRaycaster
    {
        public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            var hits = new List<GameObject>();
            Collect(gameObject, eventData.position, hits);
            for (int i = hits.Count - 1; i >= 0; i--)
            {
                resultAppendList.Add(new RaycastResult { gameObject = hits[i], module = this });
            }
        }

        private static void Collect(GameObject go, Vector2 position, List<GameObject> hits)
        {
            if (!go.activeInHierarchy)
            {
                return;
            }
            var rt = go.transform as RectTransform;
            if (rt != null && Hittable(go) && Contains(rt, position))
            {
                hits.Add(go);
            }
            foreach (Transform child in go.transform)
            {
                Collect(child.gameObject, position, hits);
            }
        }

        private static bool Hittable(GameObject go)
        {
            foreach (var g in go.GetComponents<Graphic>())
            {
                if (g.enabled && g.raycastTarget)
                {
                    return true;
                }
            }
            // An enabled Selectable counts as a hit even with no raycast-target Graphic, which
            // Unity's GraphicRaycaster would not report.
            foreach (var s in go.GetComponents<Selectable>())
            {
                if (s.enabled)
                {
                    return true;
                }
            }
            return false;
        }

        private static bool Contains(RectTransform rt, Vector2 position)
        {
            var r = rt.rect;
            var scale = rt.lossyScale;
            var p = rt.position;
            // An axis-aligned box from position, rect and lossy scale, ignoring rotation and
            // cameras.
            float x0 = p.x + r.xMin * scale.x, x1 = p.x + r.xMax * scale.x;
            float y0 = p.y + r.yMin * scale.y, y1 = p.y + r.yMax * scale.y;
            return position.x >= Math.Min(x0, x1) && position.x <= Math.Max(x0, x1) && position.y >= Math.Min(y0, y1) && position.y <= Math.Max(y0, y1);
        }
    }
}
