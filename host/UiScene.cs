/*
 * Builds the main scene's whole UI hierarchy in code: a canvas object carrying UIController and
 * its helper components, with every window, panel, button and text made as objects beneath it and
 * handed to those components as field values. Build calls the window builders in a fixed order,
 * because later ones read references that earlier ones stored on the UIController. Connect then
 * ties the finished canvas to the GameController. Small factories at the end give each kind of
 * element its standard parts: panels start inactive with an Animator, dialogs add a full-screen
 * blocker, and buttons carry their own Animator and click action.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Assets.Scripts;
using Assets.Scripts.Game;
using Assets.Scripts.Player.Spells;
using Assets.Scripts.Services;
using Assets.Scripts.Services.ContentSharing;
using Assets.Scripts.UI;
using Assets.Scripts.UI.Components;
using Assets.Scripts.UI.Effects;
using Assets.Scripts.UI.Followers;
using Assets.Scripts.UI.Leaderboards;
using Assets.Scripts.UI.LockedChests;
using Assets.Scripts.UI.Panels;
using Assets.Scripts.UI.ProgressSavingSystem;
using Assets.Scripts.UI.Tower;
using Assets.Scripts.UI.Weapons;
using Assets.Scripts.UI.Windows;
using Assets.Scripts.UI.Windows.RewardWindows;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// The canvas of main_optim: UIController and its windows, buttons and texts.
    /// </summary>
    public static class UiScene
    {
        // A hero carries up to three weapons; the armor and purchase windows show one icon for each.
        private const int WeaponIconsCount = 3;

        /// <summary>
        /// Builds the canvas (a GameObject named "Canvas" under the scene root, holding
        /// UIController; each window is a direct child of the canvas) and returns its UIController.
        /// Everything sits at the canvas origin, so a tap at the screen centre reaches the game, unless
        /// a window's blocker covers it.
        /// </summary>
        public static UIController Build(Transform scene)
        {
            // The builders below add their windows as children of this object, so their creation
            // order is also the sibling order in which the "show" command lists them.
            var canvasObject = new GameObject("Canvas", typeof(RectTransform));
            canvasObject.transform.SetParent(scene, false);
            var canvas = canvasObject.transform;
            canvasObject.AddComponent<AudioSource>();
            var ui = canvasObject.AddComponent<UIController>();
            // The InputManager gets the GraphicRaycaster that sits on the same canvas object.
            SceneKit.Add<InputManager>(canvasObject, "_raycaster", canvasObject.AddComponent<GraphicRaycaster>());
            SceneKit.Add<UiAudioManager>(canvasObject,
                "_heroJumpSounds", new List<AudioClip> { new AudioClip(), new AudioClip() },
                "_heroDashSounds", new List<AudioClip> { new AudioClip(), new AudioClip() });
            // ElementOffset is a non-public nested type, so an empty array of it is made by
            // reflection; the screen controller starts with no elements.
            SceneKit.Add<ScreenController>(canvasObject,
                "_elements", Array.CreateInstance(typeof(ScreenController).GetNestedType("ElementOffset", BindingFlags.NonPublic), 0));

            // The HUD comes first because the game-over screen and ResourcesSpawner read the coin,
            // crown and star references that it stores on the UIController.
            BuildHud(ui, canvas);
            // A single share window is made before the builders that bind its Show method to their
            // share buttons.
            var shareWindow = Popup<ShareLastMomentsWindow>("ShareLastMomentsWindow", canvas);
            // The share window gets its own last-moments image; the game-over screen later gets a
            // second one.
            SceneKit.Set(shareWindow, "_lastMoments", BuildLastMoments(shareWindow.transform));
            BuildStartMenu(ui, canvas, shareWindow);
            BuildArmorWindow(ui, canvas);
            BuildPurchaseWindows(ui, canvas, shareWindow);
            BuildSettingsWindow(ui, canvas);
            // The unlock line, both curtains and the flash window all start inactive.
            SceneKit.Set(ui,
                "UnlockLine", Off(Picture("UnlockLine", canvas)),
                "TopCurtain", Off(Picture("TopCurtain", canvas)),
                "BotCurtain", Off(Picture("BotCurtain", canvas)),
                "_flashWindow", Off(Picture("FlashWindow", canvas)),
                "_purchaseProcessPopOver", Dialog("PurchaseProcessPopOver", canvas));
            BuildGameOverScreen(ui, canvas, shareWindow);
            BuildWindows(ui, canvas);
            BuildDailyQuestsWindow(ui, canvas);
            BuildHeartsPanel(canvas);

            var chestPanel = Panel("ChestPanel", canvas);
            // The ChestPanel component sits on the canvas object itself; it is given the separate
            // inactive panel and three slots indexed 0 to 2.
            SceneKit.Set(ui, "_chestPanel", SceneKit.Add<ChestPanel>(canvasObject,
                "_panel", chestPanel,
                "_slots", Enumerable.Range(0, 3).Select(i => ChestSlot(i, chestPanel.transform)).ToArray()));
            var notEnoughCrownsScreen = Dialog("NotEnoughCrownsScreen", canvas);
            // NotEnoughCrownsScreen is placed on the canvas object, not on its dialog, and gets
            // the dialog as _screen; its message starts with an empty key.
            SceneKit.Add<NotEnoughCrownsScreen>(canvasObject,
                "_screen", notEnoughCrownsScreen,
                "_message", Localized("Message", notEnoughCrownsScreen.transform, string.Empty),
                "_closeButton", Btn("NotEnoughCrownsCloseButton", notEnoughCrownsScreen.transform));
            BuildProgressSavingSystem(canvasObject);
            // The three icon targets come from the HUD, and each flying prefab carries the speed
            // curve set in ResourceElementPrefab.
            SceneKit.Add<ResourcesSpawner>(canvasObject,
                "_goldIconRectTransform", ui.CoinImage.rectTransform,
                "_crownsIconRectTransform", ui.Crown.transform,
                "_starsIconRectTransform", ui.Star.transform,
                "_canvasTransform", canvas,
                "_coinPrefab", ResourceElementPrefab("Coin"),
                "_crownPrefab", ResourceElementPrefab("Crown"),
                "_starPrefab", ResourceElementPrefab("Star"));
            return SceneKit.Fill(ui);
        }

        /// <summary>
        /// Sets the canvas's references to the level's objects, once both are built, and gives the
        /// armor window one helmet for each hero.
        /// </summary>
        public static void Connect(UIController ui, GameController game)
        {
            // Button actions built earlier read ui.GameController only when they are clicked, so
            // Connect has to run before any of them is pressed.
            ui.GameController = game;
            ui.ADManager = game.AdManager;
            // One tutorial controller is shared by the game-over screen and the daily quests
            // window. It also gets two hint labels, which start hidden.
            var tutorialController = SceneKit.Get(game, "_tutorialController");
            SceneKit.Set(SceneKit.Get(ui, "_gameOverScreen"),
                "_nativeLeaderboards", SceneKit.Get(game, "_nativeLeaderboards"),
                "_tutorialController", tutorialController);
            SceneKit.Set(ui.DailyQuestsWindow, "_tutorialController", tutorialController);
            SceneKit.Set(tutorialController, "_questsHint", Off(Label("QuestsTutorialHint", ui.DailyQuestsWindow.transform, "Complete a quest, then tap it for a reward")).gameObject);
            SceneKit.Set(tutorialController, "_tapHint", Off(Label("TutorialTapHint", ui.transform, "Tap to start")).gameObject);

            var content = (RectTransform)SceneKit.Get(ui, "_armorWindowContent");
            var count = game.CharacterList.Length;
            // Helmets are 100 wide with 50 between them: four heroes make 4 × 100 + 3 × 50 = 550,
            // which fits the 600-wide viewport, while five make 700.
            content.sizeDelta = new Vector2(count * 100 + (count - 1) * 50, 100);
            // i is the lambda's own parameter, so each helmet's button calls CheckArmor with that
            // helmet's index, in the order of CharacterList.
            ui.ArmorImages = Enumerable.Range(0, count).Select(i =>
            {
                var helmet = SceneKit.Add<Image>("Helmet" + i, content);
                helmet.gameObject.AddComponent<Button>().onClick.AddListener(() => ui.CheckArmor(i));
                Label(helmet.name + "Lock", helmet.transform, "locked");
                Label(helmet.name + "ToPlay", helmet.transform, "new");
                var stars = SceneKit.Node("Stars", helmet.transform);
                // Each helmet gets five star labels, all inactive, gathered under its own "Stars"
                // node.
                SceneKit.Add<ArmorStars>(stars, "_stars", Enumerable.Range(0, 5).Select(s => Off(Label(helmet.name + "Star" + s, stars.transform, "*")).gameObject).ToArray());
                return helmet;
            }).ToList();
        }

        /// <summary>
        /// The counters and texts over the level: currencies, score, best score and the tap text.
        /// </summary>
        private static void BuildHud(UIController ui, Transform canvas)
        {
            // The coin image also serves as the target transform that collected coins fly to.
            var coinImage = SceneKit.Add<Image>("CoinImage", canvas);
            SceneKit.Set(ui,
                "CurrencyBack", SceneKit.Add<Image>("CurrencyBack", canvas).gameObject,
                "CoinImage", coinImage,
                "_coinsTargetTransform", coinImage.transform,
                "CoinCounter", Label("CoinCounter", canvas, "0"),
                "Crown", SceneKit.Add<Image>("Crown", canvas).gameObject,
                "CrownsText", Label("CrownsText", canvas),
                "Star", SceneKit.Add<Image>("Star", canvas).gameObject,
                "StarsText", Label("StarsText", canvas));
            // TapText and Score start hidden; ScoreScript goes on the score's own object with that
            // label and a new Animator.
            var tapText = Off(Label("TapText", canvas, "Tap to play"));
            var score = Off(Label("Score", canvas, "0"));
            SceneKit.Add<ScoreScript>(score.gameObject, "_scoreText", score, "_animator", score.gameObject.AddComponent<Animator>());
            SceneKit.Set(ui,
                "TapText", tapText,
                "TapTextTransform", tapText.rectTransform,
                "Score", score,
                "BestScore", Off(Localized("BestScore", canvas, "Best Score")));
        }

        /// <summary>
        /// The start menu with its extra buttons, the shop they open, and the bottom panel with the
        /// armor, tower and king's chest buttons.
        /// </summary>
        private static void BuildStartMenu(UIController ui, Transform canvas, ShareLastMomentsWindow shareWindow)
        {
            var startMenu = Panel("StartMenuScreen", canvas);
            // The extra buttons sit inside the start menu, which starts inactive, so "click" only
            // finds them while the menu is shown.
            var extraButtons = SceneKit.Node("ExtraButtons", startMenu.transform);
            var shop = Dialog("ShopWindow", canvas);
            var shopController = SceneKit.Add<ShopController>(shop, "_shopWindow", shop, "_shopWindowAnimator", shop.GetComponent<Animator>());
            Btn("ShopCloseButton", shop.transform, () => shopController.HideShop(false));
            // Purchaser.Instance is looked up when the button is clicked, not while the menu is
            // being built.
            Btn("RestorePurchasesButton", shop.transform, () => Purchaser.Instance.RestorePurchases());
            Btn("ShopButton", extraButtons.transform, shopController.ShowShop);
            ButtonOf<FollowerButton>("FollowerButton", extraButtons.transform);
            Btn("DailyQuestsButton", extraButtons.transform, () => ui.DailyQuestsWindow.Show(true));
            SceneKit.Set(ui,
                "_shopController", shopController,
                "_startMenuScreen", SceneKit.Add<StartMenuScreen>(startMenu, "_animator", startMenu.GetComponent<Animator>(), "_extraButtons", extraButtons));

            var botPanel = Panel("BotPanel", canvas);
            var upgradeTowerButton = Btn("UpgradeTowerButton", botPanel.transform);
            SceneKit.Add<Image>("Icon", upgradeTowerButton.transform);
            // The armor button hides the start menu before zooming in on the hero. The custom
            // share button starts hidden and opens the shared share window.
            SceneKit.Set(ui,
                "BotPanel", botPanel,
                "ArmorButton", Btn("ArmorButton", botPanel.transform, () =>
                {
                    ui.HideStartMenuForArmor();
                    ui.GameController.LevelController.ZoomToHero();
                }),
                "UpgradeTowerButton", upgradeTowerButton,
                "_kingsShopButton", Btn("KingsShopButton", botPanel.transform, () => ui.KingsChestWindow.Show()),
                "CustomShareButton", Off(Btn("CustomShareButton", botPanel.transform, shareWindow.Show)));
        }

        private static void BuildArmorWindow(UIController ui, Transform canvas)
        {
            var window = Dialog("ArmorWindow", canvas);
            // HiddenByAnimation switches the window off once its "WindowHide" state has played,
            // using the Animator that Dialog gave the window.
            SceneKit.Add<HiddenByAnimation>(window, "State", "WindowHide");
            // The 600 by 100 viewport is the width that Connect's row of helmets has to fit.
            var viewport = SceneKit.Node("Viewport", window.transform);
            ((RectTransform)viewport.transform).sizeDelta = new Vector2(600, 100);
            // The buy button starts hidden; the price label and star are its children, so they
            // hide along with it.
            var buyArmorButton = Off(Btn("BuyArmorButton", window.transform, ui.BuyArmor));
            // Close calls CloseArmor and the play button calls HideArmor, and both zoom back out
            // from the hero.
            Btn("ArmorCloseButton", window.transform, () =>
            {
                ui.CloseArmor();
                ui.GameController.LevelController.ZoomOutHero();
            });
            SceneKit.Set(ui,
                "ArmorWindow", window,
                "_armorWinAnim", window.GetComponent<Animator>(),
                "_armorWindowContent", SceneKit.Node("Content", viewport.transform).transform,
                "_selectedHelmetName", Localized("SelectedHelmetName", window.transform, string.Empty),
                "ArmorWindowPlayButton", Btn("ArmorWindowPlayButton", window.transform, () =>
                {
                    ui.HideArmor();
                    ui.GameController.LevelController.ZoomOutHero();
                }),
                "BuyArmorButton", buyArmorButton,
                "ArmorPrice", Label("ArmorPrice", buyArmorButton.transform),
                "_buyButtonStar", SceneKit.Add<Image>("BuyButtonStar", buyArmorButton.transform),
                "_armorWindowAvailableWeaponsIcons", WeaponIcons(window.transform));
        }

        /// <summary>
        /// Stands for a window's hide animation, which takes it off the screen: once the
        /// window's animator has played that state, the window is put away.
        /// </summary>
        public class HiddenByAnimation : MonoBehaviour
        {
            /// <summary>
            /// The animator state whose end means the window is hidden, "WindowHide" for the armor
            /// window.
            /// </summary>
            public string State;

            private void Update()
            {
                // Needs an Animator on the same object, which Panel always adds. Because the check
                // runs every frame, the window turns off on the first frame whose state time has
                // reached the state length.
                var animator = GetComponent<Animator>();
                if (animator.CurrentState == State && animator.StateTime >= Animator.StateLength)
                {
                    gameObject.SetActive(false);
                }
            }
        }

        private static void BuildPurchaseWindows(UIController ui, Transform canvas, ShareLastMomentsWindow shareWindow)
        {
            var window = Dialog("PurchaseWindow", canvas);
            // The equip, share and close buttons start hidden, and the UIController gets their
            // GameObjects rather than the Button components.
            SceneKit.Set(ui,
                "PurchaseWindow", window,
                "PurchasedArmor", SceneKit.Add<Image>("PurchasedArmor", window.transform),
                "_youFoundText", Localized("YouFoundText", window.transform, "You Found"),
                "_findName", Localized("FindName", window.transform, string.Empty),
                "_purchaseWindowEquipButton", Off(Btn("PurchaseWindowEquipButton", window.transform, ui.OnEquipButtonClicked)).gameObject,
                "_purchaseWindowShareButton", Off(Btn("PurchaseWindowShareButton", window.transform, shareWindow.Show)).gameObject,
                "_purchaseWindowCloseButton", Off(Btn("PurchaseWindowCloseButton", window.transform, ui.OnClosePurchaseWindowClicked)).gameObject,
                "_purchaseWindowAvailableWeaponsIcons", WeaponIcons(window.transform));

            var piggyWindow = Dialog("PurchasePiggyWindow", canvas);
            var purchasedPiggy = SceneKit.Add<Image>("PurchasedPiggy", piggyWindow.transform);
            // The piggy image has its own Animator, separate from the window's.
            purchasedPiggy.gameObject.AddComponent<Animator>();
            Btn("PurchasePiggyWindowCloseButton", piggyWindow.transform, ui.HidePiggyPurchaseWindow);
            SceneKit.Set(ui,
                "PurchasePiggyWindow", piggyWindow,
                "PurchasedPiggy", purchasedPiggy,
                "_purchasePiggyWindowAvailableWeaponsIcons", WeaponIcons(piggyWindow.transform));
        }

        /// <summary>
        /// The game-over screen stays active: its buttons and offers show and hide under it. The
        /// leaderboard, the ad reward window and the revive offer it opens are windows of their own.
        /// </summary>
        private static void BuildGameOverScreen(UIController ui, Transform canvas, ShareLastMomentsWindow shareWindow)
        {
            var leaderboard = Dialog("Leaderboard", canvas);
            // One close button serves both the Leaderboard component and the game-over screen,
            // which receives it as _closeLeaderboardButton.
            var closeLeaderboardButton = ButtonOf<ButtonComponent>("CloseLeaderboardButton", leaderboard.transform);
            // Five fixed rivals, from 300 down to 25, play against the player, who is shown as
            // "You".
            SceneKit.Set(ui, "_leaderboards", SceneKit.Add<Leaderboard>(leaderboard,
                "_rivals", Rivals(("Arthur", 300), ("Lancelot", 200), ("Gawain", 120), ("Percival", 60), ("Galahad", 25)),
                "_playerName", "You",
                "_animator", leaderboard.GetComponent<Animator>(),
                "_closeButton", closeLeaderboardButton));
            // The ad reward pays coins from 100 to 300 in steps of 50.
            var adRewardWindow = Popup<AdRewardWindow>("AdRewardWindow", canvas, "_reward", Reward(ResourceType.Coins, 100, 300, 50, 50));
            SceneKit.Set(ui, "_adRewardWindow", adRewardWindow);
            var reviveOffer = Dialog("ReviveOffer", canvas);
            // The screen is a plain node rather than a Panel, so it has no Animator or blocker and
            // is not switched off here.
            var screen = SceneKit.Node("GameOverScreen", canvas).transform;
            var central = Panel("CentralButtons", screen);
            Btn("SettingsButton", central.transform, ui.ShowSettings);
            var testDrive = Panel("TestDriveButtons", screen);
            var premiumPacks = Panel("PremiumPacks", screen);
            var recordVideo = Panel("RecordVideoToggle", screen);
            // Most buttons start inactive. The two test drive buttons, named TestDriveButton0 and
            // TestDriveButton1, sit in their own inactive container. The leaderboard reference is
            // read back from the UIController, where it was stored a few lines above.
            var gameOverScreen = SceneKit.Add<GameOverScreen>(screen.gameObject,
                "_restartButton", Off(ButtonOf<ButtonComponent>("RestartButton", central.transform)),
                "_openShareLastMomentsButton", Off(ButtonOf<ButtonComponent>("OpenShareLastMomentsButton", central.transform)),
                "_openLeaderboardButton", Off(ButtonOf<ButtonComponent>("OpenLeaderboardButton", central.transform)),
                "_closeLeaderboardButton", closeLeaderboardButton,
                "_lastMoments", BuildLastMoments(screen),
                "_kingRewardButton", Off(Clickable<KingRewardButton>("KingRewardButton", screen)),
                "_shareLastMomentsWindow", shareWindow,
                "_buySkinButton", Off(Clickable<BuySkinButton>("BuySkinButton", screen)),
                "_rateButton", Off(Clickable<RateButton>("RateButton", screen, "_storeUrl", "http://store.example/")),
                "_followUsButton", Off(Clickable<FollowUsComponent>("FollowUsButton", screen)),
                "_buyPiggyBankButton", Off(Clickable<BuySkinButton>("BuyPiggyBankButton", screen)),
                "_watchAdButton", Off(Clickable<WatchAdButton>("WatchAdButton", screen, "_chargeTime", 300f, "_adRewardWindow", adRewardWindow)),
                "_testDriveButtonsContainer", testDrive,
                "_testDriveButtons", Enumerable.Range(0, 2).Select(i => Clickable<TestDriveButton>("TestDriveButton" + i, testDrive.transform)).ToList(),
                "_leaderboards", SceneKit.Get(ui, "_leaderboards"),
                "_centralButtonsContainer", central,
                "_uiController", ui,
                "_dailyQuestUpdatedDisplayTime", 3f,
                "_newDailyQuestCompleteDisplayTime", 3f,
                "_premiumPacksController", SceneKit.Add<PremiumPacksController>(premiumPacks,
                    "_buyButton", Btn("PremiumPacksBuyButton", premiumPacks.transform),
                    "_closeButton", Btn("PremiumPacksCloseButton", premiumPacks.transform)),
                "_crown", ui.Crown,
                "_crowns", ui.CrownsText.gameObject,
                "_star", ui.Star,
                "_starsText", ui.StarsText,
                "_currencyBack", ui.CurrencyBack,
                "_reviveOffer", SceneKit.Add<ReviveOffer>(reviveOffer,
                    "_reviveButton", Btn("ReviveButton", reviveOffer.transform),
                    "_declineButton", Btn("DeclineButton", reviveOffer.transform)),
                "_recordVideoToggle", SceneKit.Add<RecordVideoToggle>(recordVideo, "_toggle", Toggle("RecordVideoButton", recordVideo.transform)));
            SceneKit.Set(ui, "_gameOverScreen", gameOverScreen);
        }

        private static void BuildDailyQuestsWindow(UIController ui, Transform canvas)
        {
            // This is a Panel, not a Dialog, so it has no blocker of its own; its ClickBlocker
            // starts hidden, and the discard dialog is a separate window on the canvas.
            var window = Panel("DailyQuestsWindow", canvas);
            var container = SceneKit.Node("Container", window.transform);
            var discardDialog = Dialog("DiscardDialog", canvas);
            // The quest reward pays 200 to 400 coins in steps of 100.
            var rewardWindow = Popup<DailyQuestRewardWindow>("DailyQuestRewardWindow", canvas, "_reward", Reward(ResourceType.Coins, 200, 400, 100, 50));
            var closeButton = Off(ButtonOf<ButtonComponent>("DailyQuestsWindowCloseButton", window.transform));
            SceneKit.Set(ui, "_dailyQuestsWindow", SceneKit.Add<DailyQuestsWindow>(window,
                "_container", container.transform,
                "_containerAnimator", container.AddComponent<Animator>(),
                "_buttonPrefab", DailyQuestViewPrefab(),
                "_closeButton", closeButton,
                "_clickBlocker", Off(Blocker("ClickBlocker", window.transform)).gameObject,
                "_discardDialog", SceneKit.Add<DialogWindow>(discardDialog,
                    "_yesButton", Btn("DiscardYesButton", discardDialog.transform),
                    "_noButton", Btn("DiscardNoButton", discardDialog.transform)),
                "_rewardWindow", rewardWindow));
        }

        /// <summary>
        /// The settings window, opened from the game-over screen, with the language and credits
        /// windows it opens.
        /// </summary>
        private static void BuildSettingsWindow(UIController ui, Transform canvas)
        {
            var languageWindow = Dialog("LanguageWindow", canvas);
            // There is one button per listed SystemLanguage, named by its enum value, so "click
            // Russian" reaches the second one.
            SceneKit.Add<LanguageWindow>(languageWindow, "_buttonComponents", new[] { SystemLanguage.English, SystemLanguage.Russian }
                .Select(language => ButtonOf<ButtonComponent>(language.ToString(), languageWindow.transform)).ToArray());
            // The language and credits windows close by being deactivated directly, without any
            // animation.
            Btn("LanguageCloseButton", languageWindow.transform, () => languageWindow.SetActive(false));
            var creditsWindow = Dialog("CreditsWindow", canvas);
            SceneKit.Add<CreditsWindow>(creditsWindow, "_webButton", Btn("WebButton", creditsWindow.transform));
            Btn("CreditsCloseButton", creditsWindow.transform, () => creditsWindow.SetActive(false));
            var settingsWindow = Dialog("SettingsWindow", canvas);
            Btn("SettingsCloseButton", settingsWindow.transform, ui.HideSettings);
            Btn("LanguageButton", settingsWindow.transform, () => languageWindow.SetActive(true));
            Btn("CreditsButton", settingsWindow.transform, () => creditsWindow.SetActive(true));
            // Sound and blood are switches whose check marks read "on".
            SceneKit.Add<SettingsWindow>(settingsWindow,
                "_soundToggle", Switch("SoundToggle", settingsWindow.transform),
                "_bloodToggle", Switch("BloodToggle", settingsWindow.transform));
            SceneKit.Set(ui, "SettingsWindow", settingsWindow);
        }

        /// <summary>
        /// The windows the menu and the game open over everything: rewards, offers, the tower's
        /// notices, followers, the weapon palette, the scroll button and the dialogs.
        /// </summary>
        private static void BuildWindows(UIController ui, Transform canvas)
        {
            var kingsChestWindow = Popup<KingsChestWindow>("KingsChestWindow", canvas);
            SceneKit.Set(kingsChestWindow, "_openButton", ButtonOf<ButtonComponent>("KingsChestOpenButton", kingsChestWindow.transform));
            var tempOfferWindow = Popup<TempOfferWindow>("TempOfferWindow", canvas);
            SceneKit.Set(tempOfferWindow, "_buyButton", ButtonOf<ButtonComponent>("TempOfferBuyButton", tempOfferWindow.transform));
            var piggyBankBonus = Panel("PiggyBankBonus", canvas);
            var weaponLine = Panel("WeaponLine", canvas);
            var scrollInterface = Panel("ScrollInterface", canvas);
            var quitDialog = Dialog("QuitDialog", canvas);
            // One blank sprite per SpellType value gives the scroll interface an icon for every
            // spell. The two release notification windows differ only in the field that receives
            // their toggle.
            SceneKit.Set(ui,
                "_kingsChestWindow", kingsChestWindow,
                "_tempOfferWindow", tempOfferWindow,
                "_piggyBankBonus", SceneKit.Add<PiggyBankBonus>(piggyBankBonus,
                    "_bonusText", Localized("BonusText", piggyBankBonus.transform, "Piggy Bank Bonus"),
                    "_displayTime", 2f),
                "_towerSpellInformationWindow", Popup<TowerSpellInformationWindow>("TowerSpellInformationWindow", canvas),
                "_towerPowerUpgradeNotification", Popup<TowerPowerUpgradeNotification>("TowerPowerUpgradeNotification", canvas),
                "_followersWindow", Popup<FollowersWindow>("FollowersWindow", canvas, "_item", FollowersWindowItemPrefab()),
                "WeaponLine", weaponLine,
                "WeaponName", Localized("WeaponName", weaponLine.transform, string.Empty),
                "WeaponIcon", SceneKit.Add<Image>("WeaponIcon", weaponLine.transform),
                "_weaponPalette", SceneKit.Add<WeaponPalette>("WeaponPalette", canvas, "_weaponSlotPrefab", WeaponSlotPrefab()),
                "_scrollInterface", SceneKit.Add<ScrollInterface>(scrollInterface,
                    "_castButton", Btn("CastButton", scrollInterface.transform),
                    "_spellIcons", Enum.GetValues(typeof(SpellType)).Cast<SpellType>().Select(t => new Sprite()).ToArray()),
                "_quitDialog", SceneKit.Add<QuitDialog>(quitDialog,
                    "_yesButton", Btn("QuitYesButton", quitDialog.transform),
                    "_noButton", Btn("QuitNoButton", quitDialog.transform)),
                "_releaseNotificationWindow", ReleaseNotification<ReleaseNotificationWindow>("ReleaseNotificationWindow", canvas, "_saveProgressToggle"),
                "_releaseNotificationVkGroupWindow",
                ReleaseNotification<ReleaseNotificationVkGroupWindow>("ReleaseNotificationVkGroupWindow", canvas, "_dontShowToggle"));
        }

        private static void BuildHeartsPanel(Transform canvas)
        {
            // The hearts node is not a Panel, so it has no Animator and is not switched off here;
            // the confirmation dialog sits inside it.
            var hearts = SceneKit.Node("HeartsPanel", canvas);
            var buyHeartsDialog = Dialog("BuyHeartsConfirmationDialog", hearts.transform);
            // The format pads both numbers to two digits, so 9 and 5 show as "09:05".
            var heartsPanel = SceneKit.Add<HeartsPanel>(hearts,
                "_recoveryTime", 600,
                "_format", "{0:00}:{1:00}",
                "_maxHeart", 5,
                "_buyHeartsConfirmationDialog", buyHeartsDialog);
            // The plus button is set after the component exists, because its click calls that
            // component's BuyHearts.
            SceneKit.Set(heartsPanel, "_plusHearts", Btn("PlusHearts", hearts.transform, heartsPanel.BuyHearts).gameObject);
            // Yes closes the dialog first and then restores the hearts; No only closes it.
            Btn("BuyHeartsYesButton", buyHeartsDialog.transform, () =>
            {
                buyHeartsDialog.SetActive(false);
                heartsPanel.RestoreHearts();
            });
            Btn("BuyHeartsNoButton", buyHeartsDialog.transform, () => buyHeartsDialog.SetActive(false));
        }

        private static void BuildProgressSavingSystem(GameObject canvas)
        {
            var mismatch = Dialog("AccountsMismatchDialog", canvas.transform);
            var conflict = Dialog("ConflictDialog", canvas.transform);
            // The waiting screen field receives the WaitingScreen dialog itself: the label is
            // created inside the dialog, and its parent's GameObject is what gets handed over.
            SceneKit.Add<ProgressSavingSystemController>(canvas,
                "_waitingScreen", Label("WaitingText", Dialog("WaitingScreen", canvas.transform).transform, "Please wait").transform.parent.gameObject,
                "_syncronizationFailedWindow", Popup<NotificationWindow>("SyncronizationFailedWindow", canvas.transform),
                "_accountsMismatchDialog", SceneKit.Add<AccountsMismatchDialog>(mismatch,
                    "_message", Localized("Message", mismatch.transform, "Accounts mismatch"),
                    "_cloudButton", Btn("AccountsMismatchCloudButton", mismatch.transform),
                    "_localButton", Btn("AccountsMismatchLocalButton", mismatch.transform),
                    "_cancelButton", Btn("AccountsMismatchCancelButton", mismatch.transform)),
                "_conflictDialog", SceneKit.Add<ConflictDialog>(conflict,
                    "_localHighscore", Localized("LocalHighscore", conflict.transform, "Local progress"),
                    "_cloudHighscore", Localized("CloudHighscore", conflict.transform, "Cloud progress"),
                    "_localButton", Btn("ConflictLocalButton", conflict.transform),
                    "_cloudButton", Btn("ConflictCloudButton", conflict.transform),
                    "_cancelButton", Btn("ConflictCancelButton", conflict.transform)));
        }

        /// <summary>
        /// toggleField names the field that receives the toggle, because the two window types call
        /// it differently; everything else about them is the same.
        /// </summary>
        private static T ReleaseNotification<T>(string name, Transform canvas, string toggleField) where T : MonoBehaviour
        {
            var window = Dialog(name, canvas);
            return SceneKit.Add<T>(window,
                toggleField, Toggle(name + "Toggle", window.transform),
                "_followUsButton", Btn(name + "FollowUsButton", window.transform),
                "_closeButtonDisplayDelay", 3f,
                "_closeButton", ButtonOf<ButtonComponent>(name + "CloseButton", window.transform));
        }

        /// <summary>
        /// Each slot is a button carrying its own ChestSlot component, its index, a "Locked chest"
        /// label and four rewards, the last of which pays stars instead of coins.
        /// </summary>
        private static ChestSlot ChestSlot(int index, Transform panel)
        {
            var slot = Btn("ChestSlot" + index, panel);
            return SceneKit.Add<ChestSlot>(slot.gameObject,
                "_index", index,
                "_button", slot,
                "_chestIcon", Label("Chest" + index, slot.transform, "Locked chest").gameObject,
                "_rewards", new[]
                {
                    Reward(ResourceType.Coins, 100, 100, 100, 50), Reward(ResourceType.Coins, 100, 300, 100, 50),
                    Reward(ResourceType.Coins, 300, 600, 100, 100), Reward(ResourceType.Stars, 10, 30, 10, 10)
                });
        }

        /// <summary>
        /// Called twice, once for the share window and once for the game-over screen, so each gets
        /// its own inactive 540 by 960 image with its own Animator.
        /// </summary>
        private static LastMoments BuildLastMoments(Transform parent)
        {
            var image = Off(SceneKit.Add<RawImage>("LastMoments", parent));
            image.rectTransform.sizeDelta = new Vector2(540, 960);
            image.gameObject.AddComponent<Animator>();
            return SceneKit.Add<LastMoments>(image.gameObject, "_rectTransform", image.rectTransform, "_rawImage", image);
        }

        /// <summary>
        /// The prefab carries a Button and an Animator alongside the DailyQuestView component.
        /// </summary>
        private static DailyQuestView DailyQuestViewPrefab()
        {
            var prefab = UiPrefab("DailyQuestView");
            prefab.AddComponent<Button>();
            return SceneKit.Add<DailyQuestView>(prefab, "_animator", prefab.AddComponent<Animator>());
        }

        private static FollowersWindowItem FollowersWindowItemPrefab()
        {
            var prefab = UiPrefab("FollowersWindowItem");
            // The item is its own toggle: "click FalconItem" chooses the falcon.
            return SceneKit.Add<FollowersWindowItem>(prefab, "_nameLabel", Localized("NameLabel", prefab.transform, string.Empty),
                "_availableBackground", SceneKit.Add<Text>("Available", prefab.transform, "text", "available").gameObject,
                "_unavailableBackground", SceneKit.Add<Text>("Unavailable", prefab.transform, "text", "not available").gameObject,
                "_selectionToggle", SceneKit.Add<ToggleComponent>(prefab, "_button", prefab.AddComponent<Button>(), "_checkMark", SceneKit.Add<Text>("Selected", prefab.transform, "text", "selected").gameObject));
        }

        /// <summary>
        /// Disabled slots show the frame at alpha 0.5 and the icon at 0.3.
        /// </summary>
        private static WeaponSlot WeaponSlotPrefab()
        {
            var prefab = UiPrefab("WeaponSlot");
            return SceneKit.Add<WeaponSlot>(prefab, "_button", prefab.AddComponent<Button>(), "_disabledFrameAlpha", 0.5f, "_disabledIconAlpha", 0.3f);
        }

        private static ResourceElement ResourceElementPrefab(string name)
        {
            var prefab = UiPrefab(name);
            prefab.AddComponent<Image>();
            // Pixels a physics step: from 10 at the start to 60 after a second.
            return SceneKit.Add<ResourceElement>(prefab, "_speedCurve", new AnimationCurve(new Keyframe(0, 10), new Keyframe(1, 60)));
        }

        /// <summary>
        /// Every UI prefab gets a RectTransform on top of whatever SceneKit.Prefab makes.
        /// </summary>
        private static GameObject UiPrefab(string name)
        {
            var prefab = SceneKit.Prefab(name);
            prefab.AddComponent<RectTransform>();
            return prefab;
        }

        /// <summary>
        /// Leaderboard's Rival type is non-public, so both the array and each element are made by
        /// reflection and returned as object; the true flag lets Activator use a non-public
        /// constructor. Passing no rivals gives an empty array.
        /// </summary>
        private static object Rivals(params (string Username, int Highscore)[] rivals)
        {
            var type = typeof(Leaderboard).GetNestedType("Rival", BindingFlags.NonPublic);
            var array = Array.CreateInstance(type, rivals.Length);
            for (var i = 0; i < rivals.Length; i++)
            {
                var rival = Activator.CreateInstance(type, true);
                SceneKit.Set(rival, "_username", rivals[i].Username, "_highscore", rivals[i].Highscore);
                array.SetValue(rival, i);
            }

            return array;
        }

        /// <summary>
        /// The parameters fill the reward's minimum, maximum, step and element capacity, in that
        /// order.
        /// </summary>
        private static RewardInformation Reward(ResourceType type, int min, int max, int step, int elementCapacity)
        {
            var reward = new RewardInformation();
            SceneKit.Set(reward, "_resourceType", type, "_minAmount", min, "_maxAmount", max, "_step", step, "_elementCapacity", elementCapacity);
            return reward;
        }

        private static Image[] WeaponIcons(Transform parent)
        {
            // The images are named WeaponIcon0 to WeaponIcon2 under the given window.
            return Enumerable.Range(0, WeaponIconsCount).Select(i => SceneKit.Add<Image>("WeaponIcon" + i, parent)).ToArray();
        }

        /// <summary>
        /// A window that the base Window shows and hides: inactive, with its animator, blocker and close
        /// button.
        /// </summary>
        private static T Popup<T>(string name, Transform canvas, params object[] fields) where T : Window
        {
            // The caller's fields come first, with the Animator and close button appended. The
            // close button is named after the window, for example "KingsChestWindowCloseButton",
            // which is the name "click" needs.
            var window = Dialog(name, canvas);
            return SceneKit.Add<T>(window, fields.Concat(new object[]
            {
                "_animator", window.GetComponent<Animator>(), "_closeButton", ButtonOf<ButtonComponent>(name + "CloseButton", window.transform)
            }).ToArray());
        }

        /// <summary>
        /// An inactive panel with its animator.
        /// </summary>
        private static GameObject Panel(string name, Transform parent)
        {
            // The panel is made inactive at once, so nothing built under it shows until something
            // activates it. Its Animator is the one that Popup and HiddenByAnimation read.
            var panel = SceneKit.Node(name, parent);
            panel.AddComponent<Animator>();
            panel.SetActive(false);
            return panel;
        }

        /// <summary>
        /// An inactive panel over the game, whose blocker keeps the taps that miss its buttons from the game.
        /// </summary>
        private static GameObject Dialog(string name, Transform parent)
        {
            // The blocker is the dialog's first child and is sized to the whole screen.
            var dialog = Panel(name, parent);
            Blocker("Blocker", dialog.transform);
            return dialog;
        }

        /// <summary>
        /// Every button gets its own Animator, which ButtonOf passes on and "show" reads for the
        /// blinking state. Without onClick the button has no listener.
        /// </summary>
        private static Button Btn(string name, Transform parent, Action onClick = null)
        {
            var button = SceneKit.Add<Button>(name, parent);
            button.gameObject.AddComponent<Animator>();
            if (onClick != null)
            {
                SceneKit.OnClick(button, onClick);
            }

            return button;
        }

        /// <summary>
        /// A ButtonComponent (or subclass) on its own Button, animated by its own animator.
        /// </summary>
        private static T ButtonOf<T>(string name, Transform parent, params object[] fields) where T : ButtonComponent
        {
            // The Animator comes from Btn, so Button, Animator and T all sit on the same object.
            var button = Btn(name, parent);
            return SceneKit.Add<T>(button.gameObject, fields.Concat(new object[] { "_animator", button.GetComponent<Animator>() }).ToArray());
        }

        /// <summary>
        /// A component whose _button is the Button on its own object.
        /// </summary>
        private static T Clickable<T>(string name, Transform parent, params object[] fields) where T : Component
        {
            var button = Btn(name, parent);
            // Any extra fields come first, and _button is appended last.
            return SceneKit.Add<T>(button.gameObject, fields.Concat(new object[] { "_button", button }).ToArray());
        }

        private static ToggleComponent Toggle(string name, Transform parent)
        {
            return Clickable<ToggleComponent>(name, parent);
        }

        /// <summary>
        /// A toggle whose check mark reads "on".
        /// </summary>
        private static ToggleComponent Switch(string name, Transform parent)
        {
            // The check mark is a child label that reads "on".
            var toggle = Toggle(name, parent);
            SceneKit.Set(toggle, "_checkMark", Label(name + "On", toggle.transform, "on").gameObject);
            return toggle;
        }

        private static Image Picture(string name, Transform parent)
        {
            var image = SceneKit.Add<Image>(name, parent);
            image.gameObject.AddComponent<Animator>();
            return image;
        }

        /// <summary>
        /// A full-screen image that catches taps.
        /// </summary>
        private static Image Blocker(string name, Transform parent)
        {
            // Position and size are taken from Screen only once, when the blocker is built: a 1080
            // by 1920 screen gives a 1080 × 1920 image centred at (540, 960).
            var image = SceneKit.Add<Image>(name, parent);
            image.rectTransform.position = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
            image.rectTransform.sizeDelta = new Vector2(Screen.width, Screen.height);
            return image;
        }

        private static TextMeshProUGUI Label(string name, Transform parent, string text = "")
        {
            // The text defaults to empty when none is given.
            var label = SceneKit.Add<TextMeshProUGUI>(name, parent);
            label.text = text;
            return label;
        }

        public static TextLocalizator Localized(string name, Transform parent, string key)
        {
            // The Text component sits on the same node as the TextMeshLocalizator and is created
            // before it; only the key is given here.
            var node = SceneKit.Node(name, parent);
            node.AddComponent<Text>();
            return SceneKit.Add<TextLocalizator>(node, "_key", key);
        }

        private static T Off<T>(T component) where T : Component
        {
            // Returns the same component, so the call can be nested inside field lists.
            component.gameObject.SetActive(false);
            return component;
        }
    }
}
