using System.Linq;
using Assets.Scripts.HeroTower;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// The hero tower of main_optim, the scroll that SpawnController puts in the level, and the
    /// tower's part of the canvas: the upgrade button's click and the spell window's fields.
    /// </summary>
    public static class TowerScene
    {
        // Floors are 2 high and solid (the hero stands on the top one); the peak holds the
        // connection the hero stands at, 1 above the top floor.
        public static void Build(Transform scene, GameController game)
        {
            var towerNode = SceneKit.Node("HeroTower", scene);
            var tower = SceneKit.Add<HeroTower>(towerNode,
                "_foundation", SceneKit.Node("Foundation", towerNode.transform, -1.85f, -4).transform,
                "_floorPrefabs", Enumerable.Range(1, 5).Select(i => Floor("TowerFloor" + i, 2)).ToArray(),
                "_peakPrefab", Floor("TowerPeak", 1));
            SceneKit.Set(game, "HeroTower", tower);

            var scroll = SceneKit.Prefab("Scroll");
            var trigger = scroll.AddComponent<BoxCollider2D>();
            trigger.isTrigger = true;
            trigger.size = new Vector2(1, 2);
            SceneKit.Set(game.LevelController.SpawnController, "Scroll", SceneKit.Add<ScrollScript>(scroll).gameObject);

            var ui = game.UIController;
            SceneKit.OnClick(ui.UpgradeTowerButton, tower.Upgrade);
            SceneKit.Set(ui.TowerSpellInformationWindow,
                "_spellName", UiScene.Localized("SpellName", ui.TowerSpellInformationWindow.transform, string.Empty),
                "_tutorialController", SceneKit.Get(game, "_tutorialController"));
            UiScene.Localized("Text", ui.TowerPowerUpgradeNotification.transform, "Tower Power Up");
        }

        private static TowerFloor Floor(string name, float height)
        {
            var node = SceneKit.Prefab(name);
            if (height > 1)
            {
                GameplayScene.Box("Ground", node.transform, GameplayScene.GroundLayer, -1, 1, 0, height);
            }

            return SceneKit.Add<TowerFloor>(node, "_connection", SceneKit.Node("Connection", node.transform, 0, height));
        }
    }
}
