using UnityEngine;

namespace Host
{
    /// <summary>
    /// The canvas of main_optim: UIController and its windows, buttons and texts.
    /// </summary>
    public static class UiScene
    {
        /// <summary>
        /// Builds the canvas (a GameObject named "Canvas" under the scene root, holding
        /// UIController; each window is a direct child of the canvas) and returns its UIController.
        /// </summary>
        public static UIController Build(Transform scene)
        {
            var canvas = new GameObject("Canvas", typeof(RectTransform));
            canvas.transform.SetParent(scene, false);
            return SceneKit.Add<UIController>(canvas);
        }

        /// <summary>
        /// Sets the canvas's references to the level's objects, once both are built.
        /// </summary>
        public static void Connect(UIController ui, GameController game)
        {
            ui.GameController = game;
        }
    }
}
