// Stand-in for Unity's renderers and their assets (Renderer, SpriteRenderer, TrailRenderer, Material, Sprite, Texture, RenderTexture): nothing is drawn; a renderer in the main camera's view is visible and gets OnBecameVisible/OnBecameInvisible.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        private bool _enabled = true;
        [NonSerialized] private bool _wasVisible;
        private Material _sharedMaterial;
        [NonSerialized] private Material _instanceMaterial;

        public bool enabled
        {
            get { return _enabled; }
            set { _enabled = value; }
        }

        /// <summary>
        /// Unity reports a renderer as visible if its bounds are seen by any camera, the scene view
        /// included; here only the main camera counts, treated as orthographic, and the renderer is
        /// reduced to its transform's position.
        /// </summary>
        public bool isVisible
        {
            get { return VisibleTo(Camera.main); }
        }

        private bool VisibleTo(Camera cam)
        {
            if (!_enabled || cam == null || !gameObject.activeInHierarchy)
            {
                return false;
            }
            Vector3 p = transform.position, c = cam.transform.position;
            float h = cam.orthographicSize, w = h * Screen.width / Screen.height;
            return Math.Abs(p.x - c.x) <= w && Math.Abs(p.y - c.y) <= h;
        }

        // Sends OnBecameVisible and OnBecameInvisible to the objects whose renderers entered or
        // left the main camera's view since the last frame.
        internal static void UpdateVisibility()
        {
            var cam = Camera.main;
            foreach (var go in PlayerLoop.GameObjects())
            {
                foreach (var renderer in go.GetComponents<Renderer>())
                {
                    var visible = renderer.VisibleTo(cam);
                    if (visible != renderer._wasVisible)
                    {
                        renderer._wasVisible = visible;
                        go.SendMessage(visible ? "OnBecameVisible" : "OnBecameInvisible", SendMessageOptions.DontRequireReceiver);
                    }
                }
            }
        }

        public Material material
        {
            get
            {
                if (_instanceMaterial == null)
                {
                    _instanceMaterial = _sharedMaterial == null ? new Material() : new Material(_sharedMaterial);
                    _sharedMaterial = _instanceMaterial;
                }
                return _instanceMaterial;
            }
            set
            {
                _sharedMaterial = value;
                _instanceMaterial = value;
            }
        }
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public sealed class TrailRenderer : Renderer
    {
    }

    public class Material : Object
    {
        [NonSerialized] private readonly Dictionary<string, Color> _colors = new Dictionary<string, Color>();
        public Vector2 mainTextureOffset;

        public Material(Material source)
        {
            mainTextureOffset = source.mainTextureOffset;
            foreach (var pair in source._colors)
            {
                _colors[pair.Key] = pair.Value;
            }
        }

        public Material()
        {
        }

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public void SetColor(string name, Color value)
        {
            _colors[name] = value;
        }

        public Color GetColor(string name)
        {
            Color c;
            return _colors.TryGetValue(name, out c) ? c : Color.white;
        }
    }

    public class Sprite : Object
    {
        /// <summary>
        /// Every sprite reports a fixed 100 by 100 rect, while Unity gives the sprite's area on its
        /// texture.
        /// </summary>
        public Rect rect = new Rect(0f, 0f, 100f, 100f);
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>
        /// This does nothing, and depth is ignored, while Unity's Release frees the texture's
        /// hardware resources.
        /// </summary>
        public void Release()
        {
        }
    }
}
