using UnityEngine;

namespace Host
{
    /// <summary>
    /// The first launch's part of main_optim: the tutorial block's monsters, and the start trigger
    /// between the tutorial block and the start block, which ends the tutorial when the hero runs
    /// into it.
    /// </summary>
    public static class TutorialScene
    {
        public static void Build(Transform scene, GameController game)
        {
            var orc = game.LevelController.SpawnController.Monsters[0];
            foreach (var point in game.LevelBlock_Tutorial_Pref.SpawnPointList)
            {
                Object.Instantiate(orc, point.transform.position, Quaternion.identity, point.transform);
            }

            var trigger = GameplayScene.Box("StartTrigger", scene, 0, -8, -6, -4, 4);
            trigger.isTrigger = true;
            SceneKit.Add<StartTrigger>(trigger.gameObject, "GameController", game);
        }
    }
}
