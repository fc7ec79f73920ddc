/*
 * Store tests for heroes, premium packs and the temp offer run through Purchaser, with
 * StandardPurchasingModule.ApprovePurchases switched on wherever a purchase has to be paid. The
 * constructor records the coin balance and goes to the start menu. Dispose closes the armor window
 * if it is open, turns approval off, ends any test drive, locks every hero but the first and
 * reselects it, and restores the coins. It also sets two sessions, moves the temp offer a day
 * ahead and hides the purchase, piggy and temp offer windows.
 */
using System;
using System.Linq;
using Assets.Scripts.PremiumPacks;
using Assets.Scripts.Services;
using Assets.Scripts.UI;
using Host;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

namespace Game.Tests
{
    using static GameFixture;

    /// <summary>
    /// The store: heroes and premium packs bought through Purchaser, and the temp offer.
    /// </summary>
    [Collection("Game")]
    public class PurchaseTests : IDisposable
    {
        private readonly GameFixture _game;
        /// <summary>
        /// Read when the test object is built, before any purchase adds coins.
        /// </summary>
        private readonly int _coins = GameData.Resources.Coins.Value;

        public PurchaseTests(GameFixture game)
        {
            _game = game;
            _game.ToStartMenu();
        }

        public void Dispose()
        {
            if (Game.IsArmorWindowEneble)
            {
                _game.Run("click ArmorCloseButton", "wait 1.2");
            }
            StandardPurchasingModule.ApprovePurchases = false;
            if (GameData.Characters.IsTestDriveActive)
            {
                Game.StopTestDrive();
            }
            // Starts at 1 because the first hero is never locked and is reselected below.
            for (var i = 1; i < Game.CharacterList.Length; i++)
            {
                GameData.Characters.Lock(Game.CharacterList[i].Id);
                Game.AvailableArmors[i] = false;
            }
            Game.CurCharIndex = 0;
            GameData.Characters.Use(Game.CharacterList[0].Id);
            GameData.Resources.Coins.Value = _coins;
            GameController.Coins = _coins;
            GameSettings.GameSessionsAmount = 2;
            GameData.PremiumPacks.NextTempOfferShowTime = DateTime.Now.AddDays(1);
            Ui.PurchaseWindow.SetActive(false);
            Ui.PurchasePiggyWindow.SetActive(false);
            Ui.TempOfferWindow.Hide(true);
        }

        [Fact]
        public void AnUnpaidPurchaseGrantsNothingAndEndsThePendingStateAPaidOneGrantsTheHero()
        {
            var popOver = (GameObject)SceneKit.Get(Ui, "_purchaseProcessPopOver");
            var pending = false;
            // Records whether the pop-over was up at the moment the purchase began, since it is
            // hidden again by the time the click script returns.
            Action<string> started = id => pending = popOver.activeSelf;
            Purchaser.PurchaseStarted += started;
            // Six sessions and a stored value of 3 under knight_armor are set before returning to
            // the start menu, and the first armor image must then show three star labels.
            GameSettings.GameSessionsAmount = 6;
            Assets.Scripts.Services.PlayerPrefs.SetInt("knight_armor", 3);
            _game.ToStartMenu();
            _game.Run("click ArmorButton", "wait 1", "click Helmet3", "click BuyArmorButton");
            // A star for each round played with a hero.
            Assert.Equal(3, Ui.ArmorImages[0].transform.GetChild(2).GetComponentsInChildren<TMPro.TMP_Text>().Length);
            // The unpaid purchase must have shown the pending pop-over, then hidden it, left
            // unicorn in slot 3 locked, and shown the store's localized price.
            Assert.True(pending);
            Assert.False(popOver.activeSelf);
            Assert.False(GameData.Characters.IsUnlocked("unicorn_armor") || Game.AvailableArmors[3]);
            Assert.Equal(Purchaser.StoreController.products.WithID("unicorn_armor").metadata.localizedPriceString, Ui.ArmorPrice.text);

            // With approval on, the same button must unlock slot 3 and open the purchase window.
            StandardPurchasingModule.ApprovePurchases = true;
            _game.Run("click BuyArmorButton");
            Purchaser.PurchaseStarted -= started;
            Assert.False(popOver.activeSelf);
            Assert.True(GameData.Characters.IsUnlocked("unicorn_armor") && Game.AvailableArmors[3]);
            Assert.True(Ui.PurchaseWindow.activeSelf);
        }

        [Fact]
        public void TheStoreSellsEveryHeroButTheFirstAndEveryPremiumPack()
        {
            var products = Purchaser.StoreController.products;
            // The first hero has no product; every other hero and every premium pack must be
            // defined as non-consumable.
            Assert.Null(products.WithID(Game.CharacterList[0].Id));
            foreach (var id in Game.CharacterList.Skip(1).Select(c => c.Id).Concat(PremiumPackManager.Instance.PremiumPackDescriptions.Select(p => p.ProductId)))
            {
                Assert.Equal(ProductType.NonConsumable, products.WithID(id).definition.type);
            }
        }

        [Fact]
        public void APaidPiggyBankFromASourceShowsItsWindowAndAPaidPackGrantsItsHelmet()
        {
            StandardPurchasingModule.ApprovePurchases = true;
            // Buying slot 1 from the Game_Over source must show the piggy window, make slot 1
            // available and add 20000 coins to the saved balance.
            Purchaser.Instance.BuyProductId(Game.CharacterList[1].Id, "Game_Over");
            Assert.True(Ui.PurchasePiggyWindow.activeSelf);
            Assert.True(Game.AvailableArmors[1]);
            Assert.Equal(_coins + 20000, (int)GameData.Resources.Coins.Value);

            // Buying from the shown temp offer must unlock and make available the helmet the offer
            // names.
            Ui.TempOfferWindow.Show();
            _game.Run("click TempOfferBuyButton");
            var helmet = Array.FindIndex(Game.CharacterList, c => c.Id == PremiumPackManager.TempOffer.HelmetId);
            Assert.True(GameData.Characters.IsUnlocked(PremiumPackManager.TempOffer.HelmetId) && Game.AvailableArmors[helmet]);
        }

        [Fact]
        public void TheTempOfferShowsWhenDueWhileItsPackIsOfferedAndFollowsATestDriveOfItsHelmet()
        {
            // MinValue makes the offer due. Showing the start menu must open it and move the next
            // show to about a day ahead, 86000 to 86400 seconds, so once hidden it stays away on
            // the next start menu.
            GameData.PremiumPacks.NextTempOfferShowTime = DateTime.MinValue;
            Ui.ShowStartMenu();
            Assert.True(Ui.TempOfferWindow.gameObject.activeSelf);
            Assert.InRange((GameData.PremiumPacks.NextTempOfferShowTime - DateTime.Now).TotalSeconds, 86000, 86400);
            Ui.TempOfferWindow.Hide(true);
            Ui.ShowStartMenu();
            Assert.False(Ui.TempOfferWindow.gameObject.activeSelf);

            // A test drive of the offer's helmet ends in the game over screen's premium pack offer.
            GameSettings.GameSessionsAmount = 6;
            Game.StartTestDrive(Array.FindIndex(Game.CharacterList, c => c.Id == PremiumPackManager.TempOffer.HelmetId));
            _game.Run("wait 0.5");
            // Quests are marked not updated so the game over screen has none to show before its
            // premium pack offer.
            foreach (var quest in Assets.Scripts.DailyQuests.DailyQuestsManager.DailyQuestsModels)
            {
                quest.IsUpdated = false;
            }
            // The game over screen and its premium packs controller are private fields, reached by
            // reflection.
            var gameOver = (GameOverScreen)SceneKit.Get(Ui, "_gameOverScreen");
            gameOver.TryToActivate();
            _game.Run("wait 0.5");
            Assert.True(((PremiumPacksController)SceneKit.Get(gameOver, "_premiumPacksController")).gameObject.activeSelf);

            // Bought there, the helmet is owned after the test drive and the offer is no longer due.
            StandardPurchasingModule.ApprovePurchases = true;
            _game.Run("click PremiumPacksBuyButton");
            // Buying the pack during the drive must end the drive and leave the helmet unlocked;
            // even with the show time made due again, the start menu must not open the offer.
            Assert.False(GameData.Characters.IsTestDriveActive);
            Assert.True(GameData.Characters.IsUnlocked(PremiumPackManager.TempOffer.HelmetId));
            GameData.PremiumPacks.NextTempOfferShowTime = DateTime.MinValue;
            _game.Run("wait 0.1");
            Ui.ShowStartMenu();
            Assert.False(Ui.TempOfferWindow.gameObject.activeSelf);
        }
    }
}
