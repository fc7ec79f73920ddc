/*
 * Checks the chest features by driving the running game through GameFixture's scripted steps
 * ("tap", "wait", "click") and then reading game state. It covers the king's gift chest, locked
 * chests won in a round, the king's-chest interval and reminders, and the free tutorial chest.
 * Both classes join the "Game" xUnit collection, so their tests run one at a time against the same
 * shared game. Each constructor first returns that game to the start menu. Because the game
 * persists between tests, each test saves the settings and saved data it changes and writes them
 * back at its end.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Assets.Scripts.Game;
using Assets.Scripts.PushNotificationsSystem;
using Assets.Scripts.UI.LockedChests;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    [Collection("Game")]
    public class ChestsTests
    {
        private readonly GameFixture _game;

        public ChestsTests(GameFixture game)
        {
            _game = game;
            // xUnit builds a new instance for every test, so this return to the start menu happens
            // before each one.
            _game.ToStartMenu();
        }

        [Fact]
        public void AReadyKingsGiftSpawnsAHoppingChestWhoseCoinsReachTheCounterAndSetsTheNextTime()
        {
            var amount = GameSettings.KingChestsAmount.Value;
            var nextGiftTime = GameData.NextGiftTime.Value;
            // DateTime.MinValue puts the next gift time in the past, so the window's gift is
            // ready; the saved value is put back at the end.
            GameData.NextGiftTime.Value = DateTime.MinValue;
            // As after a game over, the gift comes while the start block and the hero are away.
            var startBlock = GameController.Instance.LevelController.LevelBlocksList[0].gameObject;
            startBlock.SetActive(false);
            GameController.PlayerCharacter.gameObject.SetActive(false);
            GameController.Instance.UIController.KingsChestWindow.Show();
            _game.Run("click KingsChestOpenButton");
            // Opening the gift must raise the king's chest count by exactly one.
            Assert.Equal(amount + 1, GameSettings.KingChestsAmount);
            var interval = PushNotifications.Instance.GetKingsChestSpawnInterval(amount + 1);
            // The new gift time must lie between interval − 5 and interval seconds from now, with
            // the interval taken for the new count. For example, 3600 allows 3595 to 3600 s; the 5
            // s covers time spent since it was set.
            Assert.InRange((GameData.NextGiftTime.Value - DateTime.Now).TotalSeconds, interval - 5, interval);

            var chest = Object.FindObjectOfType<GiftChest>();
            // The hover of each hop starts at its top, where the tracked speed turns: after
            // VertSpeed / G = 0.5 s. The first hover is the drop from the spawn point.
            chest.VertSpeed = 15;
            var hovers = new List<float>();
            // 150 steps of 0.02 s sample 3 s of flight. Each step keeps the chest's height, and
            // when Drop turns from false to true the JumpTime at that moment is kept as the start
            // of a hover.
            var heights = Enumerable.Range(0, 150).Select(i =>
            {
                var drop = chest.Drop;
                _game.Run("wait 0.02");
                if (!drop && chest.Drop)
                {
                    hovers.Add(chest.JumpTime);
                }
                return chest.transform.position.y;
            }).ToList();
            // The first hover is left out; every later one must begin after more than 0.45 s, just
            // under the 0.5 s top. The hover times serve as the failure message.
            Assert.True(hovers.Count > 1 && hovers.Skip(1).All(t => t > 0.45f), string.Join(" ", hovers));
            // The hops must span more than 1 unit of height and never go below −4.
            Assert.True(heights.Max() - heights.Min() > 1 && heights.Min() > -4);
            // The start block and the hero come back before the chest is tapped open.
            startBlock.SetActive(true);
            GameController.PlayerCharacter.gameObject.SetActive(true);
            var coins = GameController.Coins;
            // Up to 10 taps, half a second apart, stop as soon as the chest is open.
            for (var i = 0; i < 10 && !chest.IsOpen; i++)
            {
                _game.Run("tap", "wait 0.5");
            }
            _game.Run("wait 4");
            // After 4 s the counter must have gained at least the chest's CoinsNum.
            Assert.True(GameController.Coins >= coins + chest.CoinsNum);

            // Cleanup: the chest is destroyed and the chest count and gift time are written back.
            Object.Destroy(chest.gameObject);
            GameSettings.KingChestsAmount.Value = amount;
            GameData.NextGiftTime.Value = nextGiftTime;
        }

        [Fact]
        public void ALockedChestOpenedInARoundTakesASlotAndIsCountedAfterAReloadAndAFullPanelRefusesIt()
        {
            // The slot list is taken once; slot states are read from it again after the dashes.
            var slots = ChestPanel.Instance.Slots.ToList();
            GameController.PointsToNextLockedChest = 1;
            _game.Run("tap", "wait 1");
            // The tower's gift chest may have taken a slot on the round's first dash.
            var locked = slots.Count(s => s.State.Value == ChestSlot.SlotState.Locked);
            var prefab = LockedChestsSpawner.Instance.RequestChest();
            GameController.PointsToNextLockedChest = 800;
            // The prefab's private _rarity is read through Host.SceneKit, so gathered counts are
            // checked for the same rarity as the spawned chest.
            var rarity = (LockedChestRarity)Host.SceneKit.Get(prefab.GetComponent<ChestScript>(), "_rarity");
            var count = GameData.LockedChests.GetGatheredLockedChestsCountByRarity(rarity);
            // Spawns the chest 3 units right of the hero, then taps, 0.3 s apart, at most 10 times
            // while it still exists and is not on layer 12. The existence check uses
            // UnityEngine.Object's bool conversion, which is false once the object is destroyed.
            Func<ChestScript> dashInto = () =>
            {
                var chest = Object.Instantiate(prefab, GameController.PlayerCharacter.transform.position + new Vector3(3, 0, 0), Quaternion.identity).GetComponent<ChestScript>();
                for (var i = 0; i < 10 && chest && chest.gameObject.layer != 12; i++)
                {
                    _game.Run("tap", "wait 0.3");
                }
                _game.Run("wait 0.5");
                return chest;
            };
            // A gathered chest is destroyed, so its reference tests false.
            Assert.False(dashInto());
            // Assigning FilePath its own value reloads the prefs file, as the Goals helper in the
            // daily quests tests also does, so the two counts below are read after a reload.
            PlayerPrefs.FilePath = PlayerPrefs.FilePath;
            Assert.Equal(count + 1, GameData.LockedChests.GetGatheredLockedChestsCountByRarity(rarity));
            // One more slot must now be Locked than before the dash.
            Assert.Equal(locked + 1, slots.Count(s => s.State.Value == ChestSlot.SlotState.Locked));

            // One Common chest per slot fills the panel, so the next chest has no room.
            slots.ForEach(s => ChestPanel.Instance.SetNewChest(LockedChestRarity.Common, null));
            var refused = dashInto();
            // The refused chest stays in the scene on layer 12, and the gathered count stays one
            // above where it started.
            Assert.True(refused && refused.gameObject.layer == 12);
            Assert.Equal(count + 1, GameData.LockedChests.GetGatheredLockedChestsCountByRarity(rarity));

            // Cleanup empties all slots and writes back the gathered count.
            Object.Destroy(refused.gameObject);
            slots.ForEach(s => s.State.Value = ChestSlot.SlotState.Empty);
            GameData.LockedChests.SetGatheredLockedChestsCountByRarity(rarity, count);
        }
    }

    [Collection("Game")]
    public class ChestsRulesTests
    {
        private readonly GameFixture _game;

        public ChestsRulesTests(GameFixture game)
        {
            _game = game;
            _game.ToStartMenu();
        }

        [Fact]
        public void TheIntervalFollowsTheChestCountUpToTheLastAndRemindersStartFromTheSecondChest()
        {
            var notifications = PushNotifications.Instance;
            // These are the intervals for counts 1 to 9, so index 0 is count 1. Count 0 must match
            // count 1, count 2 must be longer, and count 1000 must match count 9, the last step.
            var intervals = Enumerable.Range(1, 9).Select(notifications.GetKingsChestSpawnInterval).ToList();
            Assert.Equal(intervals[0], notifications.GetKingsChestSpawnInterval(0));
            Assert.True(intervals[0] < intervals[1] && intervals[8] == notifications.GetKingsChestSpawnInterval(1000));

            var amount = GameSettings.KingChestsAmount.Value;
            var nextGiftTime = GameData.NextGiftTime.Value;
            // Console output is captured to see what ScheduleGift logs; notification lines carry
            // "[Notifications]".
            var console = Console.Out;
            var log = new StringWriter();
            Console.SetOut(log);
            // With the count at 0, the first schedule logs no notification. The second, made
            // without resetting anything, must log one with KingsChestNotification's number.
            GameSettings.KingChestsAmount.Value = 0;
            GameController.Instance.ScheduleGift();
            var first = log.ToString();
            GameController.Instance.ScheduleGift();
            // Console output is restored before the asserts, so a failed assert does not leave it
            // redirected.
            Console.SetOut(console);
            Assert.DoesNotContain("[Notifications]", first);
            Assert.Contains("[Notifications] #" + (int)PushNotificationId.KingsChestNotification, log.ToString());
            GameSettings.KingChestsAmount.Value = amount;
            GameData.NextGiftTime.Value = nextGiftTime;
        }

        [Fact]
        public void OpeningTheFreeTutorialChestKeepsTheChestsPanelOnTheStartMenu()
        {
            // The panel object is read from ChestPanel's private _panel field through
            // Host.SceneKit.
            var panel = (GameObject)Host.SceneKit.Get(ChestPanel.Instance, "_panel");
            GameData.Tutorial.IsFreeLockedChestUsed = false;
            // The free tutorial chest is marked unused and put into a slot, then opened from the
            // start menu by clicking ChestSlot0.
            ChestPanel.Instance.SetNewChest(LockedChestRarity.Tutorial, null);
            _game.ToStartMenu();
            _game.Run("click ChestSlot0", "wait 3");
            Assert.True(GameData.Tutorial.IsFreeLockedChestUsed);
            // Hiding the panel first shows that the next return to the start menu brings it back.
            ChestPanel.Instance.HideChestsPanel();
            _game.ToStartMenu();
            Assert.True(panel.activeSelf);
            // Reset so the free chest counts as unused again.
            GameData.Tutorial.IsFreeLockedChestUsed = false;
        }
    }
}
