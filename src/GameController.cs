/*
 * Runs a single play session. It spawns and configures the current hero, turns the distance the
 * hero covers into points, advances level phases, settles coins at the end of a round, and drives
 * the tutorial, intro, test-drive, gift and princess flows. Awake loads character unlocks and
 * coins from GameData, and Start restores settings and then calls SetHero. After that, Update
 * turns the hero's distance into points each frame, and counters raise spawn flags on
 * LevelController. Taps arrive through InputManagerOnTouchReceived and reach Go, which picks what
 * a tap means from flags such as IsTutorial, IsIntroPlayed, isGameStarted and TowerJump. A round
 * ends through OfferRevive or OnGameOver, and GameReset then respawns the hero and writes the
 * session's static Coins back to GameData.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Extentions;
using Assets.Scripts.Extentions.SecureTypes;
using Assets.Scripts.Game;
using Assets.Scripts.HeroTower;
using Assets.Scripts.Localization;
using Assets.Scripts.Player.Followers;
using Assets.Scripts.PushNotificationsSystem;
using Assets.Scripts.Services;
using Assets.Scripts.Services.ContentSharing;
using Assets.Scripts.Services.Facebook;
using Assets.Scripts.Services.ServerAPI;
using Assets.Scripts.Tutorial;
using Assets.Scripts.UI;
using GameAnalyticsSDK;
using ServerSharedCode.Highscores;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using PlayerPrefs = Assets.Scripts.Services.PlayerPrefs;
using Random = UnityEngine.Random;

public class GameController : MonoSingleton<GameController>
{
    /// <summary>
    /// Compared in Start with the stored "Version" value; raising it clears
    /// GameSettings.IsRateButtonPressed once and then stores the new value.
    /// </summary>
    public float           Version;
    public LevelController LevelController;

    public CharacterController[] CharacterList;

    public ItemsManager ItemsManager;

    /// <summary>
    /// Parallel to CharacterList by index. Awake and ArmorAvlCheck set entries to true for unlocked
    /// characters, and only StopTestDrive sets one back to false.
    /// </summary>
    public bool[] AvailableArmors;

    public List<string> AvailableArmorNames;

    public string[] AvailableArmorNamesArray;

    /// <summary>
    /// Parallel to CharacterList; GetTestDriveHelmetsIds offers only the indexes marked true here.
    /// </summary>
    public bool[] ArmorsForTestDrive;

    /// <summary>
    /// Parallel to CharacterList and filled once by CharactersToPlaySet, which also counts the true
    /// entries into CharsToPlayCount.
    /// </summary>
    public bool[] CharactersToPlay;

    public bool IsCharactersToPlaySet;

    public int                        CharsToPlayCount;
    public GirlScript                 Princess;
    [SerializeField] private GirlScript _princessPref;
    public                   float    PrincessStealTimeout;

    /// <summary>
    /// Index into CharacterList of the hero that SetHero spawns. Start loads it from the
    /// "CurCharIndex" preference, and the test-drive methods swap it.
    /// </summary>
    public int                      CurCharIndex;
    /// <summary>
    /// The one live hero instance. SetHero and CharacterFitting destroy the previous one before
    /// assigning a new one, and Update reads its Dist every frame.
    /// </summary>
    public static CharacterController PlayerCharacter;

    public static bool isGameStarted;
    public        bool isGameOver;
    public        float GameOverTimeOut;
    public        float GameOverTimer;

    /// <summary>
    /// Static score of the current round. Update adds at most one point per frame, and GameReset
    /// and ShowTapText zero it.
    /// </summary>
    public static int         Points;
    public        ScoreScript ScoreScript;
    /// <summary>
    /// Index into PhaseBorders. A round starts at 0, or at 1 once more than four sessions have been
    /// played; UpdatePhase never moves it past the last index.
    /// </summary>
    public        int         Phase;
    public        int[]       PhaseBorders;

    public SwordSkillContrScript SwordScript;
    public CameraScript          CameraScript;

    /// <summary>
    /// The session's running coin total. GameData.Resources.Coins keeps the saved total until
    /// OnGameOver or GameReset copies this value over it, and they do so only when this value is
    /// higher.
    /// </summary>
    public static SecureInt32 Coins;

    public int       CounterCoins;
    public Button    ChestButton;
    public AudioClip Hit;

    /// <summary>
    /// Points remaining until the next chest flag. This initial value applies only until the first
    /// chest; after that Update reloads the counter from PointsToChest.
    /// </summary>
    private int _curPointsToChest            = 10;
    private int _curPointsToScroll           = 100;
    private int _curPointsToBoss             = 40;
    public  int PointsToChest;
    public  int PointsToScroll;
    public  int PointsToBoss;
    public  int PointsToUnlockable;
    private int _curPointsToUnlockable;

    public int PointsToLockedChest;

    public static int _curPointsToLockedChest;

    public int PointsToSecondPlanObj;
    private int _curPointsToSecondPlanObj;
    public  int PointsToThirdPlanObj;
    public  int PointsToThirdPlanObjVolcano;
    private int _curPointsToThirdPlanObj;
    public  int PointsToFourthPlanObj;
    private int _curPointsToFourthPlanObj = 1000;

    /// <summary>
    /// Compared with "summerland" and "volcano" in Update: the first enables unlockable and boss
    /// phase events, and the second randomises third-plan spacing.
    /// </summary>
    public string CurWorld = "summerland";

    public UIController UIController;

    public bool IsTutorial;

    public static int LockedChests;

    public Image Heart;

    public  bool _isMute;
    public  bool IsInertionOn;
    public  bool IsCameraInertionOn;
    /// <summary>
    /// Point value Update compares Points against to trigger the next phase event; UpdatePhase
    /// moves it forward.
    /// </summary>
    [SerializeField] private int _nextBorder;

    public  HeroTower      HeroTower;
    /// <summary>
    /// Set by Go when a round starts and cleared by GameReset; while it is true, Go cannot start
    /// another round.
    /// </summary>
    public  bool           TowerJump;
    [SerializeField] private GameObject _invulnerabilityEffect;

    public static bool IsGiftTime;

    public GiftChest GiftChestTemplate;

    public GiftChest GiftChest;

    public GameObject GiftSpawnPoint;

    public DateTime PrevGiftTime;

    public DateTime CurTime;

    public int CurSessions;

    private bool _isFirstTimeSave;

    [SerializeField] private NativeLeaderboards _nativeLeaderboards;
    public                   bool               IsIntroPlayed;
    public                   bool               IsIntroPlaying;
    public                   bool               IsIntroPause;
    public                   int                IntroBlock;

    public Image TeleportForward;

    public Image TeleportBackWard;

    public AudioClip HitSoundDinamic;

    public static AudioClip HitSoundStatic;

    public static AudioSource AudioSrc;

    public bool IsArmorWindowEneble;

    public AudioClip   GameplayTheme;
    public float[]     GameplayTrackPoints;
    /// <summary>
    /// Rounds left in a test drive. StartTestDrive sets it to 3 and Go lowers it once per round;
    /// when GameReset finds it at 0 during an active test drive, it ends the drive.
    /// </summary>
    public int         TestDriveCounter;
    public static bool IsNoBlood;

    public ExclamScript   Exclam;
    public GameObject     BigEyes;
    public KittenScript   KittenPublic;
    public static KittenScript KittenStatic;

    public AnimationCurve CharDash;
    public static AnimationCurve CharDashStatic;

    public AdManager AdManager;

    public GameObject TowerChestSpawn;

    public ChestScript GiftTowerChestPref;
    public ChestScript TowerChestPref;
    public ChestScript TowerChest;

    public GameObject TutorialSpawn;

    public LevelBlock LevelBlock_Tutorial;

    public LevelBlock LevelBlock_Tutorial_Pref;

    public int MaxSwordSkillLevel;
    public int MaxThrowingAxeSkillLevel;
    public int MaxThrowingKnifeSkillLevel;
    public int MaxBombSkillLevel;

    [SerializeField] private       ShareLastMomentsWindow _shareLastMomentsWindow;

    /// <summary>
    /// Raised from Update once for each point gained, with the current hero.
    /// </summary>
    public static event Action<CharacterController> PlayerDashed;
    public static event Action                      Reset;

    public static event Action RoundStarted;
    public static event Action RoundFinished;

    /// <summary>
    /// Time of the last application pause, taken from DateTime.Now. A value equal to
    /// _pauseTimerBlank, the default DateTime, means no pause has been recorded yet.
    /// </summary>
    private DateTime _pauseTimer;
    private DateTime _pauseTimerBlank = new DateTime();

    [SerializeField] private Color _volcanoColor;
    public static Color VolcanoColorStatic;
    [SerializeField] private Color _defaultColor;
    public static Color DefaultColorStatic;

    /// <summary>
    /// The piggy-bank bonus is earnedCoins × (multiplier − 1), rounded down. For example, a
    /// multiplier of 1.5 with 35 coins earned gives floor(17.5) = 17 extra coins.
    /// </summary>
    [SerializeField] private float _piggyBankEarnedGoldMultiplier;
    [SerializeField] private string _piggyBankId;

    [SerializeField] private  TutorialController _tutorialController;

    public static bool IsGamePaused { get; set; }

    public GameObject InvulnerabilityEffect => _invulnerabilityEffect;

    protected override void Awake()
    {
        // GameData.Settings has to be initialized before the loop below reads characters and
        // before Start reads IsBloodTurnedOff.
        base.Awake();
        GameData.Settings.Initialize();
        // The first character is always unlocked, so index 0 stays a valid fallback for
        // StopTestDrive and for the "CurCharIndex" default.
        if (!GameData.Characters.IsUnlocked(CharacterList[0].Id))
            GameData.Characters.Unlock(CharacterList[0].Id);
        for (int i = 0; i < CharacterList.Length; i++)
            if (GameData.Characters.IsUnlocked(CharacterList[i].Id))
            {
                AvailableArmors[i] = true;
                // A character still marked in use while a test drive is flagged at startup is
                // relocked through StopTestDrive and is not selected. Start later overwrites
                // CurCharIndex from preferences anyway.
                if (GameData.Characters.IsInUse(CharacterList[i].Id))
                    if (GameData.Characters.IsTestDriveActive)
                    {
                        StopTestDrive();
                    }
                    else
                        CurCharIndex = i;
            }

        Coins = GameData.Resources.Coins;

        // Both subscriptions are removed in OnDestroy. Without that, the static InputManager event
        // and the client asset would keep calling a destroyed controller.
        SingletonResourcesAsset<Client>.Instance.ReceivedSetHighscoreResponse += OnReceivedSetHighscoreResponse;
        InputManager.TouchReceived += InputManagerOnTouchReceived;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        SingletonResourcesAsset<Client>.Instance.ReceivedSetHighscoreResponse -= OnReceivedSetHighscoreResponse;
        InputManager.TouchReceived -= InputManagerOnTouchReceived;
    }

    private void Start()
    {
        if (PlayerPrefs.GetFloat("Version", 0) < Version)
        {
            PlayerPrefs.SetFloat("Version", Version);
            GameSettings.IsRateButtonPressed = false;
        }

        LocalizationText.Initialize();
        CharDashStatic = CharDash;
        AudioSrc = GetComponent<AudioSource>();
        HitSoundStatic = HitSoundDinamic;

        // The tutorial runs only when no session has been counted and no "NextIntroTime" key
        // exists. isGameStarted is set here so that the tutorial scene is treated as a live game.
        if (GameSettings.GameSessionsAmount == 0 && !PlayerPrefs.HasKey("NextIntroTime"))
        {
            IsTutorial = true;
            isGameStarted = true;
            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Tutorial_started");
        }

        LevelController.CloudController.gameObject.SetActive(true);

        if (GameSettings.GameSessionsAmount > 4)
            Phase = 1;

        // PhaseBorders must have at least Phase + 1 entries, or this indexing throws.
        _nextBorder = PhaseBorders[Phase];
        Application.targetFrameRate = 60;
        _curPointsToUnlockable = PointsToUnlockable;
        UIController.BestScore.SetParams(GameData.Highscore);
        IsNoBlood = GameData.Settings.IsBloodTurnedOff;
        KittenStatic = KittenPublic;
        // When CheckFollowers returns false, the intro is treated as already played and the start
        // menu is shown right away.
        if (!FollowersManager.Instance.CheckFollowers())
        {
            IsIntroPlayed = true;
            UIController.ShowStartMenu();
        }

        VolcanoColorStatic = _volcanoColor;
        DefaultColorStatic = _defaultColor;
        // Replaces the index Awake may have picked. SetHero spawns the hero at this index, so it
        // has to be set first.
        CurCharIndex = PlayerPrefs.GetInt("CurCharIndex", 0);
        SetHero();
        FollowersManager.Instance.ResetFollowers();
    }

    public static bool IsGoButtonActive { get; set; }

    private void InputManagerOnTouchReceived(GameObject[] touchedObjects)
    {
        if (IsGoButtonActive)
        {
            // A tap counts when no object was hit. During the TowerWatchNewSpell tutorial stage, a
            // tap whose single hit is the tutorial's blocker also counts; && binds tighter than
            // ||, so that clause is checked as one group.
            if (touchedObjects.Length == 0 || GameData.TutorialStage == TutorialStage.TowerWatchNewSpell && touchedObjects.Length == 1 && _tutorialController.IsBlocker(touchedObjects[0]))
            {
                Go();
            }
        }
    }

    private void Update()
    {
        // A point is due while half the hero's Dist exceeds twice the current Points; with Points
        // at 3, Dist / 2 must pass 6. Only one point is added per frame, so a large jump in
        // distance is caught up over several frames. No points are scored during the tutorial.
        if (PlayerCharacter.Dist / 2 > Points * 2 && !IsTutorial)
        {
            PlayerCharacter.UpdateScrollCooldown();
            LevelController.BlockCheck();
            PlayerDashed.SafeInvoke(PlayerCharacter);
            Points++;
            MusicScript.Instance.DistUpdate(Points);
            ScoreScript.Score = Points;
            _curPointsToChest--;
            _curPointsToScroll--;
            // When the countdown reaches exactly 0, the chest flag is raised and the countdown
            // reloads from PointsToChest.
            if (_curPointsToChest == 0)
            {
                LevelController.SpawnController.IsChestTime = true;
                _curPointsToChest                           = PointsToChest;
            }

            if (_curPointsToScroll == 0)
            {
                // A scroll is only flagged when the tower level is above 0 and a spell is
                // available. The countdown reloads either way, so a skipped scroll waits a full
                // PointsToScroll interval.
                if ((int) GameData.Tower.CurrentLevel > 0 && GameData.Tower.GetRandomAvailableSpellData() != null)
                    LevelController.SpawnController.IsScrollTime = true;
                _curPointsToScroll = PointsToScroll;
            }

            _curPointsToThirdPlanObj--;
            if (_curPointsToThirdPlanObj <= 0)
            {
                LevelController.ThirdPlanObjSet();
                if (CurWorld == "volcano")
                    _curPointsToThirdPlanObj = Random.Range(25, PointsToThirdPlanObjVolcano);
                else
                    _curPointsToThirdPlanObj = PointsToThirdPlanObj;
            }
        }

        // In summerland, phases 1, 3 and 5 raise the unlockable flag and advance. Phases 2, 4, 6,
        // 7, 8 and 9 raise the boss flag without calling UpdatePhase, so the flag is raised again
        // every frame until UpdatePhase is called from outside. Other worlds, phase 0 and phases
        // above 9 simply advance.
        if (Points > _nextBorder && Phase != PhaseBorders.Length)
        {
            if (Phase == 1)
            {
                
                if (CurWorld == "summerland")
                {
                    LevelController.IsUnlockableTime = true;
                }
                UpdatePhase();
            }
            else if (Phase == 2)
            {
                if (CurWorld == "summerland")
                {
                    LevelController.IsBossTime = true;
                }
                else
                {
                    UpdatePhase();
                }
            }
            else if (Phase == 3)
            {
                if (CurWorld == "summerland")
                {
                    LevelController.IsUnlockableTime = true;
                }
                UpdatePhase();
            }
            else if (Phase == 4)
            {
                 if (CurWorld == "summerland")
                {
                    LevelController.IsBossTime = true;
                }
                else
                {
                    UpdatePhase();
                }
            }
            else if (Phase == 5)
            {
                if (CurWorld == "summerland")
                {
                    LevelController.IsUnlockableTime = true;
                }
                UpdatePhase();
            }
            else if (Phase == 6)
            {
               if (CurWorld == "summerland")
                {
                    LevelController.IsBossTime = true;
                }
                else
                {
                    UpdatePhase();
                }
            }
            else if (Phase == 7)
                {
                  if (CurWorld == "summerland")
                {
                    LevelController.IsBossTime = true;
                }
                else
                {
                    UpdatePhase();
                }
                }
            else if (Phase == 8)
                {
                  if (CurWorld == "summerland")
                {
                    LevelController.IsBossTime = true;
                }
                else
                {
                    UpdatePhase();
                }
                }
            else if (Phase == 9)
                {
                   if (CurWorld == "summerland")
                {
                    LevelController.IsBossTime = true;
                }
                else
                {
                    UpdatePhase();
                }
                }
            else
            {
                UpdatePhase();
            }
        }
    }

    public void UpdatePhase()
    {
        // After the last border, each call adds 100 points to the target instead. With five
        // borders and Phase at 4, the next events come at the last border + 100, + 200, and so on.
        if (Phase < PhaseBorders.Length - 1)
        {
            Phase++;
            _nextBorder = PhaseBorders[Phase];
        }
        else
        {
            _nextBorder += 100;
        }
    }

    private void OnReceivedSetHighscoreResponse(SetHighscoreResponseModel model)
    {
        // A null response is ignored. Otherwise the server's value replaces the local highscore
        // and the best-score label.
        if (model == null)
            return;


        GameData.Highscore = model.SetValue;
        UIController.BestScore.SetParams(model.SetValue.ToString());
    }

    public void OnGameOver(bool withDelay)
    {
        RoundFinished.SafeInvoke();
        if (IsTutorial)
        {
            // A tutorial death discards coins picked up in the tutorial by reloading the saved
            // total, restarts after 0.7 s, and skips the game-over UI.
            CoroutinesHolder.Instance.AfterSeconds(.7f, () =>
            {
                Coins = GameData.Resources.Coins;
                GameReset();
            });
            GameAnalytics.NewDesignEvent("Tutorial_restart");
            return;
        }

        // The earned amount is reported before the save. AddPiggyBankBonus raises Coins first, so
        // the bonus is included in the value saved on the next line. Afterwards Coins equals the
        // saved total, so GameReset's identical check does not pay the bonus twice.
        if (Coins > GameData.Resources.Coins)
        {
            var earnedCoins = (int) (Coins - GameData.Resources.Coins);
            GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, "Coins", earnedCoins, "Gameplay", "Coins");
            if (GameData.Characters.Collected.Contains(_piggyBankId))
            {
                AddPiggyBankBonus(Mathf.FloorToInt(earnedCoins * (_piggyBankEarnedGoldMultiplier - 1)));
            }
            GameData.Resources.Coins.Value = Coins;
        }

        GameAnalytics.NewProgressionEvent(GAProgressionStatus.Complete, "Level", Points);
        // Session-count events are sent for every game up to 20 and then only at 50, 100, 500 and
        // 1000.
        if (GameSettings.GameSessionsAmount <= 20 || GameSettings.GameSessionsAmount == 50 || GameSettings.GameSessionsAmount == 100 || GameSettings.GameSessionsAmount == 500
            || GameSettings.GameSessionsAmount == 1000)
            GameAnalytics.NewDesignEvent("GameNum_" + GameSettings.GameSessionsAmount);

        if (CameraScript._portrait)
            GameAnalytics.NewDesignEvent("Camera_portrait");
        else if (CameraScript._landscape) GameAnalytics.NewDesignEvent("Camera_landscape");

        isGameStarted       = false;
        isGameOver          = true;
        UIController.IsUiActive = true;
        // The game-over screen opens after 1 s when delayed and after 0.1 s otherwise. The flags
        // above are set immediately, so scoring in Update stops at once.
        if (withDelay)
            CoroutinesHolder.Instance.AfterSeconds(1f, UIController.GameOver);
        else
            CoroutinesHolder.Instance.AfterSeconds(.1f, UIController.GameOver);
        MusicScript.Instance.GameOver();
    }

    public void OfferRevive()
    {
        // Revive is offered only outside the tutorial, from phase 2 on, and after
        // ReviveUnlockRound sessions; otherwise the delayed game over runs instead.
        if (IsTutorial || Phase < 2 || GameSettings.GameSessionsAmount < GameSettings.ReviveUnlockRound)
        {
            OnGameOver(true);
            return;
        }

        CoroutinesHolder.Instance.AfterSeconds(1f, UIController.OfferRevive);
        MusicScript.Instance.GameOver();
    }

    public void OnRevive()
    {
        // Undoes the flags set by OnGameOver, so the same round continues with its Points and
        // Coins intact.
        isGameStarted       = true;
        isGameOver          = false;
        UIController.IsUiActive = false;
        MusicScript.Instance.GameStart();
    }

    public void ScoreApply()
    {
        // Runs only for a new best. The leaderboard and server submissions depend on their own
        // conditions.
        if (Points > GameData.Highscore)
        {
            GameData.Highscore = Points;
            if (GameSettings.IsLocalSocialAutoAuthenticationRequired) _nativeLeaderboards.RepScore(Points);

            if (SingletonResourcesAsset<GameSettings>.Instance.IsConnectedToFacebook && FacebookManager.IsLoggedIn)
                SingletonResourcesAsset<Client>.Instance.SetHighscore(FacebookManager.PlayerProfile.Id, Points);

            // Only the highest threshold passed is reported; a score of 120 sends just
            // "100_Score_Passed".
            if (Points > 300)
                GameAnalytics.NewDesignEvent("300_Score_Passed");
            else if (Points > 250)
                GameAnalytics.NewDesignEvent("250_Score_Passed");
            else if (Points > 200)
                GameAnalytics.NewDesignEvent("200_Score_Passed");
            else if (Points > 150)
                GameAnalytics.NewDesignEvent("150_Score_Passed");
            else if (Points > 100)
                GameAnalytics.NewDesignEvent("100_Score_Passed");
            else if (Points > 75)
                GameAnalytics.NewDesignEvent("75_Score_Passed");
            else if (Points > 50)
                GameAnalytics.NewDesignEvent("50_Score_Passed");
            else if (Points > 20) GameAnalytics.NewDesignEvent("20_Score_Passed");
        }
    }

    public void GameReset()
    {
        // Listeners and the level are reset first. A test drive whose counter has reached 0 is
        // stopped before SetHero, so SetHero spawns the restored hero rather than the borrowed
        // one.
        Reset.SafeInvoke();
        LevelController.Reset();
        if (GameData.Characters.IsTestDriveActive && TestDriveCounter == 0)
        {
            StopTestDrive();
        }

        SetHero();
        FollowersManager.Instance.ResetFollowers();
        // Phase and _nextBorder are reset together so Update's border check starts from the
        // correct phase.
        if (GameSettings.GameSessionsAmount > 4)
        {
            Phase       = 1;
            _nextBorder = PhaseBorders[Phase];
        }
        else
        {
            Phase       = 0;
            _nextBorder = PhaseBorders[Phase];
        }

        isGameOver = false;
        GameOverTimer           = 0f;
        Points                  = 0;
        ScoreScript.Score       = Points;
        _curPointsToBoss        = 90;
        _curPointsToSecondPlanObj = 0;
        _curPointsToUnlockable    = PointsToUnlockable;
        TowerJump               = false;

        Resources.UnloadUnusedAssets();

        // Saves coins when the round ended without OnGameOver settling them, for example after a
        // princess save. The piggy-bank bonus is applied in the same way.
        if (Coins > GameData.Resources.Coins)
        {
            var earnedCoins = (int) (Coins - GameData.Resources.Coins);
            GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, "Coins", earnedCoins, "Gameplay", "Coins");
            if (GameData.Characters.Collected.Contains(_piggyBankId))
            {
                AddPiggyBankBonus(Mathf.FloorToInt(earnedCoins * (_piggyBankEarnedGoldMultiplier - 1)));
            }
            GameData.Resources.Coins.Value = Coins;
        }
    }

    /// <summary>
    /// Creates the current hero in place of an earlier one. In the tutorial it spawns at the
    /// tutorial point.
    /// </summary>
    public void SetHero()
    {
        if (IsTutorial)
        {
            if (LevelBlock_Tutorial == null)
                LevelBlock_Tutorial = Instantiate(LevelBlock_Tutorial_Pref,
                    LevelBlock_Tutorial_Pref.transform.position, Quaternion.identity);
            if (PlayerCharacter) Destroy(PlayerCharacter.gameObject);
            PlayerCharacter = Instantiate(CharacterList[CurCharIndex], TutorialSpawn.transform.position,
                Quaternion.identity);
        }
        else
        {
            if (LevelBlock_Tutorial) Destroy(LevelBlock_Tutorial.gameObject);
            if (PlayerCharacter) Destroy(PlayerCharacter.gameObject);
            PlayerCharacter = Instantiate(CharacterList[CurCharIndex]);
            PlayerCharacter.ResetPosition();
        }

        PlayerCharacter.LevelController = LevelController;

        if (TowerChest != null)
            Destroy(TowerChest.gameObject);

        // The gift chest stays until it has been opened or every character from index 2 onward is
        // unlocked; after that, the plain tower chest spawns.
        if (GameData.IsTowerGiftChestOpened || AvailableArmors.Skip(2).All(b => b))
        {
            TowerChest =
                Instantiate(TowerChestPref, TowerChestSpawn.transform.position, Quaternion.identity);
        }
        else
        {
            TowerChest = Instantiate(GiftTowerChestPref, TowerChestSpawn.transform.position, Quaternion.identity);
            TowerChest.IsGiftTowerChest = true;
        }
        TowerChest.GameController   = this;
        // Every hero gets its movement values copied from the first character, so the chosen hero
        // changes appearance but not handling.
        PlayerCharacter.DashAccelTime    = CharacterList[0].DashAccelTime;
        PlayerCharacter.DashCruiseTime   = CharacterList[0].DashCruiseTime;
        PlayerCharacter.DashDecelTime    = CharacterList[0].DashDecelTime;
        PlayerCharacter.DashFreaseTime   = CharacterList[0].DashFreaseTime;
        PlayerCharacter.Speed            = CharacterList[0].Speed;
        PlayerCharacter.DashAcceleration = CharacterList[0].DashAcceleration;
        PlayerCharacter.CruiseSpeed      = CharacterList[0].CruiseSpeed;
        PlayerCharacter.DashDeceleration = CharacterList[0].DashDeceleration;

        LevelController.PlayerCharacter = PlayerCharacter;
        LevelController.SetRigidBody();

        CameraScript.PlayerCharacter = PlayerCharacter;
        if (PlayerCharacter.IsGlobalConfetti)
            LevelController.GlobalConfetti.gameObject.SetActive(true);
        else
            LevelController.GlobalConfetti.gameObject.SetActive(false);

        // Before the intro has played, and outside the tutorial, the new hero gets an exclamation
        // marker and taps are accepted.
        if (!IsIntroPlayed && !IsTutorial)
        {
            SetExclam();
            IsGoButtonActive = true;
        }
    }

    public void GiftTime()
    {
        // Only raises the static IsGiftTime flag.
        IsGiftTime = true;
    }

    public void StartKigsGoldQuest()
    {
        // Spawns the gift chest at its spawn point and at once schedules the next one through
        // ScheduleGift.
        GiftChest = Instantiate(GiftChestTemplate, GiftSpawnPoint.transform.position, Quaternion.identity);
        GiftChest.GameController = this;
        GiftChest.GetComponent<Animator>().Play("Spawn");
        ScheduleGift();
    }

    public void StopTutorial()
    {
        // Stopping isGameStarted here leaves the hero idle. ShowTapText follows 1.5 s later, after
        // the height correction and the curtains.
        isGameStarted = false;
        SetExclam();
        CoroutinesHolder.Instance.AfterSeconds(1.5f, () =>
        {
            ShowTapText();
        });
        LevelController.HeightCorrect();
        UIController.CoinCounter.gameObject.SetActive(false);
        UIController.CoinImage.gameObject.SetActive(false);
        UIController.ShowCurtains();
        GameAnalytics.NewDesignEvent("Fifnish_Tutorial");
    }

    private void ShowTapText()
    {
        // Resets the distance baseline so that distance walked in the tutorial is not turned into
        // points by Update. IsTutorial must be false before Go, so Go takes an intro or round
        // branch rather than the tutorial one.
        PlayerCharacter.StartX = PlayerCharacter.CharacterControllerTransform.position.x;
        PlayerCharacter.Dist = 0;
        IsTutorial = false;
        UIController.IsUiActive = true;
        Go();
        IsGoButtonActive = true;
        LevelController.StopVertCorrect();
        Points                                        = 0;
    }

    public void ResetKingsRewardTime()
    {
        // Sets the next gift time to now, so the gift counts as due right away.
        GameData.NextGiftTime.Value = UnbiasedTime.Instance.Now();
    }

    public void Go()
    {
        if (PlayerCharacter)
        {
            // Taps are ignored while the level is zooming. Otherwise the first branch that matches
            // wins, and the order decides precedence: tutorial start, then closing the armor
            // window, starting the intro, restarting a paused intro, and finally starting a round.
            if (LevelController._zooming || LevelController._zoomingOut)
                return;
            if (IsTutorial)
            {
                UIController.IsUiActive = false;
                UIController.GameStart();
                RoundStarted.SafeInvoke();
            }
            else if (!isGameStarted && !isGameOver && IsArmorWindowEneble)
            {
                UIController.HideArmor();
                LevelController.ZoomOutHero();
            }
            else if (!IsIntroPlayed && !IsIntroPlaying && UIController.IsUiActive)
            {
                UIController.HideStartMenu();
                UIController.IsUiActive = false;
                LevelController.ShowIntroBlock(IntroBlock);
                IsIntroPlaying          = true;
                IsGoButtonActive        = true;
                MusicScript.Instance.GameStart();
                UIController.HideBotPanel();
                IntroBlock = 0;
            }
            else if (!IsIntroPlayed && IsIntroPlaying && IsIntroPause && UIController.IsUiActive)
            {
                LevelController.ReturnToBegin();
                UIController.HideUnlockLine();
                UIController.CustomShareButton.gameObject.SetActive(false);
                UIController.IsUiActive = true;
                UIController.HideStartMenu();
                UIController.HideBotPanel();
            }
            else if (!isGameStarted && !isGameOver && !TowerJump && IsIntroPlayed && UIController.IsUiActive)
            {
                UIController.IsUiActive = false;
                UIController.GameStart();
                PlayerCharacter.Go();
                LevelController.GameStart();
                isGameStarted = true;
                TowerJump     = true;
                GameSettings.GameSessionsAmount++;
                MusicScript.Instance.GameStart();
                RoundStarted.SafeInvoke();
                ParticlesManager.Instance.GameStart();
                CurSessions++;
                // Rounds played on a test drive lower the test-drive counter and are not added to
                // the hero's play count.
                if (TestDriveCounter > 0)
                {
                    TestDriveCounter--;
                }
                else
                {
                    // The per-hero play count is stored under the hero's Id key;
                    // CharactersToPlaySet and the armor window's stars read it.
                    PlayerPrefs.SetInt(PlayerCharacter.Id, PlayerPrefs.GetInt(PlayerCharacter.Id, 0) + 1);
                }
            }
        }
    }
    
    public static void AddCoin(int CoinsNum)
    {
        // Static, so pickups can add coins without a reference. The value is only saved at the end
        // of a round.
        Coins += CoinsNum;
    }

    public static void AddPiggyBankBonus(int count)
    {
        Coins += count;
        // Uses the singleton Instance, so a live GameController is required.
        Instance.UIController.PiggyBankBonus.Bonus = count;
        Instance.UIController.PiggyBankBonus.Show();
    }

    public static void HitSound()
    {
        // AudioSrc and HitSoundStatic are set in Start; the sound is skipped when sounds are
        // turned off in settings.
        if (!GameData.Settings.IsSoundsTurnedOff)
            AudioSrc.PlayOneShot(HitSoundStatic);
    }

    public void ResetPrefs()
    {
        // Resets in-memory totals and the best-score label, and leaves only the first character in
        // the collected list. DeleteAll is called on the project's PlayerPrefs wrapper aliased
        // above.
        Coins = 0;
        _curPointsToLockedChest = PointsToLockedChest;
        LockedChests = 0;
        UIController.BestScore.SetParams(0);
        GameData.Characters.Collected = new List<string> {GameSettings.CharactersList[0].Id};
        PlayerPrefs.DeleteAll();
    }

    public void InertionSwitcher()
    {
        // Flips the flag; calling it twice restores the original value.
        if (IsInertionOn)
            IsInertionOn = false;
        else
            IsInertionOn = true;
    }

    public void CameraInertionSwitcher()
    {
        // Flips the camera flag in the same way as InertionSwitcher.
        if (IsCameraInertionOn)
            IsCameraInertionOn = false;
        else
            IsCameraInertionOn = true;
    }

    public void ScheduleGift()
    {
        // The count is raised before it is used, so the first call asks for the interval of chest
        // 1. Notifications are scheduled only from the second chest on.
        GameSettings.KingChestsAmount.Value++;
        var currentInterval = PushNotifications.Instance.GetKingsChestSpawnInterval(GameSettings.KingChestsAmount);

        // Gift timing uses UnbiasedTime rather than the device clock.
        GameData.NextGiftTime.Value = UnbiasedTime.Instance.Now().AddSeconds(currentInterval);
        if (GameSettings.KingChestsAmount > 1)
            PushNotifications.Instance.ScheduleNotifications(currentInterval);
    }

    public void CharacterFitting(int FittingCharInd)
    {
        if (PlayerCharacter)
            Destroy(PlayerCharacter.gameObject);
        // With an empty tower, the preview hero stands at a fixed spot; otherwise it stands 0.7
        // units left of the tower peak's connection point. CurCharIndex is unchanged, so the next
        // SetHero restores the selected hero.
        if (HeroTower.Tower.Count == 0)
            PlayerCharacter = Instantiate(CharacterList[FittingCharInd], new Vector3(-2.55f, -3f, -0.1f),
                Quaternion.identity);
        else
            PlayerCharacter = Instantiate(CharacterList[FittingCharInd],
                new Vector3(HeroTower.TowerPeak.Connection.transform.position.x - .7f,
                    HeroTower.TowerPeak.Connection.transform.position.y,
                    -0.1f),
                Quaternion.identity);
        // Uses the same wiring as SetHero, minus the tower chest and the intro marker, so the
        // previewed hero is fully hooked into the level and camera.
        PlayerCharacter.LevelController  = LevelController;
        PlayerCharacter.DashAccelTime    = CharacterList[0].DashAccelTime;
        PlayerCharacter.DashCruiseTime   = CharacterList[0].DashCruiseTime;
        PlayerCharacter.DashDecelTime    = CharacterList[0].DashDecelTime;
        PlayerCharacter.DashFreaseTime   = CharacterList[0].DashFreaseTime;
        PlayerCharacter.Speed            = CharacterList[0].Speed;
        PlayerCharacter.DashAcceleration = CharacterList[0].DashAcceleration;
        PlayerCharacter.CruiseSpeed      = CharacterList[0].CruiseSpeed;
        PlayerCharacter.DashDeceleration = CharacterList[0].DashDeceleration;

        LevelController.PlayerCharacter = PlayerCharacter;
        LevelController.SetRigidBody();

        CameraScript.PlayerCharacter = PlayerCharacter;
        if (PlayerCharacter.IsGlobalConfetti)
            LevelController.GlobalConfetti.gameObject.SetActive(true);
        else
            LevelController.GlobalConfetti.gameObject.SetActive(false);
    }

    public void StartTestDrive(int characterIndex)
    {
        // The real selection is stored under "CurCharIndex" before CurCharIndex is swapped, so
        // StopTestDrive can restore it later.
        GameData.Characters.TestDriveCharacterIndex = characterIndex;
        PlayerPrefs.SetInt("CurCharIndex", CurCharIndex);

        GameData.Characters.Unlock(CharacterList[characterIndex].Id);
        GameData.Characters.Use(CharacterList[characterIndex].Id);
        CurCharIndex = characterIndex;
        // Gives three rounds. GameReset then respawns the borrowed hero, and the UI resets with
        // it.
        TestDriveCounter = 3;
        GameReset();
        UIController.GameReset();
        
        GameAnalytics.NewDesignEvent("TestDrive", characterIndex);
    }

    public void StopTestDrive()
    {
        // Relocks the borrowed hero and clears its availability before reading the saved index. If
        // that index is the borrowed hero, or is otherwise unavailable, the selection falls back
        // to 0, which Awake keeps unlocked.
        GameData.Characters.Lock(CharacterList[GameData.Characters.TestDriveCharacterIndex].Id);
        AvailableArmors[GameData.Characters.TestDriveCharacterIndex] = false;
        GameData.Characters.TestDriveCharacterIndex = 0;
        
        var curCharIndex = PlayerPrefs.GetInt("CurCharIndex", 0);
        CurCharIndex = AvailableArmors[curCharIndex] ? curCharIndex : 0;
        GameData.Characters.Use(CharacterList[CurCharIndex].Id);
    }

    public void ArmorAvlCheck()
    {
        // Only ever sets entries to true; locking a character does not clear them here.
        for (int i = 0; i < CharacterList.Length; i++)
            if (GameData.Characters.IsUnlocked(CharacterList[i].Id))
                AvailableArmors[i] = true;
    }

    //Оголошення номера інтро-блоку
    public void SetIntroBlock(int _introBlockNum)
    {
        // Clearing both intro flags makes Go's intro-start branch match on the next tap and show
        // this block.
        IsIntroPlaying  = false;
        IsIntroPlayed   = false;
        IntroBlock      = _introBlockNum;
        LevelController.NewTowerLevel = _introBlockNum;
    }

    public void SetExclam()
    {
        // Spawns the marker at the hero's position and assigns the hero to the marker's parent
        // field.
        var BigExlam = Instantiate(Exclam, PlayerCharacter.transform.position, Quaternion.identity);
        BigExlam.parent = PlayerCharacter;
    }

    public void CharactersToPlaySet()
    {
        // Runs once per controller lifetime; later calls return at once, and CharsToPlayCount is
        // not recounted.
        if (IsCharactersToPlaySet)
            return;
        // A character is listed only when its play-count key exists and holds 0, so characters
        // with no key at all are left out.
        for (var i = 0; i < CharacterList.Length; i++)
            if (PlayerPrefs.HasKey(CharacterList[i].Id))
                if (PlayerPrefs.GetInt(CharacterList[i].Id, 0) == 0)
                {
                    CharactersToPlay[i] =  true;
                    CharsToPlayCount++;
                }

        IsCharactersToPlaySet = true;
    }

    public void GetTowerGift()
    {
        // From the next SetHero call on, the plain tower chest spawns instead of the gift chest.
        GameData.IsTowerGiftChestOpened = true;
    }

    public void FollowerSaving()
    {
        // Stops scoring while the follower is saved. Whether this is the first princess save is
        // captured before Saving runs, because Saving may record it as saved.
        isGameStarted = false;
        _isFirstTimeSave = !GameData.Followers.GetWasFollowerSaved(FollowerType.Princess);

        FollowersManager.Instance.Saving(Phase);
        PlayerCharacter.WalkForward();
    }

    public bool PrincessSaved()
    {
        // On a first save, the UI is hidden and a reset and share screen follow after 5 s, and the
        // method returns false. Later saves resume the round and return true.
        if (_isFirstTimeSave)
        {
            CoroutinesHolder.Instance.AfterSeconds(5f, FirstPrSavingReset);
            UIController.HideUi();
        }
        else
            isGameStarted = true;

        return !_isFirstTimeSave;
    }
    private void FirstPrSavingReset()
    {
        // Applies the score before GameReset zeroes Points. Taps stay disabled until the share
        // window reenables the UI 2 s later.
        ScoreApply();
        GameReset();
        IsGoButtonActive                 = false;
        UIController.IsUiActive = false;
        CoroutinesHolder.Instance.AfterSeconds(2f, PrincessSaveShareScreen);
    }

    private void PrincessSaveShareScreen()
    {
        // The share window opens only once the screenshot callback runs.
        FramesRecorder.Instance.TakeScreenshot(() =>
        {
            _shareLastMomentsWindow.Show(false, true);
            UIController.IsUiActive = true;
        }, true);
    }

    private void OnApplicationPause(bool status)
    {
        // Unity calls this with true on pause and false on resume. The elapsed time uses
        // DateTime.Now, so it follows the device clock.
        if (status)
        {
            _pauseTimer = DateTime.Now;
        }
        else
        {
            // A resume with no recorded pause is ignored.
            if (_pauseTimer == _pauseTimerBlank)
                return;
            Debug.Log("PAUSE OFF");

            // The princess check runs only after more than 3600 seconds away.
            if ((DateTime.Now - _pauseTimer).TotalSeconds > 3600)
                PrincessCheck();
        }
    }

    private void PrincessCheck()
    {
        //Offlain timer
        if (GameData.Followers.GetWasFollowerSaved(FollowerType.Princess) && GameData.Followers.IsPrincessStealTimeSet)
            if (GameData.Followers.PrincessNextStealTime > UnbiasedTime.Instance.Now())
            {
                // While the steal time is still ahead, it is pushed to now plus
                // PrincessStealTimeout, and a notification is registered 60 s after that on the
                // device clock.
                var newPrincessTime = UnbiasedTime.Instance.Now().AddSeconds(PrincessStealTimeout);
                PushNotifications.Instance.RegisterNotification(PushNotificationId.PrincessStolenNotification,
                    "Princess stolen", DateTime.Now.AddSeconds(PrincessStealTimeout + 60), 0);
                GameData.Followers.PrincessNextStealTime = newPrincessTime;
            }
            else
            {
                // Once the steal time has passed, the princess object is removed, the steal time
                // is cleared and the intro is marked unplayed, so Go shows the intro again.
                if (Princess != null && Princess.gameObject)
                {
                    Destroy(Princess.gameObject);
                    Princess = null;
                }

                GameData.Followers.RemovePrincessStealTime();
                IsIntroPlayed = false;
            }
    }

    public int RandomNotOwnedHelmetId
    {
        get
        {
            List<int> notOwnedHelmets = new List<int>();
            // Candidates start at index 2, so the first two characters are never offered.
            for (int i = 2; i < GameSettings.CharactersList.Count; i++)
            {
                if (!GameData.Characters.IsUnlocked(CharacterList[i].Id))
                {
                    notOwnedHelmets.Add(i);
                }
            }
            if (notOwnedHelmets.Count > 0)
            {
                return notOwnedHelmets[Random.Range(0, notOwnedHelmets.Count)];
            }
            // Returns −1 when every candidate is already unlocked; callers must check for this
            // before using it as an index.
            return -1;
        }
    }
    
    public List<int> GetTestDriveHelmetsIds(int helmetsAmount)
    {
        List<int> notOwnedHelmets = new List<int>();
        for (int i = 2; i < CharacterList.Length; i++)
        {
            if (!GameData.Characters.IsUnlocked(CharacterList[i].Id) && ArmorsForTestDrive[i])
            {
                notOwnedHelmets.Add(i);
            }
        }
        List<int> result = new List<int>();
        // Draws without replacement, so the results are distinct. With 5 candidates and
        // helmetsAmount 3, it returns 3 different indexes; with 2 candidates it returns only 2,
        // and 0 or less returns an empty list.
        for (int i = 0; i < helmetsAmount && notOwnedHelmets.Count > 0; i++)
        {
            int value = Random.Range(0, notOwnedHelmets.Count);
            result.Add(notOwnedHelmets[value]);
            notOwnedHelmets.RemoveAt(value);
        }
        return result;
    }

    public static int PointsToNextLockedChest = 800;
}
