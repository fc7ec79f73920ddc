/*
 * Moves this object, which carries the camera, after the player each frame and builds the level as
 * a chain of blocks, placing each new block at the previous block's ExitPoint. BlockCheck compares
 * the player's x with the current block's checkpoint; when the player passes it, BlockSet retires
 * the previous block and SetCurBlock picks the next one. The next block is a volcano block, an
 * unlockable block, a boss block, a rescue block or a phase block, depending on the current world
 * and the flags that are set. CurrentBlock, PreviousBlock, the CurBlock and PrevBlock indices and
 * _currentCPTransform form the shared chain state, which Reset and WorldTeleport rebuild. Update
 * also runs the intro pan, the zoom in and out toward the hero, the follow while falling after
 * death and the height correction. SetRigidBody must run before the follow logic can act, because
 * it caches the player's transform and Rigidbody2D.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;
using Assets.Scripts.Services;
using Assets.Scripts.Extentions;
using Assets.Scripts.DailyQuests;
using Assets.Scripts.Player.Followers;
using System.Linq;

/// <summary>
/// One component holds the camera rig's motion and the level block chain, so every block change and
/// every camera move goes through this instance.
/// </summary>
public class LevelController : MonoBehaviour
{

    /// <summary>
    /// The player's controller, which exposes IsDead, AdjustColor and StopShooting. Its transform
    /// and Rigidbody2D are cached by SetRigidBody.
    /// </summary>
    public CharacterController PlayerCharacter;
    /// <summary>
    /// Stays null until SetRigidBody runs. While it is null, Update skips the horizontal and
    /// vertical follow.
    /// </summary>
    private Transform _characterTransform;

    public Transform LevelControllerTransform;
    /// <summary>
    /// Captured in Start. Reset moves the rig back here, except in the tutorial.
    /// </summary>
    public Vector3 StartPosition;
    
    public SpawnController SpawnController;
    /// <summary>
    /// Fallback horizontal speed, also the starting value of CurSpeed.
    /// </summary>
    public float Speed;
    /// <summary>
    /// Horizontal velocity that Update applies each frame as CurSpeed times deltaTime.
    /// </summary>
    public float CurSpeed;
    public float Acceleration;
    public float CurAcceleration;
    /// <summary>
    /// Grows while the inertial follow is active and is zeroed in the fallback branch.
    /// </summary>
    public float AccelTime;
    /// <summary>
    /// Position snapshot taken at the start of each Update phase. Every move in that phase is
    /// computed from it, and ZoomToHero reads the last snapshot.
    /// </summary>
    private Vector3 _curPos;
    public GameController GameController;
    public LevelBlock[] LevelBlocksList;
    public LevelBlock[] LevelBlocksListPrefs;
    /// <summary>
    /// Ten phase slots, each a list of indices into LevelBlocksList for GameController.Phase. Start
    /// fills them, and slots 3 to 9 share PhaseBlock_4.
    /// </summary>
    public int[][] Phases= new int[10][];
    public int[] PhaseBlock_1;
    public int[] PhaseBlock_2;
    public int[] PhaseBlock_3;
    public int[] PhaseBlock_4;

    /// <summary>
    /// Unit x and y axes used to combine the horizontal and vertical speeds into one displacement.
    /// </summary>
    private Vector3 _vector3x = new Vector3 (1, 0, 0);
    private Vector3 _vector3y = new Vector3 (0, 1, 0);

    /// <summary>
    /// Index of the current phase or volcano block. SetCurBlock rerolls it until it differs from
    /// PrevBlock, so no block repeats back to back.
    /// </summary>
    public int CurBlock;
    public int PrevBlock;
    public float PlayerHeight;

    /// <summary>
    /// Vertical velocity of the rig. It keeps its last value between frames until a branch in
    /// Update sets it again.
    /// </summary>
    private float _vertSpeed;
    /// <summary>
    /// True until the rig first climbs to its resting height, or until GameStart or ZoomToHero
    /// clears it.
    /// </summary>
    private bool _isRising = true;

    /// <summary>
    /// Besides real game over, ShowIntroBlock sets this flag to suspend the normal follow while the
    /// intro plays.
    /// </summary>
    public bool _isGameOver;
	[SerializeField]
	private string _curWorld = "summerland";

    public MountainScript[] SecondPlanIslands;
    public MountainScript[] ThirdPlanIslands;
    public MountainScript[] FourthPlanIslands;

	[SerializeField]
	private MountainScript[] _volcanoThirdPlan;

    /// <summary>
    /// Every background object spawned by the three plan setters, volcano ones included, so that
    /// Reset and WorldTeleport can destroy them together.
    /// </summary>
    public List<MountainScript> CurSecondPlanIslandsList;

    private Rigidbody2D _playerRigidBody;

    public CloudController CloudController;

    public LevelBlock IntroBlock;
    /// <summary>
    /// Seconds left for the intro pan; the pan runs while this is positive.
    /// </summary>
    public float IntroTimer;
    public float IntroGoBackTimer;
    private bool _introGoBack;

	/// <summary>
	/// Vertical dead zone: the rig moves vertically only when the player is further than this from
	/// it in y.
	/// </summary>
	public float HightDelta;
	/// <summary>
	/// Horizontal offset: the follow settles with the player this far to the left of the rig.
	/// </summary>
	public float DistDelta;

	/// <summary>
	/// Values saved by ZoomToHero. The zoom-out completion restores HightDelta from here, and
	/// ZoomOutHero restores DistDelta.
	/// </summary>
	private float _baseHightDelta;
	public float _baseDistDelta;

	private float _baseCamSize;
	
	public Camera MainCam;
	public CameraScript CameraScript;

	/// <summary>
	/// While true, Update moves the rig along _normal instead of following the player.
	/// </summary>
	public bool _zooming;
	public bool _zoomingOut;
	private Vector3 _targetZoomPoint;

	/// <summary>
	/// Timers that end each zoom after one second of accumulated deltaTime.
	/// </summary>
	private float _zoomTimer;
	private Vector3 _direction;
	private Vector3 _normal;
	private float _dirLength;

	private float _zoomTime;
	private float _speed;
	/// <summary>
	/// Constant rate set by ZoomToHero that raises _speed each frame. Zoom-out reuses it unchanged.
	/// </summary>
	private float _zoomAccelearation;
	/// <summary>
	/// Change in orthographic size per second, chosen so that the size reaches its target after
	/// _zoomTime seconds.
	/// </summary>
	private float _cameSizeDelta;

	private float _zoomOutTimer;
	private float _zoomOutTime;

    public float FollowSpeed;

    public AudioClip GameplayTheme;

    public GameObject GlobalConfetti;


    public LevelBlock[] UnlockableBlocks;
    /// <summary>
    /// Live instances of UnlockableBlocks, using the same index. Slot 5 is also reused as the
    /// landing block when returning from the volcano.
    /// </summary>
    public LevelBlock[] UnlockableBlocksInst;
    public LevelBlock[] SpellBlocks;
    /// <summary>
    /// Index of the last unlockable block chosen; 0 means none is pending cleanup.
    /// </summary>
    public int UnlockableBlockNum;

    /// <summary>
    /// One-shot request flags, consumed and cleared by SetCurBlock when it builds the next block.
    /// </summary>
    public bool IsUnlockableTime;
    public bool IsBossTime;

    /// <summary>
    /// The live boss instance. It is destroyed once it becomes the previous block, or on Reset or
    /// teleport.
    /// </summary>
    public LevelBlock BossBlock;
    public LevelBlock BossBlockPref;
    public LevelBlock BossBlock2Pref;
    public LevelBlock BossBlock3Pref;
    public LevelBlock BossBlock4Pref;
    public LevelBlock BossBlock5Pref;
    public LevelBlock BossBlock6Pref;

	[SerializeField]
	private LevelBlock _princessSaveBlockPref;
    /// <summary>
    /// Live rescue block spawned right after a boss block. It is destroyed like the boss block.
    /// </summary>
    private LevelBlock _followerSaveBlock;

    private bool _bossBlockSet;
    private bool _bossBlockToDelete;

    /// <summary>
    /// When positive, this forces the next unlockable block index once, and is then cleared.
    /// </summary>
    public int NewTowerLevel;

    public AnimationCurve CharDash;
    public AnimationCurve FollowCurve;

    private bool _isFalling;
    private float _fallFollowTimer;
    /// <summary>
    /// Curve sampled over the one-second fall follow, with timer/1 in the range 0 to 1, to scale
    /// the vertical chase.
    /// </summary>
    public AnimationCurve _fallFollofSpeed;

    /// <summary>
    /// 0 means the follower intro; a value above 0 means spell block SpellBlocks[n-1].
    /// </summary>
    private int _introBlockN;

	private bool _isHeightCor;
    
    public LevelBlock PreviousBlock;
    public LevelBlock CurrentBlock;
    private LevelBlock NextBlock;
    /// <summary>
    /// Checkpoint of CurrentBlock. BlockCheck advances the chain when the player's x passes it.
    /// </summary>
    private Transform _currentCPTransform;

	[SerializeField]
	private GameObject _windTrails;
	[SerializeField]
	private GameObject _volcanoBack;

	[SerializeField]
	private LevelBlock[] _volcanoBlocks_1;
	[SerializeField]
	private LevelBlock _volcanoExitBlockPref;
	[SerializeField]
	private LevelBlock _volcanoExitBlock;

	[SerializeField]
	private LevelBlock[] _volcanoBlocksInsts;

	/// <summary>
	/// Number of blocks built since entering the volcano. The third one is the exit block.
	/// </summary>
	private int _volcanoLengthCounter = 0;

	/// <summary>
	/// Set by TeleportationBegining before WorldTeleport runs, and read there to choose the
	/// transition direction.
	/// </summary>
	[SerializeField]
	private string _teleportDestinationWorld;
	[SerializeField]
	private PortalScript _portalFromSummerlandPref;
	[SerializeField]
	private PortalScript _portalFromVolcanoPref;

    /// <summary>
    /// Raised with WorldName.Volcano when the player teleports back from the volcano.
    /// </summary>
    public static event Action<WorldName> WorldComplete;

    /// <summary>
    /// Raised once each zoom in or zoom out finishes its one-second animation.
    /// </summary>
    public static event Action ZoomedIn;

    public static event Action ZoomedOut;

    void Start ()
    {
        // The phase table must be filled before SetCurBlock indexes Phases[GameController.Phase].
        Phases[0] = PhaseBlock_1;
        Phases[1] = PhaseBlock_2;
        Phases[2] = PhaseBlock_3;
        Phases[3] = PhaseBlock_4;
        Phases[4] = PhaseBlock_4;
        Phases[5] = PhaseBlock_4;
        Phases[6] = PhaseBlock_4;
        Phases[7] = PhaseBlock_4;
        Phases[8] = PhaseBlock_4;
        Phases[9] = PhaseBlock_4;
        
        LevelControllerTransform = transform;
        CurSpeed = Speed;
        StartPosition = LevelControllerTransform.position;

        // Block 0 is the persistent scene block the chain starts from, so its checkpoint is the
        // first trigger.
        CurrentBlock = LevelBlocksList[0];
        _currentCPTransform = LevelBlocksList[0].CheckPoint.transform;
    }

    void FixedUpdate()
    {
        
    }

    void Update()
    {
        // All of the follow and zoom movement is skipped while _isGameOver is set, whether by
        // death or by the intro.
        if(!_isGameOver)
        {
            _curPos = LevelControllerTransform.position;

            if (_characterTransform)
            {
                // Proportional follow: with inertia, CurSpeed = FollowSpeed*(dx+DistDelta). For
                // example, with FollowSpeed 2, the player 3 units ahead and DistDelta 4, CurSpeed
                // = 2*7 = 14. Without inertia the rig copies the player's x velocity, so the
                // offset stays constant.
                if (_characterTransform.position.x - LevelControllerTransform.position.x >
                    -DistDelta)
                {
                    if (GameController.IsCameraInertionOn)
                    {
                        AccelTime += Time.deltaTime;
                        CurSpeed = FollowSpeed * (_characterTransform.position.x - LevelControllerTransform.position.x + DistDelta);
                    }
                    
                    else if (!GameController.IsCameraInertionOn)
                CurSpeed = _playerRigidBody.velocity.x;
                }
                else if (_characterTransform.position.x < LevelControllerTransform.position.x - DistDelta)
                {
                    // The player has fallen behind the offset, so the same formula gives a
                    // negative speed and the rig moves back toward the player.
                    CurSpeed = 1.0f*FollowSpeed * (_characterTransform.position.x - LevelControllerTransform.position.x + DistDelta);
                }
                else
                {
                    // Reached only when the player's x offset equals -DistDelta exactly.
                    CurSpeed = Speed;
                    CurAcceleration = 0;
                    AccelTime = 0;
                }
                
                // Initial climb at 3 units/s. It stops once the rig is 1.4 above the tower peak's
                // connection, or at y -1.5 when the tower is empty.
                if (_isRising && _curWorld != "volcano")
                {
                    if (GameController.HeroTower.Tower.Count > 0)
                    {
                        if (LevelControllerTransform.position.y >= GameController.HeroTower.TowerPeak.Connection.transform.position.y + 1.4f)
                        {
                            _isRising = false;
                        }
                        else
                        {
                            _vertSpeed = 3.0f;
                        }
                    }
                    else if (GameController.HeroTower.Tower.Count == 0)
                    {
                        if (LevelControllerTransform.position.y >= -1.5f)
                        {
                            _isRising = false;
                        }
                        else
                        {
                            _vertSpeed = 3.0f;
                        }
                    }
                }

                else if (Mathf.Abs(_characterTransform.position.y - LevelControllerTransform.position.y) > HightDelta && _curWorld != "volcano")
                {
                    // Outside the dead zone the rig rises at 4 when the player is above it. When
                    // the player is below, it matches the player's falling speed if negative, so
                    // it keeps pace, and otherwise moves at -4. Inside the dead zone vertical
                    // motion stops.
                    if (_characterTransform.position.y > LevelControllerTransform.position.y)
                    {
                        _vertSpeed = 4.0f;
                    }
                    else
                    {
                        if (_playerRigidBody.velocity.y < 0)
                        {
                            _vertSpeed = _playerRigidBody.velocity.y;
                        }
                        else
                            _vertSpeed = -4.0f;
                    }
                }
                else
                {
                    _vertSpeed = 0.0f;
                }
            }

            // Zoom-in movement: _speed grows by _zoomAccelearation each second. With a = 2*L over
            // one second, the distance is a/2 = L. For example, L 5 gives a 10, an end speed of 10
            // and 5 units travelled, which lands on the target point.
            if (_zooming)
            {
                _zoomTimer += Time.deltaTime;
                _speed += _zoomAccelearation * Time.deltaTime;
                LevelControllerTransform.position = _curPos + _normal*Time.deltaTime*_speed;

                // The size change is linear. A base size of 6 with target 4 gives _cameSizeDelta
                // -2, so the size is 4 after one second.
                MainCam.orthographicSize += _cameSizeDelta * Time.deltaTime;

                // When the zoom-in ends, the armor UI opens and listeners learn that the zoom is
                // done.
                if (_zoomTimer >= 1f)
                {
                    _zooming = false;
                    Debug.Log("_zoomTimer " + _zoomTimer);
                    _zoomTimer = 0;
                    _speed = 0;
					GameController.UIController.ShowArmor();
					GameController.IsArmorWindowEneble = true;
                    ZoomedIn.SafeInvoke();
                }
            }
            else
                LevelControllerTransform.position = _curPos + (_vector3x * CurSpeed + _vector3y * _vertSpeed) * Time.deltaTime;

            // The zoom-out retraces the zoom-in path along -_normal with the same acceleration. It
            // starts from _curPos, so it overwrites the follow step applied just above in the same
            // frame.
            if (_zoomingOut)
            {
                _zoomOutTimer += Time.deltaTime;
                _speed += _zoomAccelearation * Time.deltaTime;
                LevelControllerTransform.position = _curPos - _normal*Time.deltaTime*_speed;

                MainCam.orthographicSize += _cameSizeDelta * Time.deltaTime;

                if (_zoomOutTimer >= 1f)
                {
                    _zoomingOut = false;
                    Debug.Log("_zoomOutTimer " + _zoomOutTimer);
                    _zoomOutTimer = 0;
                    _speed = 0;
                    _zoomTimer = 0;
					// Restores the vertical dead zone that ZoomToHero widened to 8.
					HightDelta = _baseHightDelta;
					GameController.UIController.ShowStartMenu();
					GameController.IsArmorWindowEneble = false;
                    ZoomedOut.SafeInvoke();

                }
            }
            
        }
        else
        {
            // After death, and only once FalligDef has armed it, the rig follows the player's
            // velocity for one second. The vertical part is scaled by 1.3 times the curve value.
            if (_isFalling && _isGameOver && PlayerCharacter != null && _characterTransform != null && PlayerCharacter.IsDead)
            {
                _fallFollowTimer += Time.deltaTime;
                LevelControllerTransform.position = LevelControllerTransform.position + (_vector3x* _playerRigidBody.velocity.x + _vector3y* _playerRigidBody.velocity.y *1.3f * _fallFollofSpeed.Evaluate(_fallFollowTimer/1f)) * Time.deltaTime;
                if (_fallFollowTimer >= 1f)
                {
                    _fallFollowTimer = 0;
                    _isFalling = false;
                }
            }
        }

        // Intro pan: it runs even while _isGameOver is set. The speed is 2.5 times the gap to the
        // spot point, so a 10-unit gap gives 25 u/s and the rig slows as it closes in.
        if (IntroTimer > 0)
        {
            _curPos = LevelControllerTransform.position;

            CurSpeed = 2.5f * (IntroBlock.SpotPoint.transform.position.x - LevelControllerTransform.position.x);
            IntroTimer -= Time.deltaTime;
            LevelControllerTransform.position = _curPos + (_vector3x * CurSpeed + _vector3y * _vertSpeed) * Time.deltaTime;

            // The pan stops within 2 units of the spot point. IntroTimer is zeroed so that this
            // branch does not run again.
            if (IntroBlock.SpotPoint.transform.position.x - LevelControllerTransform.position.x < 2)
            {
                GameController.UIController.IntroPause();
                
                // The share button and Go button are offered only for spell-block intros.
                if (_introBlockN > 0)
                {
                    GameController.UIController.ShowCustomShareButton();
                    GameController.IsGoButtonActive = true;
                }

                CurSpeed = 0;
                GameController.IsIntroPause = true;
                IntroTimer = 0;
            }
        }

        // Returns the rig to the player using the same 2.5 proportional speed, and finishes the
        // intro once within 4 units.
        if (_introGoBack)
        {
            _curPos = LevelControllerTransform.position;
            CurSpeed = 2.5f * (PlayerCharacter.transform.position.x - LevelControllerTransform.position.x);
            LevelControllerTransform.position = _curPos + (_vector3x * CurSpeed + _vector3y * _vertSpeed) * Time.deltaTime;

            if (LevelControllerTransform.position.x - PlayerCharacter.transform.position.x < 4)
            {
                EndIntro();
                _introGoBack = false;
                CurSpeed = 0;
            }
        }

		// Eases the rig toward y -1 at 1 unit/s and stops inside the band from -1.05 to -0.95.
		if(_isHeightCor)
		{
			_curPos = LevelControllerTransform.position;

			if(_curPos.y > -0.95f)
			{
				LevelControllerTransform.position = (_curPos - _vector3y * Time.deltaTime);
			}
			else if(_curPos.y < -1.05f)
			{
				LevelControllerTransform.position = (_curPos + _vector3y * Time.deltaTime);
			}
			else
			{
				_isHeightCor = false;
			}
		}
    }

    public void GameStart()
    {
		// Sets the gameplay offsets, which are wider than the menu values that Reset uses. If
		// neither orientation flag is set, DistDelta keeps its current value.
		if(CameraScript._portrait)
        DistDelta = 4.0f;
		else if (CameraScript._landscape) 
		{
			DistDelta = 6f;
		}
        // Ends the initial climb so that the vertical dead zone logic takes over.
        _isRising = false;
    }

	public void HeightCorrect()
	{
		_isHeightCor = true;
	}

	public void StopVertCorrect()
	{
		_isHeightCor = false;
	}

    public void GameOver()
    {
        // The guard makes repeated calls harmless, so MonsterMockery runs once per game over.
        if(!_isGameOver)
        {
            _isGameOver = true;
            SpawnController.MonsterMockery();
            CurSpeed = 0;
        }
    }

    public void Revive()
    {
        if(_isGameOver)
        {
            _isGameOver = false;
        }
    }

    /// <summary>
    /// Returns to the summerland start state. In the tutorial it returns early after clearing the
    /// blocks, so backgrounds, clouds, boss and rescue blocks and the chain references are left as
    /// they are.
    /// </summary>
    public void Reset()
    {
		_curWorld = "summerland";
		GameController.CurWorld = "summerland";
		CameraScript.ResetCam ();
		// These are the menu offsets: 1.5 in portrait and 4 in landscape. GameStart widens them
		// for play.
		if (CameraScript._portrait) 
		{
			DistDelta = 1.5f;
		}
		else if (CameraScript._landscape)
		{
			DistDelta = 4f;
		}

		_isRising = true;
        _isGameOver = false;
        PlayerHeight = -1.888f;

        LevelBlocksList[0].gameObject.SetActive(true);
        
        // The tutorial keeps the rig where it is.
        if(!GameController.IsTutorial)
            LevelControllerTransform.position = StartPosition;
        SpawnController.MonstersReset();
        SpawnController.GoldFullDestroy();

        LevelBlocksList[0].ReturnToDefault();

        IsUnlockableTime = false;

        // Block 0 stays active as the start block. Any other current or previous pooled block is
        // reset and hidden.
        if(CurrentBlock != null && CurrentBlock != LevelBlocksList[0])
        {
            CurrentBlock.ReturnToDefault();
            CurrentBlock.gameObject.SetActive(false);
        }

        if (PreviousBlock != null && PreviousBlock != LevelBlocksList[0])
        {
            PreviousBlock.ReturnToDefault();
            PreviousBlock.gameObject.SetActive(false);
        }

        CurBlock = 0;
        PrevBlock = 0;
        

        if (UnlockableBlockNum != 0)
        {
            if ( UnlockableBlocksInst[Math.Abs(UnlockableBlockNum)] != null)
            {
                Destroy(UnlockableBlocksInst[Math.Abs(UnlockableBlockNum)].gameObject);
            }
            UnlockableBlockNum = 0;
        }

        // Destroys every live unlockable instance, including slot 5 if it was used as a volcano
        // landing block.
        for (int i = 0; i <= UnlockableBlocksInst.Length-1; i++)
        {
            if (UnlockableBlocksInst[i] != null)
            {
                Destroy(UnlockableBlocksInst[i].gameObject);
            }
        }

        if(GameController.IsTutorial)
        {
            return;
        }

        foreach (MountainScript item in CurSecondPlanIslandsList)
        {
            if (item)
            {
                Destroy(item.gameObject);
            }
        }

        CurSecondPlanIslandsList.Clear();

        if (CloudController.gameObject.activeSelf)
        {
            CloudController.Reset();
        }


        if (BossBlock)
        {
            Destroy(BossBlock.gameObject);
        }
        IsBossTime = false;
        _bossBlockSet = false;
        _bossBlockToDelete = false;

		if(_followerSaveBlock)
		{
			Destroy(_followerSaveBlock.gameObject);
		}

        // Rebuilds the chain so that the next checkpoint crossing builds from block 0's exit.
        PreviousBlock = null;
        CurrentBlock = LevelBlocksList[0];
        _currentCPTransform = CurrentBlock.CheckPoint.transform;
    }

	public void TeleportationBegining(string _world)
	{
		// Nothing is scheduled during game over. The hero is hidden after 0.6 s and the world
		// switches after 1.25 s.
		if(GameController.isGameOver)
		{
			return;
		}
		GameController.isGameStarted = false;
		MonoSingleton<CoroutinesHolder>.Instance.AfterSeconds(1.25f, ()=>WorldTeleport ());
		MonoSingleton<CoroutinesHolder>.Instance.AfterSeconds (0.6f, ()=>HeroDeactivation());
		// The destination must be set before the 1.25 s callback reads it.
		_teleportDestinationWorld = _world;
	}

	public void WorldTeleport()
	{	if(GameController.isGameOver)
		{
			return;
		}


//===============SUMM->VOLC
		if (_curWorld == "summerland" && _teleportDestinationWorld == "volcano") {
			GameController.isGameStarted = true;
			_windTrails.gameObject.SetActive (false);
			GameController.isGameStarted = false;

			SpawnController.MonstersReset ();
			SpawnController.GoldFullDestroy ();
			
			GameController.isGameStarted = true;
			IsUnlockableTime = false;
			
			if (UnlockableBlockNum != 0) {
				if (UnlockableBlocksInst [Math.Abs (UnlockableBlockNum)] != null) {
					Destroy (UnlockableBlocksInst [Math.Abs (UnlockableBlockNum)].gameObject);
				}
				UnlockableBlockNum = 0;
			}
			
			// Index 0 is skipped because block 0 is the persistent start block and is not hidden
			// here.
			if(CurBlock != 0)
			{
				LevelBlocksList[CurBlock].ReturnToDefault();
				LevelBlocksList[CurBlock].gameObject.SetActive(false);
			}

			if(PrevBlock != 0)
			{
				LevelBlocksList[PrevBlock].ReturnToDefault();
				LevelBlocksList[PrevBlock].gameObject.SetActive(false);
			}
			
			CurBlock = 0;
			PrevBlock = 0;
			
			foreach (MountainScript item in CurSecondPlanIslandsList) {
				if (item) {
					Destroy (item.gameObject);
				}
			}
			
			CurSecondPlanIslandsList.Clear ();
			
			if (CloudController.gameObject.activeSelf) {
				CloudController.Reset ();
			}
			
			
			if (BossBlock) {
				Destroy (BossBlock.gameObject);
			}
			IsBossTime = false;
			_bossBlockSet = false;
			_bossBlockToDelete = false;
			
			if(_followerSaveBlock)
			{
				Destroy(_followerSaveBlock.gameObject);
			}
			
			// CurrentBlock is briefly set to block 0 and then replaced by the volcano start block.
			// The new block is instantiated each teleport, in place of the last trip's.
			PreviousBlock = null;
			CurrentBlock = LevelBlocksList[0];
			_currentCPTransform = CurrentBlock.CheckPoint.transform;


			// A new volcano start block replaces the one from the previous trip.
			if (_volcanoBlocksInsts[0]) Destroy(_volcanoBlocksInsts[0].gameObject);
			// The start block is created at the player's x and y -100. The rig is raised to 0.5
			// above it, and the player is put on it.
			CurrentBlock = _volcanoBlocksInsts[0] = Instantiate<LevelBlock>(_volcanoBlocks_1[0],new Vector3(_characterTransform.position.x, -100, 0) , Quaternion.identity);
			transform.position = new Vector3 (transform.position.x, CurrentBlock.transform.position.y + 0.5f, transform.position.z);
			_currentCPTransform = CurrentBlock.CheckPoint.transform;
			PlayerCharacter.transform.position = new Vector3(CurrentBlock.transform.position.x, CurrentBlock.transform.position.y, PlayerCharacter.transform.position.z);
			PlayerCharacter.AdjustColor ("volcano");
			if(PlayerCharacter.gameObject.GetComponent<EffectController>())
			{
				PlayerCharacter.gameObject.GetComponent<EffectController>().AdjustColor("volcano");
			}
			// The portal effect is spawned 1 below and 1 behind the block and removed after 4
			// seconds.
			PortalScript portal = Instantiate<PortalScript>(_portalFromSummerlandPref, new Vector3(CurrentBlock.transform.position.x, CurrentBlock.transform.position.y-1, CurrentBlock.transform.position.z+1) , Quaternion.identity);
			Destroy(portal.gameObject, 4f);
			_curWorld = "volcano";
            GameController.CurWorld = "volcano";
            CurrentBlock.LevelController = this;
			GameController.CameraScript.ResetCam ();
			// The hero stays hidden until HeroActivation runs 0.75 s later.
			PlayerCharacter.gameObject.SetActive (false);
            PlayerCharacter.StopShooting = true;
            GameController.isGameStarted = false;
			// Restarts the count so that two random volcano blocks come before the exit block.
			_volcanoLengthCounter = 0;
			MonoSingleton<CoroutinesHolder>.Instance.AfterSeconds (0.75f, ()=>HeroActivation());
		}
//===============VOLC->SUMM		
		else if (_curWorld == "volcano" && _teleportDestinationWorld == "summerland") {
			GameController.isGameStarted = true;
			_windTrails.gameObject.SetActive (true);
			GameController.isGameStarted = false;
			
			SpawnController.MonstersReset ();
			SpawnController.GoldFullDestroy ();
			
			GameController.isGameStarted = true;

			// Both blocks are dereferenced directly here, so the volcano chain is expected to hold
			// a current and a previous block at this point.
			CurrentBlock.ReturnToDefault ();
			CurrentBlock.gameObject.SetActive (false);
			PreviousBlock.ReturnToDefault ();
			PreviousBlock.gameObject.SetActive (false);
			
			CurBlock = 0;
			PrevBlock = 0;

			foreach (MountainScript item in CurSecondPlanIslandsList) {
				if (item) {
					Destroy (item.gameObject);
				}
			}
			
			CurSecondPlanIslandsList.Clear ();
			
			if (CloudController.gameObject.activeSelf) {
				CloudController.Reset ();
			}
						
			
			PreviousBlock = null;
			// Unlockable slot 5 serves as the landing block, reused if it exists and otherwise
			// created at the player's x with y 0.
			if(!UnlockableBlocksInst[5])
			UnlockableBlocksInst[5] = Instantiate<LevelBlock>(UnlockableBlocks[5],new Vector3(_characterTransform.position.x, 0, 0) , Quaternion.identity);
			else
			{
				UnlockableBlocksInst[5].transform.position = new Vector3(_characterTransform.position.x, 0, 0);
			}
			CurrentBlock = UnlockableBlocksInst[5];
			CurrentBlock.gameObject.SetActive(true);
			// The rig and the player are placed 3 units left of the landing block's spot point.
			transform.position = new Vector3 (CurrentBlock.SpotPoint.transform.position.x-3, CurrentBlock.SpotPoint.transform.position.y + 0.5f, transform.position.z);
			_currentCPTransform = CurrentBlock.CheckPoint.transform;
			PlayerCharacter.transform.position = new Vector3(CurrentBlock.SpotPoint.transform.position.x-3, CurrentBlock.SpotPoint.transform.position.y, PlayerCharacter.transform.position.z);
			PlayerCharacter.AdjustColor("summerland");
			if(PlayerCharacter.gameObject.GetComponent<EffectController>())
			{
				PlayerCharacter.gameObject.GetComponent<EffectController>().AdjustColor("summerland");
			}
			PortalScript portal = Instantiate<PortalScript>(_portalFromVolcanoPref, new Vector3(PlayerCharacter.transform.position.x, CurrentBlock.transform.position.y, CurrentBlock.transform.position.z+1) , Quaternion.identity);
			Destroy(portal.gameObject, 4f);
			_curWorld = "summerland";
            GameController.CurWorld = "summerland";
            CurrentBlock.LevelController = this;
			GameController.CameraScript.ResetCam ();
			PlayerCharacter.gameObject.SetActive (false);
            PlayerCharacter.StopShooting = false;
			GameController.isGameStarted = false;
			MonoSingleton<CoroutinesHolder>.Instance.AfterSeconds (0.75f, ()=>HeroActivation());
			// Reports that the volcano world has been completed.
			ExtentionMethods.SafeInvoke (WorldComplete, WorldName.Volcano);
		}

	}

	private void HeroDeactivation()
	{
		PlayerCharacter.gameObject.SetActive (false);
		PlayerCharacter.PlayFlash ();
		GameController.isGameStarted = false;
	}

	private void HeroActivation()
	{
		PlayerCharacter.gameObject.SetActive (true);
		PlayerCharacter.PlayFlash ();
		GameController.isGameStarted = true;
	}

    public void SetRigidBody()
    {
        // Caches what Update's follow branches read. Until this runs, they are skipped.
        _playerRigidBody = PlayerCharacter.GetComponent<Rigidbody2D>();
        _characterTransform = PlayerCharacter.transform;
    }

    public void BlockCheck()
    {
      
        // Passing the checkpoint in x is what advances the chain by one block.
        if (_characterTransform.position.x > _currentCPTransform.position.x)
        {
            BlockSet();
        }

    }

    public void BlockSet()
    {
        // The order matters: RemovePrevBlock moves CurrentBlock into PreviousBlock, and
        // SetCurBlock places the new block at that block's ExitPoint.
        RemovePrevBlock();
        SetCurBlock();
    }

    private void RemovePrevBlock()
    {
        // Clears the spawned monsters and gold before SetCurBlock sets them for the new block.
        SpawnController.MonstersDestroy();
        SpawnController.GoldDestroy();

        // Unlockable, boss and rescue blocks are single-use and destroyed. Pooled blocks are reset
        // and hidden for reuse.
        if (PreviousBlock != null && PreviousBlock == UnlockableBlocksInst[UnlockableBlockNum] && UnlockableBlocksInst[UnlockableBlockNum] != null)
        {
            Destroy(UnlockableBlocksInst[UnlockableBlockNum].gameObject);
        }
        else if (PreviousBlock != null && PreviousBlock == BossBlock)
        {
            Destroy(BossBlock.gameObject);
        }
        else if (PreviousBlock != null && PreviousBlock == _followerSaveBlock)
        {
            Destroy(_followerSaveBlock.gameObject);
        }
        else if(PreviousBlock != null)
        {
            PreviousBlock.ReturnToDefault();
            PreviousBlock.gameObject.SetActive(false);
        }

        // After this shift, PrevBlock equals CurBlock, which forces the reroll loops in
        // SetCurBlock to pick a different index.
        if (CurrentBlock != null)
        {
            PreviousBlock = CurrentBlock;
        }

        PrevBlock = CurBlock;
    }

    private void SetCurBlock()
    {
        //Volcano block behaviour
        if(_curWorld == "volcano")
        {
            // The counter goes 1 and 2 on the first two crossings after a teleport, which give
            // random blocks, and reaches 3 on the third, which builds the exit block.
            _volcanoLengthCounter ++;
            if(_volcanoLengthCounter < 3)
            {
                    // Random.Range with ints excludes the upper bound, so indices 1 to Length-1
                    // are drawn and index 0, the start block, is never picked.
                    while (CurBlock == PrevBlock) {
                        CurBlock = Random.Range (1, _volcanoBlocks_1.Length);
                    }

                // Volcano blocks are created on first use and then reused from
                // _volcanoBlocksInsts.
                if (_volcanoBlocksInsts[CurBlock] == null) {
                    _volcanoBlocksInsts[CurBlock] = Instantiate (_volcanoBlocks_1 [CurBlock], PreviousBlock.ExitPoint.transform.position, Quaternion.identity);
                }

                CurrentBlock = _volcanoBlocksInsts[CurBlock];
                CurrentBlock.transform.position = PreviousBlock.ExitPoint.transform.position;
                CurrentBlock.gameObject.SetActive (true);
                    _currentCPTransform = CurrentBlock.CheckPoint.transform;
                    CurrentBlock.LevelController = this;
                SpawnController.MonstersSet ();
                SpawnController.GoldSet ();
            }
            else
            {
                // The exit block is created once and reused on later trips.
                if (_volcanoExitBlock == null) {
                    _volcanoExitBlock = Instantiate (_volcanoExitBlockPref, PreviousBlock.ExitPoint.transform.position, Quaternion.identity);
                }

                CurrentBlock = _volcanoExitBlock;
                CurrentBlock.gameObject.SetActive (true);
                CurrentBlock.transform.position = PreviousBlock.ExitPoint.transform.position;

                _currentCPTransform = CurrentBlock.CheckPoint.transform;
                CurrentBlock.LevelController = this;
                SpawnController.MonstersSet();
                SpawnController.GoldSet();
            }
        }
        //Summerland Block Behaviour
        else if (IsUnlockableTime)
        {
            // The choice is forced by NewTowerLevel, or random. For tower level 5 or below it is 1
            // to level+4, so level 2 gives 1 to 6; above 5 it is 1 to 9.
            if(NewTowerLevel > 0)
            {
                UnlockableBlockNum = NewTowerLevel;
                NewTowerLevel = 0;
            }
            else if((int)GameData.Tower.CurrentLevel <= 5)
             UnlockableBlockNum = Random.Range(1, ((int)GameData.Tower.CurrentLevel)+5);
            else 
                UnlockableBlockNum = Random.Range(1, 10);

            // Any earlier instance in the chosen slot is replaced by a new copy from the prefab.
            if( UnlockableBlocksInst[UnlockableBlockNum] != null)
            {
                Destroy(UnlockableBlocksInst[UnlockableBlockNum].gameObject);
            }

            UnlockableBlocksInst[UnlockableBlockNum] = Instantiate(UnlockableBlocks[UnlockableBlockNum], UnlockableBlocks[UnlockableBlockNum].transform.position, Quaternion.identity);
            CurrentBlock = UnlockableBlocksInst[UnlockableBlockNum];

            IsUnlockableTime = false;
            
            if (PreviousBlock != null)
            {
                CurrentBlock.transform.position = PreviousBlock.ExitPoint.transform.position;
            }
            else
            {
                CurrentBlock.transform.position = LevelBlocksList[0].ExitPoint.transform.position;
            }
            CurrentBlock.LevelController = this;
            CurrentBlock.gameObject.SetActive(true);
            _currentCPTransform = CurrentBlock.CheckPoint.transform;
        }
        else if (IsBossTime)
        {
            // The boss prefab depends on the phase: up to 3 gives the first, 4 or 5 the second, 6
            // the third, 7 the fourth, 8 the fifth, and 9 or more the sixth.
            if (GameController.Phase <= 3)
            {
                BossBlock = Instantiate(BossBlockPref, BossBlockPref.transform.position, Quaternion.identity);
            }
            else if(GameController.Phase <= 5)
            {
                BossBlock = Instantiate(BossBlock2Pref, BossBlockPref.transform.position, Quaternion.identity);
            }
            else if (GameController.Phase < 7)
            {
                BossBlock = Instantiate(BossBlock3Pref, BossBlockPref.transform.position, Quaternion.identity);
            }
            else if (GameController.Phase < 8)
            {
                BossBlock = Instantiate(BossBlock4Pref, BossBlockPref.transform.position, Quaternion.identity);
            }

            else if (GameController.Phase < 9)
            {
                BossBlock = Instantiate(BossBlock5Pref, BossBlockPref.transform.position, Quaternion.identity);
            }

            else if (GameController.Phase >= 9)
            {
                BossBlock = Instantiate(BossBlock6Pref, BossBlockPref.transform.position, Quaternion.identity);
            }

            CurrentBlock = BossBlock;

            if (PreviousBlock != null)
            {
                CurrentBlock.transform.position = PreviousBlock.ExitPoint.transform.position;
            }
            else
            {
                CurrentBlock.transform.position = LevelBlocksList[0].ExitPoint.transform.position;
            }

            SpawnController.MonstersSet();
            SpawnController.GoldSet();
            CurrentBlock.LevelController = this;
            CurrentBlock.gameObject.SetActive(true);
            _currentCPTransform = CurrentBlock.CheckPoint.transform;

            // The phase advances once the boss block is placed, and the boss request is consumed.
            GameController.UpdatePhase();
            IsBossTime = false;
        }
        else
        {
			// Finds the first follower whose phase matches the current phase and who is not yet
			// available, meaning one still to rescue.
			var prisoner = Assets.Scripts.Extentions.SingletonResourcesAsset<Assets.Scripts.Player.Followers.FollowersData>.Instance.FirstOrDefault(d => d.Value.Phase == GameController.Phase && !GameData.Followers.GetIsFollowerAvailable(d.Key));

            // The rescue block is built only directly after a boss block and only if such a
            // follower exists.
            if (PreviousBlock != null && PreviousBlock == BossBlock && prisoner != null)
            {
                _followerSaveBlock = Instantiate(prisoner.Value.RescueBlock,
                    PreviousBlock.ExitPoint.transform.position, Quaternion.identity);
                CurrentBlock = _followerSaveBlock;
                CurrentBlock.LevelController = this;
                CurrentBlock.gameObject.SetActive(true);
                _currentCPTransform = CurrentBlock.CheckPoint.transform;
            }
            else
            {
                // On entry CurBlock equals PrevBlock, since RemovePrevBlock just copied it, so at
                // least one draw from the phase list always happens.
                while (CurBlock == PrevBlock)
                {
                    CurBlock = Phases[GameController.Phase][Random.Range(0, Phases[GameController.Phase].Length)];
                }


                // Phase blocks are created from LevelBlocksListPrefs on first use and pooled in
                // LevelBlocksList afterwards.
                if (!LevelBlocksList[CurBlock])
                {
                                LevelBlocksList[CurBlock] =
                                    Instantiate(LevelBlocksListPrefs[CurBlock],
                                        LevelBlocksListPrefs[CurBlock].transform.position, Quaternion.identity);
                    LevelBlocksList[CurBlock].LevelController = this;
                }

                CurrentBlock = LevelBlocksList[CurBlock];

                if (PreviousBlock != null)
                {
                    CurrentBlock.transform.position = PreviousBlock.ExitPoint.transform.position;
                }
                else
                {
                    CurrentBlock.transform.position = LevelBlocksList[0].ExitPoint.transform.position;
                }
                CurrentBlock.LevelController = this;
                CurrentBlock.gameObject.SetActive(true);

                _currentCPTransform = CurrentBlock.CheckPoint.transform;
                SpawnController.MonstersSet();
                SpawnController.GoldSet();
            }
        }
    }

    public void SecondPlanObjSet()
    {
            // Spawns 21 units ahead of the rig with an integer y offset from -5 to 4, because the
            // int overload excludes 5. The object is tracked for cleanup.
            MountainScript mount = Instantiate(SecondPlanIslands[Random.Range(0, SecondPlanIslands.Length)], LevelControllerTransform.position + new Vector3(21, Random.Range(-5, 5), 0f) , Quaternion.identity);
            mount.LevelController = this;
            CurSecondPlanIslandsList.Add(mount);
    }

    public void ThirdPlanObjSet()
    {
		if (_curWorld == "volcano") {
			// Volcano background uses a fixed offset of (35, -15, -1.1) instead of a random
			// height.
			MountainScript mount = Instantiate (_volcanoThirdPlan [Random.Range (0, _volcanoThirdPlan.Length)], LevelControllerTransform.position + new Vector3 (35, -15, -1.1f), Quaternion.identity);
			mount.LevelController = this;
			CurSecondPlanIslandsList.Add (mount);
		}
		else
		{
			MountainScript mount = Instantiate (ThirdPlanIslands [Random.Range (0, ThirdPlanIslands.Length)], LevelControllerTransform.position + new Vector3 (21, Random.Range (-5, 5), 0f), Quaternion.identity);
			mount.LevelController = this;
			CurSecondPlanIslandsList.Add (mount);
		}
   }

    public void FourthPlanObjSet()
    {
        // Same placement as the second plan, but at z 2.
        MountainScript mount = Instantiate(FourthPlanIslands[Random.Range(0, FourthPlanIslands.Length)], LevelControllerTransform.position + new Vector3(21, Random.Range(-5, 5), 2f), Quaternion.identity);
        mount.LevelController = this;
        CurSecondPlanIslandsList.Add(mount);
    }
//--------Intro -----

    public void ShowIntroBlock(int introBlockNum)
    {
        // Marks the rig as game over so that the normal follow stops during the intro. The Update
        // intro pan then drives the rig.
        _introBlockN = introBlockNum;
        _isGameOver = true;
        if (introBlockNum == 0)
        {
			// Prefers any follower who is not yet available and falls back to the Princess entry.
			// Without either, no intro is shown.
			var prisoner = Assets.Scripts.Extentions.SingletonResourcesAsset<Assets.Scripts.Player.Followers.FollowersData>.Instance.FirstOrDefault(d => !GameData.Followers.GetIsFollowerAvailable(d.Key));

			if(prisoner == null)
			{
				prisoner = Assets.Scripts.Extentions.SingletonResourcesAsset<Assets.Scripts.Player.Followers.FollowersData>.Instance.FirstOrDefault(d => d.Key == FollowerType.Princess);
			}

            if(prisoner == null)
            {
                Debug.LogError("Unable to get intro block!");
                return;
            }

            IntroBlock = Instantiate(prisoner.Value.IntroBlock);
        }
        else if (introBlockNum > 0)
        {
            // Spell intros are numbered from 1, so intro n uses SpellBlocks[n-1].
            IntroBlock = Instantiate<LevelBlock>(SpellBlocks[introBlockNum-1], SpellBlocks[introBlockNum - 1].transform.position, Quaternion.identity);
        }
        IntroBlock.gameObject.SetActive(true);
        _vertSpeed = 0;
        // Gives the pan up to 5 seconds. The rig's y is snapped to the spot point's height so that
        // the pan is purely horizontal.
        IntroTimer = 5;
        LevelControllerTransform.position = new Vector3(LevelControllerTransform.position.x, IntroBlock.SpotPoint.transform.position.y, LevelControllerTransform.position.z);

    }

    public void ReturnToBegin()
    {
        // Starts the return pan in Update, which calls EndIntro when it gets close to the player.
        _introGoBack = true;
    }

    public void EndIntro()
    {
        GameController.IsIntroPlayed = true;
        if (_introBlockN == 0)
        {
            // The follower intro is deferred by 86400 seconds, one day. The time is stored as a
            // string through the local DateTime format.
            var tomorrow = System.DateTime.Now.AddSeconds(86400);
            Assets.Scripts.Services.PlayerPrefs.SetString("NextIntroTime", tomorrow.ToString());
        }
        GameController.UIController.ShowStartMenu();
        GameController.UIController.UnlockLine.gameObject.SetActive(false);
        if (GameSettings.GameSessionsAmount == 0)
        {
            GameController.UIController.HideCurtains();
        }
        Destroy(IntroBlock.gameObject);
        // Resumes the normal follow and clears the intro kind.
        _isGameOver = false;
        _introBlockN = 0;
    }

	public void ZoomToHero()
	{
        // Does nothing when the UI is not active. The current offsets and camera size are saved
        // for the zoom-out.
        if (!GameController.UIController.IsUiActive)
            return;
		_isRising = false;
		_zooming = true;
		_baseDistDelta = DistDelta;
		_baseHightDelta = HightDelta;
		_baseCamSize = MainCam.orthographicSize;
		DistDelta = 0;
		// A dead zone of 8 keeps the vertical follow from pulling against the zoom movement.
		HightDelta = 8;

		if(GameController.HeroTower.Tower.Count == 0)
		{

			if (CameraScript._portrait) {
				_targetZoomPoint = new Vector3 (-1.35f, -3f, 2f);
			} else if (CameraScript._landscape) {
				_targetZoomPoint = new Vector3 (-1.35f, -3.7f, 2f);
			}
		}
		else
		{
			if(CameraScript._portrait)
			_targetZoomPoint = GameController.HeroTower.TowerPeak.Connection.transform.position + new Vector3(0, 0.3f,0);
			else if (CameraScript._landscape) 
			{
				_targetZoomPoint = GameController.HeroTower.TowerPeak.Connection.transform.position - new Vector3 (0, 0.8f, 0);
			}
		}

		// The direction is measured from the last _curPos snapshot. Its length uses only x and y,
		// and it drives both the unit direction and the acceleration.
		_direction = _targetZoomPoint - _curPos;
		_dirLength = Mathf.Sqrt(_direction.x * _direction.x + _direction.y * _direction.y);

		_zoomAccelearation = 2f*_dirLength;
		_normal = _direction/_dirLength;

		_zoomTime = 1f;
		if (CameraScript._portrait) {
			// Target sizes are 4 in portrait and 4.2 in landscape, reached after _zoomTime, which
			// is one second.
			_cameSizeDelta = (4f - _baseCamSize)/_zoomTime;
		} else {
			_cameSizeDelta = (4.2f - _baseCamSize) / _zoomTime;
		}

		DistDelta = 0.6f;
        CameraScript.IsZoomed = true;
	}

	public void ZoomOutHero()
	{
		// Uses _zoomTime, _normal and _zoomAccelearation left by ZoomToHero, so it is meant to
		// follow a zoom-in. The size returns to the orientation's default.
		DistDelta = _baseDistDelta;
		_zoomingOut = true;

		if (CameraScript._portrait) {
			_cameSizeDelta = (CameraScript.PortrSize - MainCam.orthographicSize) / _zoomTime;
		} else {
			_cameSizeDelta = (CameraScript.LandsSize - MainCam.orthographicSize) / _zoomTime;
		}
        CameraScript.IsZoomed = false;
        Debug.Log("_zoomTime " + _zoomTime);
	}

    public void ResetCamera()
    {
        CameraScript.ResetCam();
    }

	public void FalligDef()
	{
		// Arms the one-second fall follow, which Update runs only when the game is over and the
		// player is dead.
		_isFalling = true;
	}
}
