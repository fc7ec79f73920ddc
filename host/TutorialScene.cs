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

            var trigger = SceneKit.Node("StartTrigger", scene, -7, 0);
            var box = trigger.AddComponent<BoxCollider2D>();
            box.size = new Vector2(2, 8);
            box.isTrigger = true;
            SceneKit.Add<StartTrigger>(trigger, "GameController", game);
        }
    }
}
