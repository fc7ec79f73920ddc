using UnityEngine;
using UnityEngine.SceneManagement;

namespace Host
{
    /// <summary>
    /// The scene main_optim, built from the game's real classes when GameLauncher loads it: the UI
    /// first, so that UIController starts before GameController, then the level.
    /// </summary>
    public static class MainOptim
    {
        public static Transform Canvas { get; private set; }

        public static void Register()
        {
            SceneManager.RegisterScene("main_optim", Build);
        }

        private static void Build()
        {
            var scene = new GameObject("main_optim");
            scene.SetActive(false);
            var ui = UiScene.Build(scene.transform);
            Canvas = ui.transform;
            var game = GameplayScene.Build(scene.transform, ui);
            UiScene.Connect(ui, game);
            scene.SetActive(true);
        }
    }
}
