using UnityEngine;

namespace Host
{
    /// <summary>
    /// The level of main_optim: GameController, LevelController with its blocks, the camera, the
    /// heroes and the other scene objects, and the ScriptableObject assets.
    /// </summary>
    public static class GameplayScene
    {
        public static GameController Build(Transform scene, UIController ui)
        {
            var game = SceneKit.Add<GameController>("GameController", scene, "UIController", ui);
            return game;
        }
    }
}
