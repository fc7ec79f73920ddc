/*
 * Runs the screen-level UI around a game session: the start menu, the armor (helmet) window, the
 * purchase and piggy-bank reward windows, the currency and score labels, and the curtain and flash
 * effects. Start caches Animators and subscribes to purchase, window-close, daily-quest and
 * escape-key events, and OnDestroy removes the same handlers. Each frame, Update slides the armor
 * list toward a target set by CenterArmorWindowOnHelmet and redraws the coin label when
 * GameController.Coins changes. _activeArmorButton and _isArmorWindowOpen carry the highlighted
 * armor from ShowArmor through CheckArmor to HideArmor, BuyArmor or CloseArmor. Delayed steps run
 * through CoroutinesHolder, with their IEnumerator handles stored in fields so later calls can
 * stop them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts;
using Assets.Scripts.DailyQuests;
using Assets.Scripts.DailyQuests.Models;
using Assets.Scripts.Extentions;
using Assets.Scripts.Extentions.SecureTypes;
using Assets.Scripts.Game;
using Assets.Scripts.PremiumPacks;
using Assets.Scripts.UI;
using Assets.Scripts.Player.Followers;
using Assets.Scripts.Player.Weapons;
using Assets.Scripts.PushNotificationsSystem;
using Assets.Scripts.Services;
using Assets.Scripts.Tutorial;
using Assets.Scripts.UI.Components;
using Assets.Scripts.UI.Followers;
using Assets.Scripts.UI.Leaderboards;
using Assets.Scripts.UI.LockedChests;
using Assets.Scripts.UI.Tower;
using Assets.Scripts.UI.Weapons;
using Assets.Scripts.UI.Windows;
using Assets.Scripts.UI.Windows.RewardWindows;
using GameAnalyticsSDK;
using TMPro;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using PlayerPrefs = Assets.Scripts.Services.PlayerPrefs;

public class UIController : MonoBehaviour {

	#region Variables
	/// <summary>
	/// Set to true by ShowPurchaseWindow for a new armor, by ShowPiggyPurchaseWindow, and by
	/// GameStart under its session and play-count test. This class only ever sets it to true and
	/// never resets it.
	/// </summary>
	public static bool IsGoodRateButtonMoment { get; set; }

	[SerializeField]
	private ShopController _shopController;

	/// <summary>
	/// Index into GameController.CharacterList of the armor highlighted in the armor window.
	/// CheckArmor writes it, and SetNewArmor, HideArmor and BuyArmor act on it. It starts at 0.
	/// </summary>
	private int _activeArmorButton;

	public GameController GameController;

	public AdManager ADManager;

	public TextMeshProUGUI Score;

	/// <summary>
	/// The last coin total written to CoinCounter. Update compares it with GameController.Coins, so
	/// the label and the coin sound change only when the total changes.
	/// </summary>
	private int _counterCoins;

	public TextMeshProUGUI CoinCounter;

	public Image CoinImage;

	public AudioClip CoinSound;

	[SerializeField]
	private GameObject BotPanel;

	public TextMeshProUGUI TapText;
	public RectTransform TapTextTransform;

	public Button ArmorButton;

	public Button _kingsShopButton;

	private Animator _animKingChestStartScreenButton;
	private Animator _animArmorButton;
	[SerializeField]

	private Leaderboard _leaderboards;

	[SerializeField]
	private RectTransform _armorWindowContent;

	public GameObject ArmorWindow;
	[SerializeField]
	private Animator _armorWinAnim;
	[SerializeField]
	private TextLocalizator _selectedHelmetName;
	public Button ArmorWindowPlayButton;

	public List<Image> ArmorImages;

	[SerializeField]
	private Image[] _armorWindowAvailableWeaponsIcons;

	[SerializeField]
	private GameObject _purchaseProcessPopOver;

	public Button BuyArmorButton;
	public TextMeshProUGUI ArmorPrice;

	[SerializeField]
	private TextLocalizator _youFoundText;
	[SerializeField]
	private TextLocalizator _findName;

	public GameObject SettingsWindow;

	private Animator _settingsWinAnim;

	/// <summary>
	/// A static copy of _coinsTargetTransform's world position, refreshed on each physics step by
	/// FixedUpdate.
	/// </summary>
	public static Vector3 CoinsTargetPos;

	public TextLocalizator BestScore;

	public Button UpgradeTowerButton;

	private Animator _animUpgradeTowerButton;

	[SerializeField]
	private Transform _coinsTargetTransform;

	public GameObject PurchaseWindow;

	[SerializeField]
	private GameObject _purchaseWindowEquipButton;
	[SerializeField]
	private GameObject _purchaseWindowShareButton;
	[SerializeField]
	private GameObject _purchaseWindowCloseButton;

	[SerializeField]
	private Image[] _purchaseWindowAvailableWeaponsIcons;

	private Animator _animPurchaseWindow;

	public Image PurchasedArmor;

	public GameObject PurchasePiggyWindow;
	private Animator _animPurchasePiggyWindow;
	public Image PurchasedPiggy;
	private Animator _animPurchasedPiggy;

	[SerializeField]
	private Image[] _purchasePiggyWindowAvailableWeaponsIcons;

	[SerializeField]
	private KingsChestWindow _kingsChestWindow;

	public GameObject WeaponLine;
	private Animator _animWeapnLine;
	public TextLocalizator WeaponName;
	public Image WeaponIcon;

	public Image UnlockLine;
	private Animator _animUnlockLine;

	public Button CustomShareButton;

	public Image TopCurtain;
	private Animator _animTopCurtain;
	public Image BotCurtain;
	private Animator _animBotCurtain;

	[SerializeField]
	private Image _flashWindow;
	private Animator _animFlashWindow;

	[SerializeField]
	private GameOverScreen _gameOverScreen;
	[SerializeField]
	private StartMenuScreen _startMenuScreen;
	[SerializeField]
	private DailyQuestsWindow _dailyQuestsWindow;
	[SerializeField]
	private WeaponPalette _weaponPalette;
	[SerializeField]
	private AdRewardWindow _adRewardWindow;
	[SerializeField]
	private PiggyBankBonus _piggyBankBonus;
	/// <summary>
	/// One handle shared by ShowArmor, HideArmor and CloseArmor. Each passes it by ref to
	/// AfterNewAnimationComplete along with a callback that disables _armorWinAnim.
	/// </summary>
	[SerializeField]
	private IEnumerator _animatorWindowCoroutine;
	private bool _isArmorWindowOpen;
	/// <summary>
	/// The target anchored x of the armor list. Null means no slide is running; Update moves the
	/// list toward the value and sets it back to null on arrival.
	/// </summary>
	private float? _armorWindowXOffset;
	/// <summary>
	/// HelmetIconWidth and HelmetsSpacing are the slot width and gap that CenterArmorWindowOnHelmet
	/// uses to find a helmet's x position in the content.
	/// </summary>
	private const float HelmetIconWidth = 100f;
	private const float HelmetsSpacing = 50f;
	/// <summary>
	/// The delayed start-menu step scheduled by GameReset. HideStartMenu and GameStart stop it, so
	/// the menu cannot reappear once play has begun.
	/// </summary>
	private IEnumerator _showStartMenuCoroutinePointer;
	/// <summary>
	/// The timer that hides WeaponLine after FindingAppear. Reusing the handle lets a new find
	/// restart the two-second display.
	/// </summary>
	private IEnumerator _weaponLineCoroutinePointer;

    public GameObject Crown;
    public TextMeshProUGUI CrownsText;

    public GameObject Star;
    public TextMeshProUGUI StarsText;

    public GameObject CurrencyBack;

    [SerializeField]
    private ChestPanel _chestPanel;

    [SerializeField]
    private Image _buyButtonStar;

    [SerializeField]
    private TempOfferWindow _tempOfferWindow;

    [SerializeField]
    private TowerSpellInformationWindow _towerSpellInformationWindow;

    [SerializeField]
    private TowerPowerUpgradeNotification _towerPowerUpgradeNotification;

    [SerializeField]
    private FollowersWindow _followersWindow;

    [SerializeField]
    private ScrollInterface _scrollInterface;

    [SerializeField]
    private QuitDialog _quitDialog;

    [SerializeField]
    private Assets.Scripts.UI.Windows.ReleaseNotificationWindow _releaseNotificationWindow;

    [SerializeField]
    private Assets.Scripts.UI.Windows.ReleaseNotificationVkGroupWindow _releaseNotificationVkGroupWindow;

    public KingsChestWindow KingsChestWindow
    {
        get { return _kingsChestWindow; }
    }

    public PiggyBankBonus PiggyBankBonus
    {
        get { return _piggyBankBonus; }
    }

    public DailyQuestsWindow DailyQuestsWindow
    {
        get { return _dailyQuestsWindow; }
    }

    public TempOfferWindow TempOfferWindow
    {
        get { return _tempOfferWindow; }
    }

    public TowerSpellInformationWindow TowerSpellInformationWindow
    {
        get { return _towerSpellInformationWindow; }
    }

    public TowerPowerUpgradeNotification TowerPowerUpgradeNotification
    {
        get { return _towerPowerUpgradeNotification; }
    }

    public FollowersWindow FollowersWindow
    {
        get { return _followersWindow; }
    }

    public ScrollInterface ScrollInterface
    {
        get { return _scrollInterface; }
    }

    /// <summary>
    /// Gates HideStartMenu and HideStartMenuForArmor. ShowStartMenu, StartScreenIntro, IntroPause
    /// and UiActivator set it to true; only UiDeactivator sets it to false.
    /// </summary>
    public bool IsUiActive = true;
    #endregion

    #region Unity Event
    // Use this for initialization
    void Start()
    {
        // The Animators are fetched once here. Every Show/Hide method below calls Play on these
        // cached references, so none of them can run before Start.
        _settingsWinAnim = SettingsWindow.GetComponent<Animator>();
        _animPurchaseWindow = PurchaseWindow.GetComponent<Animator>();
        _animPurchasePiggyWindow = PurchasePiggyWindow.GetComponent<Animator>();
        _animPurchasedPiggy = PurchasedPiggy.GetComponent<Animator>();


        _animArmorButton = ArmorButton.GetComponent<Animator>();
        _animKingChestStartScreenButton = _kingsShopButton.GetComponent<Animator>();
        _animUpgradeTowerButton = UpgradeTowerButton.GetComponent<Animator>();
        _animWeapnLine = WeaponLine.GetComponent<Animator>();
        _animUnlockLine = UnlockLine.GetComponent<Animator>();
        _animTopCurtain = TopCurtain.GetComponent<Animator>();
        _animBotCurtain = BotCurtain.GetComponent<Animator>();
        _animFlashWindow = _flashWindow.GetComponent<Animator>();

        // These handlers only show and hide the purchase pop-over. OnDestroy removes each one, so
        // a destroyed controller is not called by the static Purchaser events.
        Purchaser.PurchaseStarted += PurchaserOnPurchaseStarted;
        Purchaser.PurchaseSucceeded += PurchaserOnPurchaseSucceeded;
        Purchaser.PurchaseFailed += PurchaserOnPurchaseFailed;
        _kingsChestWindow.Closed += KingsChestWindowOnClosed;
        _dailyQuestsWindow.Closed += ShowStartMenu;

        // Initialize runs after the window subscriptions. It may subscribe IsInitializedOnChanged
        // when daily quests are not ready yet.
        Initialize();

        InputManager.EscapeButtonPressed += InputManagerOnEscapeButtonPressed;

        // Release notices only apply after more than 50 sessions. With progress sync on, the first
        // notice is marked as shown and never appears. Once the first notice is marked, the second
        // window appears when its flag is unset and its stored next-display time has passed. The
        // default time is one day ago, so the first check passes; the time is then pushed two days
        // ahead. Otherwise the first notice is shown now and marked, so the next launch goes to
        // the second branch.
        if (GameSettings.GameSessionsAmount > 50)
        {
            if (GameData.ProgressSynchronization.GameProgressIsSyncActivated)
            {
                PlayerPrefs.SetBoolean("IsReleaseNotificationShown", true);
            }

            if (PlayerPrefs.GetBoolean("IsReleaseNotificationShown", false))
            {
                if (!PlayerPrefs.GetBoolean("IsReleaseNotificationVkGroupShown", false))
                {
                    if (PlayerPrefs.GetDateTime("ReleaseNotificationVkGroupNextDisplayTime", DateTime.Now.AddDays(-1)) < DateTime.Now)
                    {
                        PlayerPrefs.SetDateTime("ReleaseNotificationVkGroupNextDisplayTime", DateTime.Now.AddDays(2));
                        _releaseNotificationVkGroupWindow.Show();
                    }
                }
            }
            else
            {
                PlayerPrefs.SetBoolean("IsReleaseNotificationShown", true);
                _releaseNotificationWindow.Show();
            }
        }
    }

    /// <summary>
    /// Removes every handler Start attached. It also removes IsInitializedOnChanged, which stays
    /// attached when daily quests never finished initializing.
    /// </summary>
    private void OnDestroy()
    {
        Purchaser.PurchaseStarted -= PurchaserOnPurchaseStarted;
        Purchaser.PurchaseSucceeded -= PurchaserOnPurchaseSucceeded;
        Purchaser.PurchaseFailed -= PurchaserOnPurchaseFailed;
        DailyQuestsManager.IsInitialized.Changed -= IsInitializedOnChanged;
        _kingsChestWindow.Closed -= KingsChestWindowOnClosed;
        _dailyQuestsWindow.Closed -= ShowStartMenu;
        InputManager.EscapeButtonPressed -= InputManagerOnEscapeButtonPressed;
    }
    #endregion

    /// <summary>
    /// The daily quests window is initialized now if DailyQuestsManager.IsInitialized already holds
    /// true; otherwise it waits for the Changed event. The leaderboards and followers windows are
    /// always initialized here.
    /// </summary>
    void Initialize()
    {
        _leaderboards.Initialize();
        if (DailyQuestsManager.IsInitialized)
            _dailyQuestsWindow.Initialize();
        else
            DailyQuestsManager.IsInitialized.Changed += IsInitializedOnChanged;
        FollowersWindow.Initialize();
    }

    /// <summary>
    /// Ignores false values. On the first true it detaches itself before initializing, so
    /// _dailyQuestsWindow.Initialize runs only once through this path.
    /// </summary>
    private void IsInitializedOnChanged(bool isInitialized)
    {
        if (isInitialized)
        {
            DailyQuestsManager.IsInitialized.Changed -= IsInitializedOnChanged;
            _dailyQuestsWindow.Initialize();
        }
    }

    /// <summary>
    /// If the kings chest window closes while the game is over, the game-over screen is asked to
    /// activate again.
    /// </summary>
    private void KingsChestWindowOnClosed(Window window)
    {
        if (GameController.isGameOver)
            GameOver();
    }

    private void InputManagerOnEscapeButtonPressed()
    {
        _quitDialog.Show();
    }

    /// <summary>
    /// The pop-over stays up from the start of a store purchase until the purchase succeeds or
    /// fails.
    /// </summary>
    private void PurchaserOnPurchaseStarted(string productId)
    {
        _purchaseProcessPopOver.SetActive(true);
    }

    private void PurchaserOnPurchaseSucceeded(Product product)
    {
        _purchaseProcessPopOver.SetActive(false);
    }

    private void PurchaserOnPurchaseFailed(Product product, PurchaseFailureReason purchaseFailureReason)
    {
        _purchaseProcessPopOver.SetActive(false);
    }

    /// <summary>
    /// Each frame, the list moves 3000 units per second toward the target and snaps when the next
    /// step would pass it. For example, from x=0 toward -450 at deltaTime 0.05, the steps are -150
    /// and -300; the next step gives -450, which is not greater than -450, so the list snaps there
    /// and the target is cleared.
    /// </summary>
    void Update()
    {
        if (_armorWindowXOffset != null)
        {
            if (_armorWindowContent.anchoredPosition.x > _armorWindowXOffset.Value)
            {
                float offsetX = _armorWindowContent.anchoredPosition.x - 3000 * Time.deltaTime;
                if (offsetX > _armorWindowXOffset.Value)
                    _armorWindowContent.anchoredPosition = new Vector2(offsetX,
                        _armorWindowContent.anchoredPosition.y);
                else
                {
                    _armorWindowContent.anchoredPosition = new Vector2(_armorWindowXOffset.Value,
                        _armorWindowContent.anchoredPosition.y);
                    _armorWindowXOffset = null;
                }
            }
            else
            {
                float offsetX = _armorWindowContent.anchoredPosition.x + 3000 * Time.deltaTime;
                if (offsetX < _armorWindowXOffset.Value)
                    _armorWindowContent.anchoredPosition = new Vector2(offsetX,
                        _armorWindowContent.anchoredPosition.y);
                else
                {
                    _armorWindowContent.anchoredPosition = new Vector2(_armorWindowXOffset.Value,
                        _armorWindowContent.anchoredPosition.y);
                    _armorWindowXOffset = null;
                }
            }
        }

        // Totals below 10000 are shown in full. Larger totals are shown as whole thousands plus "
        // K", so 12345 becomes "12 K". Because _counterCoins starts at 0, a nonzero total triggers
        // one label update and one sound on the first frame. The sound also plays when the total
        // goes down.
        if (_counterCoins != GameController.Coins)
        {
            if (GameController.Coins < 10000)
                CoinCounter.text = string.Empty + GameController.Coins;
            else
                CoinCounter.text = string.Empty + Mathf.Floor(GameController.Coins / 1000) + " K";

            _counterCoins = (int)GameController.Coins;

            if (!GameData.Settings.IsSoundsTurnedOff)
                GetComponent<AudioSource>().PlayOneShot(CoinSound);
        }
    }

    /// <summary>
    /// The position is copied here, on the physics tick, rather than in Update.
    /// </summary>
    void FixedUpdate()
    {
        CoinsTargetPos = _coinsTargetTransform.position;
    }

    /// <summary>
    /// Does nothing if the highlighted armor is already the current character. Otherwise it records
    /// the highlighted armor as used, makes it current and resets the game through
    /// GameController.GameReset.
    /// </summary>
    public void SetNewArmor()
    {
        if (GameController.CurCharIndex != _activeArmorButton)
        {
            GameData.Characters.Use(GameController.CharacterList[_activeArmorButton].Id);
            GameController.CurCharIndex = _activeArmorButton;
            GameController.GameReset();
        }
    }

    public IEnumerable<Image> ArmorWindowHelmets
    {
        get { return ArmorImages; }
    }

    /// <summary>
    /// Works out the list offset that puts helmet helmetIndex near the middle of the viewport, then
    /// clamps it so the list never scrolls past either end. Example: viewport 800, index 3, content
    /// 1200: 400-400-150 = -150, inside [-400, 0], so x = -150. With immediately=false only the
    /// target is stored and Update animates the slide.
    /// </summary>
    public void CenterArmorWindowOnHelmet(int helmetIndex, bool immediately = true)
    {
        float parentWidth = _armorWindowContent.transform.parent.GetComponent<RectTransform>().rect.width;
        float rectWidth = _armorWindowContent.rect.width;
        float x = Mathf.Clamp((parentWidth / 2) - (HelmetIconWidth * (helmetIndex + 1)) - (HelmetsSpacing * helmetIndex),
            parentWidth - rectWidth, 0);

        if (immediately)
        {
            _armorWindowContent.anchoredPosition = new Vector2(x, _armorWindowContent.anchoredPosition.y);
        }
        else
        {
            _armorWindowXOffset = x;
        }
    }


    /// <summary>
    /// Marks the window open and refreshes the availability and CharactersToPlay flags. It then
    /// plays the BotPanel rollout, centers the list on the current character and fills each helmet
    /// slot. GameController.CharacterList, AvailableArmors and CharactersToPlay must each have at
    /// least ArmorImages.Count entries.
    /// </summary>
    public void ShowArmor()
    {
        _isArmorWindowOpen = true;

        GameController.ArmorAvlCheck();
        GameController.CharactersToPlaySet();

        BotPanel.GetComponent<Animator>().Play("ArmorRollout");
        CenterArmorWindowOnHelmet(GameController.CurCharIndex, true);

        for (int i = 0; i < ArmorImages.Count; i++)
        {
            ArmorImages[i].GetComponent<Image>().sprite = GameController.CharacterList[i].PreviewSprite;
            ArmorImages[i].GetComponent<Image>().SetNativeSize();

            // For an unavailable armor, child 0 is activated and the icon gets the grayscale
            // material. For an owned armor, child 0 is hidden, the child 2 ArmorStars shows the
            // star count and the default material is used.
            if (!GameController.AvailableArmors[i])
            {
                ArmorImages[i].transform.GetChild(0).gameObject.SetActive(true);
                ArmorImages[i].GetComponent<Image>().material = GameSettings.UIGrayscaleMaterial;
            }
            else
            {
                // The star count is read from PlayerPrefs under the character Id, the same key
                // GameStart checks.
                int characterStars = PlayerPrefs.GetInt(GameController.CharacterList[i].Id, 0);

                // Owned armor always shows at least 1 star, and play counts above 5 are shown as 5.
                if (characterStars == 0)
                {
                    characterStars = 1;
                }

                if (characterStars > 5)
                {
                    characterStars = 5;
                }

                ArmorImages[i].transform.GetChild(0).gameObject.SetActive(false);
                ArmorImages[i].transform.GetChild(2).gameObject.GetComponent<ArmorStars>().ShowStars(characterStars);
                ArmorImages[i].GetComponent<Image>().material = GameSettings.UIDefaultMaterial;
            }

            // Child 1 of each slot is shown or hidden to match that armor's CharactersToPlay flag.
            ArmorImages[i].transform.GetChild(1).gameObject.SetActive(GameController.CharactersToPlay[i]);
        }

        ArmorWindow.SetActive(true);

        _armorWinAnim.enabled = true;
        _armorWinAnim.Play("WindowAppear");
        CoroutinesHolder.AfterNewAnimationComplete(ref _animatorWindowCoroutine, _armorWinAnim, () => { _armorWinAnim.enabled = false; });

        // CheckArmor is given the current index. If _activeArmorButton already equals it, only the
        // weapon icons are refreshed and the buttons keep their previous state.
        _selectedHelmetName.SetLocalizationKey(GameController.CharacterList[GameController.CurCharIndex].Name);
        CheckArmor(GameController.CurCharIndex);
    }

    /// <summary>
    /// Fills the weapon icons from the character's AvailableWeaponTypes, with None filtered out.
    /// Icon slots past that count keep their old sprites, and the array needs at least as many
    /// slots as weapons. After that, a change of highlighted armor swaps in the Play or Buy button
    /// and updates the name and the fitted preview.
    /// </summary>
    public void CheckArmor(int characterIndex)
    {
        List<WeaponType> weapons = GameController.CharacterList[characterIndex].AvailableWeaponTypes.Where(t => t != WeaponType.None).ToList();
        for (int i = 0; i < weapons.Count; i++)
        {
            _armorWindowAvailableWeaponsIcons[i].sprite = WeaponsData.GetElement(weapons[i]).WeaponPaletteIcon;
        }

        // Re-selecting the same armor skips the button setup and the price lookup.
        if (_activeArmorButton == characterIndex)
        {
            return;
        }

        ArmorWindowPlayButton.gameObject.SetActive(false);
        BuyArmorButton.gameObject.SetActive(false);
        _buyButtonStar.gameObject.SetActive(false);
        _activeArmorButton = characterIndex;

        _selectedHelmetName.SetLocalizationKey(GameController.CharacterList[characterIndex].Name);
        // Shows the character on the hero for preview only. HideArmor commits the choice, and
        // HideArmor or CloseArmor restores the previous look.
        GameController.CharacterFitting(characterIndex);

        if (GameController.AvailableArmors[characterIndex])
        {
            ArmorWindowPlayButton.gameObject.SetActive(true);
            BuyArmorButton.gameObject.SetActive(false);
        }
        else
        {
            BuyArmorButton.gameObject.SetActive(true);
            ArmorWindowPlayButton.gameObject.SetActive(false);
            // red_dragon_armor is priced at 300 Stars, with a star icon on the Buy button. Every
            // other armor is priced by the store product whose id equals the character Id.
            if (GameController.Instance.CharacterList[characterIndex].Id == "red_dragon_armor")
            {
                _buyButtonStar.gameObject.SetActive(true);
                ArmorPrice.text = "300";
            }

            else
            {
                string productId = GameController.Instance.CharacterList[characterIndex].Id;
                // If the store is not ready, ArmorPrice shows no price, not the one shown before.
                ArmorPrice.text = string.Empty;
                if (Purchaser.Instance.IsInitialized())
                {
                    Product product = Purchaser.StoreController.products.WithID(productId);
                    if (product == null)
                    {
                        Debug.LogError("Unable to find product with Id: " + productId);
                        // A product that is missing is logged, and ArmorPrice stays empty.
                        return;
                    }

                    ArmorPrice.text = product.metadata.localizedPriceString;
                }
            }
        }
    }

    /// <summary>
    /// Returns early unless the window is open, so callers such as ShowPurchaseWindow can call it
    /// without checking. An owned armor that differs from the current one is committed: any test
    /// drive is stopped first, the index is saved under "CurCharIndex", and the armor's to-play
    /// flag is cleared. CharsToPlayCount is decremented but never goes below 0. An unowned
    /// highlighted armor only restores the current character's look.
    /// </summary>
    public void HideArmor()
    {
        if (!_isArmorWindowOpen)
            return;

        if (GameController.AvailableArmors[_activeArmorButton])
        {
            if (GameController.CurCharIndex != _activeArmorButton)
            {
                if (GameData.Characters.IsTestDriveActive)
                    GameController.StopTestDrive();

                GameData.Characters.Use(GameController.CharacterList[_activeArmorButton].Id);
                GameController.CurCharIndex = _activeArmorButton;
                PlayerPrefs.SetInt("CurCharIndex", _activeArmorButton);
                if (GameController.CharactersToPlay[_activeArmorButton])
                {
                    GameController.CharactersToPlay[_activeArmorButton] = false;

                    if (GameController.CharsToPlayCount > 0)
                        GameController.CharsToPlayCount--;
                }
            }
        }
        else
        {
            GameController.CharacterFitting(GameController.CurCharIndex);
        }

        _isArmorWindowOpen = false;

        _armorWinAnim.enabled = true;
        _armorWinAnim.Play("WindowHide");
        CoroutinesHolder.AfterNewAnimationComplete(ref _animatorWindowCoroutine, _armorWinAnim, () => { _armorWinAnim.enabled = false; });

        BotPanel.GetComponent<Animator>().Play("ArmorRolldown");
        Debug.Log("HideArmor");
    }

    /// <summary>
    /// Closes the window without committing the highlighted armor and restores the current
    /// character's look.
    /// </summary>
    public void CloseArmor()
    {
        // Unlike HideArmor, this has no open-window check, so it plays the hide animation and
        // rolls down BotPanel even when the window is already closed.
        _isArmorWindowOpen = false;
        _armorWinAnim.enabled = true;
        _armorWinAnim.Play("WindowHide");
        CoroutinesHolder.AfterNewAnimationComplete(ref _animatorWindowCoroutine, _armorWinAnim, () => { _armorWinAnim.enabled = false; });

        GameController.CharacterFitting(GameController.CurCharIndex);
        BotPanel.GetComponent<Animator>().Play("ArmorRolldown");
    }

    /// <summary>
    /// The panel is activated before "Appear" is played. RolloutBotPanel, RolldownBotPanel and
    /// HideBotPanel only play states on the panel's Animator.
    /// </summary>
    public void ShowBotPanel()
    {
        BotPanel.SetActive(true);
        BotPanel.GetComponent<Animator>().Play("Appear");
    }

    public void RolloutBotPanel()
    {
        BotPanel.GetComponent<Animator>().Play("Rollout");
    }

    public void RolldownBotPanel()
    {
        BotPanel.GetComponent<Animator>().Play("Rolldown");
    }

    /// <summary>
    /// Also hides the star and crown counters. The coin counter stays visible.
    /// </summary>
    public void HideBotPanel()
    {
        BotPanel.GetComponent<Animator>().Play("Hide");

        Star.gameObject.SetActive(false);
        StarsText.gameObject.SetActive(false);
        Crown.gameObject.SetActive(false);
        CrownsText.gameObject.SetActive(false);
    }

    /// <summary>
    /// Works through a fixed order and stops at the first branch that applies. First, a true
    /// followers check resets the intro flags and reopens input without building the menu. Next, a
    /// due temp offer is shown. Then, if daily quests were already shown or none are available, the
    /// full menu is built. Otherwise the quests window opens once; its Closed event calls this
    /// method again, and the menu branch runs then.
    /// </summary>
    public void ShowStartMenu()
    {
        if (FollowersManager.Instance.CheckFollowers())
        {
            GameController.Instance.IsIntroPlayed = false;
            GameController.Instance.IsIntroPlaying = false;
            GameController.Instance.IsIntroPause = false;

            IsUiActive = true;
            GameController.IsGoButtonActive = true;
            return;
        }

        IsUiActive = true;

        // UnbiasedTime is the clock here, and the next showing is pushed
        // GameSettings.TempOfferWindowDisplayTimeOffset seconds ahead. The offer therefore appears
        // at most once per interval.
        if (PremiumPackManager.Instance.CurrentPremiumPack.Value == PremiumPackManager.TempOffer && GameData.PremiumPacks.NextTempOfferShowTime <= UnbiasedTime.Instance.Now())
        {
            GameData.PremiumPacks.NextTempOfferShowTime = UnbiasedTime.Instance.Now().AddSeconds(GameSettings.TempOfferWindowDisplayTimeOffset);
            _tempOfferWindow.Show();
            return;
        }


        if (DailyQuestsWindow.WasDisplayed || !DailyQuestsManager.AreQuestsAvailable)
        {
            GameController.CharactersToPlaySet();

            TapText.gameObject.SetActive(true);
            CurrencyBack.gameObject.SetActive(true);

            // Example: in session 3, with the free locked chest unused and every chest slot Empty,
            // the value is false, so the armor button and BotPanel are hidden. From session 5 it
            // is always true.
            bool showExtraButtons =
                GameSettings.GameSessionsAmount >= 5 ||  
                GameData.Tutorial.IsFreeLockedChestUsed ||
                _chestPanel.Slots.Any(s => s.State.Value != ChestSlot.SlotState.Empty);

            if (showExtraButtons)
            {
                ShowBotPanel();

                ArmorButton.gameObject.SetActive(true);
                _animArmorButton.Play("Appearance");

                if (GameController.CharsToPlayCount > 0)
                {
                    _animArmorButton.Play("Blinking");
                }
                else
                {
                    _animArmorButton.Play("Idle");
                }

                UpgradeTowerButton.gameObject.SetActive(true);

                _animUpgradeTowerButton.Play("Appearance");
                // The tower button can only be pressed from GameSettings.TowerUnlockRound sessions
                // on. When it cannot be pressed, its child Image named "Icon" is tinted gray; if
                // no such child exists, nothing is tinted.
                UpgradeTowerButton.interactable = GameSettings.GameSessionsAmount >= GameSettings.TowerUnlockRound;

                Image towerUpgradeButtonIcon =
                    UpgradeTowerButton.GetComponentsInChildren<Image>().FirstOrDefault(image => image.name == "Icon");
                if (towerUpgradeButtonIcon != null)
                    towerUpgradeButtonIcon.color = UpgradeTowerButton.interactable
                        ? Color.white
                        : new Color(0.7529412f, 0.7529412f, 0.7529412f, 1f);


                // Blinks only below the maximum tower level and when Stars are strictly greater
                // than the next level's price. With Stars of 100 and a price of 100, the button
                // keeps its Appearance state.
                if (GameData.Tower.CurrentLevel < GameData.Tower.MaxLevel && GameData.Resources.Stars >
                    GameData.Tower.GetLevelUpgradePrice(GameData.Tower.CurrentLevel))
                {
                    _animUpgradeTowerButton.Play("Blinking");
                }

                _kingsShopButton.gameObject.SetActive(true);
                _animKingChestStartScreenButton.Play("Appearance");

                // The kings shop button blinks once GameData.NextGiftTime has passed.
                if (GameData.NextGiftTime < UnbiasedTime.Instance.Now())
                {
                    _animKingChestStartScreenButton.Play("Blinking");
                }
                else
                {
                    _animKingChestStartScreenButton.Play("Idle");
                }
            }
            else
            {
                ArmorButton.gameObject.SetActive(false);
                HideBotPanel();
            }

            // Uses the same tests as showExtraButtons without the session count, so an occupied
            // chest slot shows the chest panel from the first session.
            if (GameData.Tutorial.IsFreeLockedChestUsed || _chestPanel.Slots.Any(s => s.State.Value != ChestSlot.SlotState.Empty))
            {
                _chestPanel.ShowChestsPanel();
            }

            CoinCounter.gameObject.SetActive(true);
            CoinImage.gameObject.SetActive(true);

            Star.gameObject.SetActive(true);
            StarsText.gameObject.SetActive(true);
            Crown.gameObject.SetActive(true);
            CrownsText.gameObject.SetActive(true);


            BestScore.gameObject.SetActive(true);
            BestScore.SetParams(GameData.Highscore);

            // Delayed slightly, presumably past this frame's layout.
            MonoSingleton<CoroutinesHolder>.Instance.AfterSeconds(0.01f, () => HeartsPanel.Instance.Show());

            _startMenuScreen.Show(showExtraButtons);
        }
        else
        {
            // WasDisplayed is set before Show. When the window's Closed event calls ShowStartMenu
            // again, the menu branch runs instead of reopening the quests window.
            DailyQuestsWindow.WasDisplayed = true;
            DailyQuestsWindow.Show(true);
            ShowBotPanel();
        }


    }

    /// <summary>
    /// Sets up the intro state: the start screen and tap text are shown, and the kings shop, armor
    /// and tower buttons are hidden.
    /// </summary>
    public void StartScreenIntro()
    {
        _startMenuScreen.gameObject.SetActive(true);
        TapText.gameObject.SetActive(true);
        _kingsShopButton.gameObject.SetActive(false);
        ArmorButton.gameObject.SetActive(false);
        UpgradeTowerButton.gameObject.SetActive(false);
        IsUiActive = true;
        GameController.IsGoButtonActive = true;
    }

    public void ShowCoins()
    {
        CoinCounter.gameObject.SetActive(true);
        CoinImage.gameObject.SetActive(true);
    }

    public void HideStartMenu()
    {
        // The pending start-menu step is stopped before the IsUiActive check, so it is cancelled
        // even when the rest of the method returns early.
        CoroutinesHolder.Stop(ref _showStartMenuCoroutinePointer);

        if (!IsUiActive)
            return;

        // Disappearance is played only on buttons that are showing, while the kings shop button
        // always gets it.
        if (ArmorButton.IsActive())
            _animArmorButton.Play("Disappearance");

        TapText.gameObject.SetActive(false);

        if (UpgradeTowerButton.gameObject.activeSelf)
            _animUpgradeTowerButton.Play("Disappearance");

        BestScore.gameObject.SetActive(false);

        _startMenuScreen.Hide();

        _animKingChestStartScreenButton.Play("Disappearance");
        _chestPanel.HideChestsPanel();
        HeartsPanel.Instance.Hide();
    }

    /// <summary>
    /// Unlike HideStartMenu, this leaves the pending start-menu step, the chest panel and the
    /// hearts panel alone, and it calls TempHide on the start screen instead of Hide.
    /// </summary>
    public void HideStartMenuForArmor()
    {
        if (!IsUiActive)
            return;

        if (ArmorButton.IsActive())
            _animArmorButton.Play("Disappearance");

        if (UpgradeTowerButton.gameObject.activeSelf)
            _animUpgradeTowerButton.Play("Disappearance");

        _animKingChestStartScreenButton.Play("Disappearance");

        TapText.gameObject.SetActive(false);

        BestScore.gameObject.SetActive(false);

        _startMenuScreen.TempHide();
    }

    /// <summary>
    /// GameStart schedules this two seconds later, after the disappear animations have had time to
    /// play, and it then deactivates the objects outright.
    /// </summary>
    public void DeactivateStartMenu()
    {
        ArmorButton.gameObject.SetActive(false);
        UpgradeTowerButton.gameObject.SetActive(false);
        _kingsShopButton.gameObject.SetActive(false);
        _startMenuScreen.Hide(true);
        BotPanel.SetActive(false);
    }

    public void ShowSettings()
    {
        SettingsWindow.gameObject.SetActive(true);
        _settingsWinAnim.Play("DropDown");
    }

    /// <summary>
    /// If the game is paused, it unpauses by restoring Time.timeScale to 1. Otherwise it calls
    /// GameOver.
    /// </summary>
    public void HideSettings()
    {
        SettingsWindow.gameObject.SetActive(false);
        if (GameController.IsGamePaused)
        {
            GameController.IsGamePaused = false;
            Time.timeScale = 1;
        }
        else
            GameOver();
    }

    public void GameOver()
    {
        _gameOverScreen.TryToActivate();
    }

    /// <summary>
    /// Shows the revive offer along with the full currency panel: the background, coins, stars and
    /// crowns.
    /// </summary>
    public void OfferRevive()
    {
        _gameOverScreen.OfferRevive();

        CurrencyBack.gameObject.SetActive(true);

        CoinCounter.gameObject.SetActive(true);
        CoinImage.gameObject.SetActive(true);

        Star.gameObject.SetActive(true);
        StarsText.gameObject.SetActive(true);
        Crown.gameObject.SetActive(true);
        CrownsText.gameObject.SetActive(true);
    }

    /// <summary>
    /// Hides the background, stars and crowns but keeps the coin counter. HideAllCurrencyPanel also
    /// hides the coins, and ShowCurrencyPanel undoes it.
    /// </summary>
    public void HideCurrencyPanel()
    {
        CurrencyBack.gameObject.SetActive(false);

        Star.gameObject.SetActive(false);
        StarsText.gameObject.SetActive(false);
        Crown.gameObject.SetActive(false);
        CrownsText.gameObject.SetActive(false);
    }

    public void HideAllCurrencyPanel()
    {
        CurrencyBack.gameObject.SetActive(false);

        CoinCounter.gameObject.SetActive(false);
        CoinImage.gameObject.SetActive(false);

        Star.gameObject.SetActive(false);
        StarsText.gameObject.SetActive(false);
        Crown.gameObject.SetActive(false);
        CrownsText.gameObject.SetActive(false);
    }

    public void ShowCurrencyPanel()
    {
        CurrencyBack.gameObject.SetActive(true);

        CoinCounter.gameObject.SetActive(true);
        CoinImage.gameObject.SetActive(true);

        Star.gameObject.SetActive(true);
        StarsText.gameObject.SetActive(true);
        Crown.gameObject.SetActive(true);
        CrownsText.gameObject.SetActive(true);
    }

    public void HideGameOverMenu()
    {
        Score.gameObject.SetActive(false);
        BestScore.gameObject.SetActive(false);
        _gameOverScreen.Hide();
    }

    /// <summary>
    /// Overlays are hidden immediately (Hide(true)) and input is reopened. After 0.3 s, an open
    /// temp offer is closed and nothing else is shown; otherwise completed daily quests open the
    /// quests window, and failing that the start menu is built. The delay is stored in
    /// _showStartMenuCoroutinePointer, so HideStartMenu and GameStart can cancel it.
    /// </summary>
    public void GameReset()
    {
        _gameOverScreen.Hide(true);
        SettingsWindow.gameObject.SetActive(false);
        _adRewardWindow.Hide(true);
        _kingsChestWindow.Hide(true);
        GameController.IsGoButtonActive = true;

        CoroutinesHolder.AfterSeconds(ref _showStartMenuCoroutinePointer, 0.3f, () =>
        {
            if (_tempOfferWindow.gameObject.activeSelf)
            {
                _tempOfferWindow.Hide(true);
                return;
            }
            if (_dailyQuestsWindow.ViewModels.Any(m => m.IsComplete))
            {
                DailyQuestsWindow.WasDisplayed = true;
                DailyQuestsWindow.Show(true);
                ShowBotPanel();
            }
            else
            {
                ShowStartMenu();
            }
        });

        if (ScoreScript.Instance != null)
            ScoreScript.Instance.GameRestart();

        Score.gameObject.SetActive(false);
    }

    /// <summary>
    /// Hides the start-menu elements now. BotPanel is hidden after 0.2 s and the start menu is
    /// deactivated after 2 s, once the animations have played. The score label stays hidden during
    /// the tutorial.
    /// </summary>
    public void GameStart()
    {
        MonoSingleton<CoroutinesHolder>.Instance.AfterSeconds(0.2f, () =>
        {
            HideBotPanel();
        });

        if (ArmorButton.IsActive())
            _animArmorButton.Play("Disappearance");

        TapText.gameObject.SetActive(false);

        if (UpgradeTowerButton.gameObject.activeSelf)
            _animUpgradeTowerButton.Play("Disappearance");

        BestScore.gameObject.SetActive(false);

        if (!GameController.IsTutorial)
            Score.gameObject.SetActive(true);

        ArmorWindow.SetActive(false);

        MonoSingleton<CoroutinesHolder>.Instance.AfterSeconds(2, DeactivateStartMenu);

        CoroutinesHolder.Stop(ref _showStartMenuCoroutinePointer);
        // A rate moment is flagged after more than 10 sessions when the stored count for the
        // current character's Id is 0.
        if (GameSettings.GameSessionsAmount > 10 && PlayerPrefs.GetInt(GameController.PlayerCharacter.Id, 0) == 0)
        {
            IsGoodRateButtonMoment = true;
        }
        _startMenuScreen.Hide();

        Crown.gameObject.SetActive(false);
        CrownsText.gameObject.SetActive(false);
        Star.gameObject.SetActive(false);
        StarsText.gameObject.SetActive(false);
        CurrencyBack.gameObject.SetActive(false);

        _animKingChestStartScreenButton.Play("Disappearance");
        _chestPanel.HideChestsPanel();
        HeartsPanel.Instance.Hide();
    }

    #region Value

    /// <summary>
    /// Only changes GameController.Coins; the next Update redraws the label and plays the coin
    /// sound.
    /// </summary>
    public static void AddCoin(int CoinsNum)
    {
        GameController.Coins += CoinsNum;
    }

    /// <summary>
    /// Does nothing for WeaponType.None and logs a missing data entry. Otherwise it shows the
    /// weapon's name and icon on WeaponLine and hides the line after 2 s.
    /// </summary>
    public void FindingAppear(WeaponType weaponType)
    {
        if (weaponType == WeaponType.None)
            return;

        WeaponsData.DataContainer weaponData = WeaponsData.GetElement(weaponType);

        if (weaponData == null)
        {
            Debug.LogError(string.Format("WeaponData for weapon type '{0}' not found!", weaponType));
            return;
        }

        WeaponName.SetLocalizationKey(weaponData.LocalizationKey);
        WeaponIcon.sprite = weaponData.WeaponAcquisitionIcon;

        WeaponLine.gameObject.SetActive(true);
        _animWeapnLine.Play("Appear");
        CoroutinesHolder.AfterSeconds(ref _weaponLineCoroutinePointer, 2, () => { WeaponLine.SetActive(false); });
    }
    #endregion

    #region Event Trigger

    /// <summary>
    /// An unowned red_dragon_armor costs 300 Stars. With 250 Stars, the not-enough screen opens and
    /// nothing is taken; with 320, 300 are spent, leaving 20, and the armor is given. Every other
    /// case goes to the store, using the character Id as the product id and "Armor_Window" as the
    /// source.
    /// </summary>
    public void BuyArmor()
    {
        if (MonoSingleton<GameController>.Instance.CharacterList[_activeArmorButton].Id == "red_dragon_armor" &&
            !GameController.AvailableArmors[_activeArmorButton])
        {
            if (GameData.Resources.Stars.Value < 300)
            {
                MonoSingleton<NotEnoughCrownsScreen>.Instance.Appear(ResourceType.Stars);
                return;
            }

            GameData.Resources.Stars.Value -= 300;
            ItemsManager.Instance.GiveArmor(_activeArmorButton, true, "Shop");
        }
        else
        {
            MonoSingleton<Purchaser>.Instance.BuyProductId(GameController.CharacterList[_activeArmorButton].Id, "Armor_Window");
        }
    }

    /// <summary>
    /// After 2 s the equip button appears. Share and close appear too, except during the Helmets
    /// tutorial stage, where only equip is offered.
    /// </summary>
    private void ShowPurchaseWindowButtons()
    {
        MonoSingleton<CoroutinesHolder>.Instance.AfterSeconds(2, () =>
        {
            _purchaseWindowEquipButton.SetActive(true);

            if (GameData.TutorialStage != TutorialStage.Helmets)
            {
                _purchaseWindowShareButton.SetActive(true);
                _purchaseWindowCloseButton.SetActive(true);
            }


        });
    }

    private void HidePurchaseWindowButtons()
    {
        _purchaseWindowEquipButton.SetActive(false);
        _purchaseWindowShareButton.SetActive(false);
        _purchaseWindowCloseButton.SetActive(false);
    }

    /// <summary>
    /// Closes the shop, the armor window, the menus and all currency labels before showing the
    /// window. Sound cues are scheduled at 0.45, 0.57, 0.8 and 1 s to line up with the drop-down.
    /// _isNew chooses the heading and, when true, flags a rate moment.
    /// </summary>
    public void ShowPurchaseWindow(int _armorIndex, bool _isNew)
    {
        if (_shopController.IsOpen)
            _shopController.HideShop(true);

        HideArmor();
        HideStartMenu();
        HideGameOverMenu();
        HideAllCurrencyPanel();

        PurchaseWindow.gameObject.SetActive(true);

        ShowPurchaseWindowButtons();

        MonoSingleton<CoroutinesHolder>.Instance.AfterSeconds(0.45f, () =>
        {
            UiAudioManager.Instance.PlayPurchaseWindow1();
        });
        MonoSingleton<CoroutinesHolder>.Instance.AfterSeconds(0.57f, () =>
        {
            UiAudioManager.Instance.PlayPurchaseWindow2();
        });
        MonoSingleton<CoroutinesHolder>.Instance.AfterSeconds(0.8f, () =>
        {
            UiAudioManager.Instance.PlayPurchaseWindow2();
        });
        MonoSingleton<CoroutinesHolder>.Instance.AfterSeconds(1f, () =>
        {
            UiAudioManager.Instance.PlayPurchaseWindow2();
        });
        _animPurchaseWindow.Play("DropDown");

        PurchasedArmor.GetComponent<Image>().sprite = GameController.CharacterList[_armorIndex].PreviewSprite;
        PurchasedArmor.GetComponent<Image>().SetNativeSize();
        if (_isNew)
        {
            _youFoundText.SetLocalizationKey("You Found");
            IsGoodRateButtonMoment = true;
        }
        else
        {
            _youFoundText.SetLocalizationKey("Already in the collection");
        }

        _findName.SetLocalizationKey(GameController.CharacterList[_armorIndex].Name);

        // The same icon fill as CheckArmor: _purchaseWindowAvailableWeaponsIcons needs a slot for
        // each weapon other than None.
        List<WeaponType> weapons = GameController.CharacterList[_armorIndex].AvailableWeaponTypes.Where(t => t != WeaponType.None).ToList();
        for (int i = 0; i < weapons.Count; i++)
        {
            _purchaseWindowAvailableWeaponsIcons[i].sprite = WeaponsData.GetElement(weapons[i]).WeaponPaletteIcon;
        }
    }

    /// <summary>
    /// Hides the window, which may rebuild the start menu, and reopens the UI. If the game is over,
    /// both GameController and this UI are reset.
    /// </summary>
    public void OnClosePurchaseWindowClicked()
    {
        HidePurchaseWindow();
        UiActivator();

        UiAudioManager.Instance.PlayButtonClick();
        UiAudioManager.Instance.PlayWindowDisappear();

        if (GameController.isGameOver)
        {
            GameController.GameReset();
            GameReset();
        }
    }

    /// <summary>
    /// Equips the last item given through ItemsManager. After a game over it resets everything;
    /// otherwise it applies the hero in place.
    /// </summary>
    public void OnEquipButtonClicked()
    {
        HidePurchaseWindow();
        GameController.ItemsManager.EquipLast();
        UiAudioManager.Instance.PlayButtonClick();
        UiAudioManager.Instance.PlayWindowDisappear();

        if (GameController.isGameOver)
        {
            GameController.GameReset();
            GameReset();
        }
        else
            GameController.SetHero();
    }

    /// <summary>
    /// If GameController.IsArmorWindowEneble is set, the camera zooms out from the hero and the
    /// level's _isGameOver flag is cleared; otherwise the start menu is rebuilt. The buttons are
    /// hidden again so ShowPurchaseWindowButtons can reveal them for the next purchase.
    /// </summary>
    public void HidePurchaseWindow()
    {
        PurchaseWindow.gameObject.SetActive(false);

        if (GameController.IsArmorWindowEneble)
        {
            GameController.LevelController.ZoomOutHero();
            GameController.LevelController._isGameOver = false;
        }
        else
            ShowStartMenu();

        HidePurchaseWindowButtons();
    }

    /// <summary>
    /// Grants the character at index 1 of CharacterList, so the list needs at least two entries. It
    /// unlocks the character, logs it to GameAnalytics, marks it available, makes it current and
    /// flags a rate moment. The 20000 bonus coins are added to both GameData.Resources.Coins and
    /// GameController.Coins, and the coin label picks them up on the next Update.
    /// </summary>
    public void ShowPiggyPurchaseWindow()
    {
        HideGameOverMenu();
        if (ArmorWindow.gameObject.activeSelf)
            HideArmor();

        PurchasePiggyWindow.gameObject.SetActive(true);
        _animPurchasePiggyWindow.Play("DropDown");
        _animPurchasedPiggy.Play("ArmorAppear");
        GameData.Characters.Unlock(GameController.CharacterList[1].Id);
        GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, "Armor", 1, "Bunner", GameController.CharacterList[1].Id);
        GameController.AvailableArmors[1] = true;
        IsGoodRateButtonMoment = true;
        GameController.CurCharIndex = 1;
        _findName.SetLocalizationKey(GameController.CharacterList[1].Name);

        GameData.Resources.Coins.Value += 20000;
        GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, "Coins", 20000, "Piggy_purchase", ResourceType.Coins.ToString());
        GameController.Coins += 20000;

        List<WeaponType> weapons = GameController.CharacterList[1].AvailableWeaponTypes.Where(t => t != WeaponType.None).ToList();
        for (int i = 0; i < weapons.Count; i++)
        {
            _purchasePiggyWindowAvailableWeaponsIcons[i].sprite = WeaponsData.GetElement(weapons[i]).WeaponPaletteIcon;
        }
    }

    /// <summary>
    /// Zooms out from the hero if the armor window is enabled or the camera is zoomed, then resets
    /// the game if it is over.
    /// </summary>
    public void HidePiggyPurchaseWindow()
    {
        PurchasePiggyWindow.gameObject.SetActive(false);
        if (GameController.IsArmorWindowEneble || GameController.LevelController.CameraScript.IsZoomed)
            GameController.LevelController.ZoomOutHero();
        if (GameController.isGameOver)
        {
            GameController.GameReset();
            GameReset();
        }
    }

    /// <summary>
    /// When there is more than one kings chest, push notifications are off and the player has not
    /// opted out, a reminder is shown in the kings chest window and the start menu is hidden.
    /// Otherwise notifications are scheduled.
    /// </summary>
    public void TEMP_ShowKingsChestWindowAfterProgressSync()
    {
        if (GameSettings.KingChestsAmount > 1 && !MonoSingleton<PushNotifications>.Instance.AreNotificationsEnabled && !GameSettings.DontAskForNotification)
        {
            _kingsChestWindow.ShowReminderBlock();
            HideStartMenu();
        }
        else
        {
            MonoSingleton<PushNotifications>.Instance.ScheduleNotifications();
        }
    }

    public void UiDeactivator()
    {
        IsUiActive = false;
    }

    public void UiActivator()
    {
        IsUiActive = true;
    }

    /// <summary>
    /// Always shows the tap text and reopens the UI. When GameController.IntroBlock is 0, it stops
    /// there. Otherwise it shows the unlock line for 5 s and shows BotPanel. Invoke finds
    /// HideUnlockLine by its string name, so renaming that method breaks the hide.
    /// </summary>
    public void IntroPause()
    {
        Debug.Log("IntroPause");
        TapText.gameObject.SetActive(true);
        IsUiActive = true;
        if (GameController.IntroBlock == 0)
            return;
        UnlockLine.gameObject.SetActive(true);
        _animUnlockLine.Play("Appear");
        Invoke("HideUnlockLine", 5);
        ShowBotPanel();
    }

    public void HideUnlockLine()
    {
        _animUnlockLine.Play("Hide");
    }

    public void ShowCurtains()
    {
        TopCurtain.gameObject.SetActive(true);
        BotCurtain.gameObject.SetActive(true);
        _animTopCurtain.Play("Appear");
        _animBotCurtain.Play("Appear");
    }

    /// <summary>
    /// The curtains play "Hide" and are deactivated one second later.
    /// </summary>
    public void HideCurtains()
    {
        _animTopCurtain.Play("Hide");
        _animBotCurtain.Play("Hide");
        MonoSingleton<CoroutinesHolder>.Instance.AfterSeconds(1f, DestroyCurtains);
    }

    private void DestroyCurtains()
    {
        TopCurtain.gameObject.SetActive(false);
        BotCurtain.gameObject.SetActive(false);
    }

    /// <summary>
    /// Hides the game-over menu, the HUD, the weapon palette and the scroll interface. The flash
    /// window appears 3 s later and closes 4 s after that, 7 s after this call.
    /// </summary>
    public void HideUi()
    {
        HideGameOverMenu();

        TopCurtain.gameObject.SetActive(false);
        Star.SetActive(false);
        StarsText.gameObject.SetActive(false);
        Crown.SetActive(false);
        CrownsText.gameObject.SetActive(false);
        CoinCounter.gameObject.SetActive(false);

        _weaponPalette.Hide();

        CoinImage.gameObject.SetActive(false);
        Score.gameObject.SetActive(false);
        BestScore.gameObject.SetActive(false);
        ScrollInterface.Hide();
        MonoSingleton<CoroutinesHolder>.Instance.AfterSeconds(3, FlashWindowAppear);
    }

    public void FlashWindowAppear()
    {
        _flashWindow.gameObject.SetActive(true);
        _animFlashWindow.Play("Appear");
        MonoSingleton<CoroutinesHolder>.Instance.AfterSeconds(4, FlashWindowHide);
    }

    void FlashWindowHide()
    {
        _flashWindow.gameObject.SetActive(false);
    }

    /// <summary>
    /// Shows BotPanel along with the share button.
    /// </summary>
    public void ShowCustomShareButton()
    {
        ShowBotPanel();
        CustomShareButton.gameObject.SetActive(true);
    }
    #endregion
}
