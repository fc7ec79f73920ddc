/*
 * Moves a configured set of RectTransforms sideways for portrait or landscape. Each entry pairs an
 * element with two x values, and each public method writes one of those values into every
 * element's anchored x. Awake stores the component in the static Instance, so callers reach
 * whichever controller woke last; nothing here detects orientation, so the caller must pick the
 * matching method.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.UI.Panels
{
    /// <summary>
    /// Moves the UI elements that sit differently in portrait and landscape to their x for the
    /// current orientation.
    /// </summary>
    public class ScreenController : MonoBehaviour
    {
        public static ScreenController Instance;

        [SerializeField]
        private ElementOffset[] _elements;

        private void Awake()
        {
            Instance = this;
        }

        public void SetPortraitOffsetsX()
        {
            foreach (var element in _elements)
            {
                // Only x changes; y is read back from the element, so vertical placement set
                // elsewhere is kept.
                element.Element.anchoredPosition = new Vector2(element.PortraitX, element.Element.anchoredPosition.y);
            }
        }

        public void SetLandscapeOfssetsX()
        {
            foreach (var element in _elements)
            {
                element.Element.anchoredPosition = new Vector2(element.LandscapeX, element.Element.anchoredPosition.y);
            }
        }

        [Serializable]
        private sealed class ElementOffset
        {
            [SerializeField]
            private RectTransform _element;
            [SerializeField]
            private float _portraitX;
            [SerializeField]
            private float _landscapeX;

            public RectTransform Element
            {
                get { return _element; }
            }

            public float PortraitX
            {
                get { return _portraitX; }
            }

            public float LandscapeX
            {
                get { return _landscapeX; }
            }
        }
    }
}
