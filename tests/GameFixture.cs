using System;
using System.IO;
using Assets.Scripts.UI.Windows;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The game booted once in this process, as the host starts it, on the data of a player who
    /// has played two rounds before: the start menu shows and a tap starts a round. The game keeps
    /// its state in statics, so every test in the collection shares this one game.
    /// </summary>
    public class GameFixture
    {
        public GameFixture()
        {
            DataFolder = BootTests.EarlierPlayer(2);
            Program.Boot(DataFolder);
            Commands = new Commands(TextWriter.Null);
        }

        public string DataFolder { get; }

        public Commands Commands { get; }

        /// <summary>
        /// The game's controller, reached by the tests with <c>using static GameFixture</c> inside
        /// their namespace block (at file level <c>Game</c> is the namespace).
        /// </summary>
        public static GameController Game
        {
            get { return GameController.Instance; }
        }

        public static UIController Ui
        {
            get { return GameController.Instance.UIController; }
        }

        /// <summary>
        /// Back to the start menu of a new round, with the fixture's saved data, no tower chest, no
        /// monster and no coin in flight.
        /// </summary>
        public void ToStartMenu()
        {
            PlayerPrefs.FilePath = Path.Combine(DataFolder, "PlayerPrefs.txt");
            DailyQuestsWindow.WasDisplayed = true;
            GameController.isGameStarted = false;
            GameController.Instance.GameReset();
            GameController.Instance.UIController.GameReset();
            // Without the tower's chest the round's first dash gives no weapon and no coins, and no
            // monster or flying coin a test left behind stands in the way.
            UnityEngine.Object.Destroy(GameController.Instance.TowerChest.gameObject);
            foreach (var monster in UnityEngine.Object.FindObjectsOfType<Monster>())
            {
                UnityEngine.Object.Destroy(monster.gameObject);
            }
            foreach (var coin in UnityEngine.Object.FindObjectsOfType<CoinScript>())
            {
                coin.gameObject.SetActive(false);
            }
            // A completed daily quest shows its window in place of the menu; closing it goes on.
            Run("wait 0.5", "click DailyQuestsWindowCloseButton", "wait 0.5");
        }

        /// <summary>
        /// Puts a monster standing ahead of the hero and dashes into it until it dies, at most 20
        /// dashes; returns what killed it, null while it lives.
        /// </summary>
        public GameObject DashIntoAMonsterAhead()
        {
            var monster = StandingMonster(GameController.PlayerCharacter.transform.position + new Vector3(3, -0.25f, 0));
            return KillerOf(monster, () =>
            {
                for (var dash = 0; dash < 20 && !monster.IsDead; dash++)
                {
                    Run("tap", "wait 0.3");
                }
            });
        }

        /// <summary>
        /// A monster of the level's first kind, standing at that spot.
        /// </summary>
        public static Monster StandingMonster(Vector3 at)
        {
            var monster = UnityEngine.Object.Instantiate(GameController.Instance.LevelController.SpawnController.Monsters[0], at, Quaternion.identity).GetComponent<Monster>();
            monster.IsJumping = false;
            return monster;
        }

        /// <summary>
        /// What kills the monster while play runs; null while it lives.
        /// </summary>
        public static GameObject KillerOf(Monster monster, Action play)
        {
            GameObject killer = null;
            Action<Monster, GameObject, DeathType> died = (m, k, d) => killer = m == monster ? k : killer;
            Monster.Died += died;
            play();
            Monster.Died -= died;
            return killer;
        }

        /// <summary>
        /// Puts the hero into the trigger under the level, as a fall down a gap does.
        /// </summary>
        public void DropTheHero()
        {
            var hero = GameController.PlayerCharacter;
            hero.transform.position = new Vector3(hero.transform.position.x, -13, 0);
        }

        public void Run(params string[] commands)
        {
            foreach (var command in commands)
            {
                Commands.Execute(command);
            }
        }
    }

    [CollectionDefinition("Game")]
    public class GameCollection : ICollectionFixture<GameFixture>
    {
    }
}
