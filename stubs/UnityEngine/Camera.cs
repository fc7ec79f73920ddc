// Stand-in for Unity's UnityEngine.Camera: orthographic size and the main camera; it renders nothing.
namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public RenderTexture targetTexture;

        public static Camera main
        {
            get
            {
                foreach (var go in PlayerLoop.GameObjects())
                {
                    if (go.CompareTag("MainCamera") && go.activeInHierarchy)
                    {
                        var cam = go.GetComponent<Camera>();
                        if (cam != null && cam.enabled)
                        {
                            return cam;
                        }
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Draws nothing, so a targetTexture keeps whatever it held, unlike Unity.
        /// </summary>
        public void Render()
        {
        }
    }
}
