/*
 * Sizes and places an orthographic camera for portrait or landscape screens, and applies a short
 * one-step shake. Update switches layout when the screen's aspect flips. In portrait, while the
 * game runs, it also slowly widens the view toward a ceiling. SetPortrait and SetLandscape take a
 * size from CamSize by world and orientation, or fixed zoomed values, and also move the
 * LevelController, set its distance and follow speed, and shift the tap-text UI. The shake state
 * is static, so the static Shake works only after Start has stored the transform.
 */
using UnityEngine;
using Assets.Scripts.UI.Panels;
using Assets.Scripts.Services.GameData;


public class CameraScript : MonoBehaviour 
{

	public CharacterController PlayerCharacter;
	public GameController GameController;
	public LevelController LevelController;


	Camera Camera;


	public float ShakeTimeout;
	/// <summary>
	/// _isShake, _shakeTimer, _transform and _ShakeVector are static so the static Shake can reach
	/// them; they are shared by every instance.
	/// </summary>
	static bool _isShake;
	static float _shakeTimer;
	static Transform _transform;
	Vector3 _curPos;
	static Vector3 _ShakeVector;
	public bool _landscape;
	public bool _portrait;

	float _camSize;
    public float PortrSize;
	float _basicPortrSize;
	public float LandsSize;
	public bool IsZoomed;

	[SerializeField] int _portSizeVolcano;
	[SerializeField] int _landSizeVolcano;
	[SerializeField] float _curOrtoSize;
	[SerializeField] float _targetOrtoSize;
	[SerializeField] float _maxOrtoSize;
	[SerializeField] float _basicMaxOrtoSize;



	void Start()
	{
		Camera = GetComponent<Camera>();
		_transform = transform;
		_curPos = _transform.position;
		_ShakeVector = new Vector3 (0.15f, 0.1f, 0);
		_basicPortrSize = PortrSize;

		_basicMaxOrtoSize = _maxOrtoSize;
	}



	void Update()
	{
		if (_isShake) 
		{
			_shakeTimer += Time.deltaTime;
			if (_shakeTimer > ShakeTimeout) 
			{
				_isShake = false;
				_shakeTimer = 0;
				// Undoes the offset Shake applied, so the camera returns to where it stood before
				// the shake.
				_transform.position += _ShakeVector;
			}
		}

		// A square screen matches neither branch and keeps its layout. The flags are set only at
		// the end of SetPortrait and SetLandscape, so if their guard returns early the switch is
		// tried again every frame.
		if ((Screen.height > Screen.width) && (!_portrait))
		{
			SetPortrait ();
		}
		else if ((Screen.height < Screen.width) && (!_landscape))
		{
			SetLandscape ();
		}

		// Grows the view by 0.5 units per second, about 0.0083 per frame at 60 fps; the last step
		// can pass _maxOrtoSize by up to one frame's growth.
		if (_portrait && GameController.isGameStarted && Camera.orthographicSize < _maxOrtoSize) 
		{
			_curOrtoSize = Camera.orthographicSize + 0.5f * Time.deltaTime;
			Camera.orthographicSize = _curOrtoSize;
		}
	}



	public void SetPortrait()
	{
		if ((LevelController.LevelControllerTransform == null) || (PlayerCharacter.CharacterControllerTransform == null) )
		{
			return;
		}
        ScreenController.Instance.SetPortraitOffsetsX();
		// Zoomed mode ignores CamSize and uses a fixed size of 4. It aims the LevelController at
		// the top of the hero tower, or at a fixed point when the tower is empty.
		if (!IsZoomed)
		{
			Camera.orthographicSize = CamSize ("portrait");
            if (GameController.isGameStarted) {
                LevelController.DistDelta = 4;
            } else {
                LevelController.DistDelta = 1.5f;
            }
			LevelController.LevelControllerTransform.position = new Vector3 (PlayerCharacter.CharacterControllerTransform.position.x + 2, LevelController.LevelControllerTransform.position.y, 2);
		} 
		else {
			Camera.orthographicSize = 4;
			if (GameController.HeroTower.Tower.Count == 0) 
			{
				LevelController.LevelControllerTransform.position = new Vector3 (-1.35f, -3, 2);
			} 
			else 
			{
				LevelController.LevelControllerTransform.position = new Vector3 (0, GameController.HeroTower.TowerPeak.Connection.transform.position.y, 0);
			}
			LevelController.DistDelta = 0.6f;
			LevelController._baseDistDelta = 4;
		}

		_camSize = CamSize ("portrait");

		// A portrait screen up to 1.775 times taller than wide keeps the base maximum; a taller
		// one scales it from there on.
		if ((float)Screen.height / Screen.width <= 1.775f) {
			_maxOrtoSize = _basicMaxOrtoSize;
		} else {
			_maxOrtoSize = _basicMaxOrtoSize * (float)Screen.height / Screen.width / 1.775f;
		}

		// Worlds other than these two leave the camera's local position unchanged.
		if (GameController.CurWorld == "summerland")
		{
			_transform.localPosition = new Vector3 (0, 0.1f, -10);
		} 
		else if (GameController.CurWorld == "volcano")
		{
			_transform.localPosition = new Vector3 (0, -4.4f, -10);
		}
		LevelController.FollowSpeed = 5;
		GameController.UIController.TapTextTransform.anchoredPosition = new Vector2 (0, -140);

		_portrait = true;
		_landscape = false;
	}



	public void SetLandscape()
	{
		if ((LevelController.LevelControllerTransform == null) || (PlayerCharacter == null) || (PlayerCharacter.CharacterControllerTransform == null))
		{
			return;
		}
        ScreenController.Instance.SetLandscapeOfssetsX();
		if (!IsZoomed)
		{
			Camera.orthographicSize = CamSize ("landscape");
			LevelController.LevelControllerTransform.position = new Vector3 (PlayerCharacter.CharacterControllerTransform.position.x + 2, LevelController.LevelControllerTransform.position.y, 2);
            if (GameController.isGameStarted) {
                LevelController.DistDelta = 6;
            } else {
                LevelController.DistDelta = 4;
            }
		} 
		else {
			// Landscape zoom uses 4.2 and sits one unit below the tower peak, unlike portrait.
			Camera.orthographicSize = 4.2f;
			if (GameController.HeroTower.Tower.Count == 0) 
			{
				LevelController.LevelControllerTransform.position = new Vector3 (-1.35f, -3.75f, 2);
			} 
			else 
			{
				LevelController.LevelControllerTransform.position = new Vector3 (0, GameController.HeroTower.TowerPeak.Connection.transform.position.y - 1, 0);
			}
			LevelController.DistDelta = 0.6f;
			LevelController._baseDistDelta = 6;
		}

		_camSize = CamSize ("landscape");

		_transform.localPosition = new Vector3 (0.15f, 0, -10);
		LevelController.FollowSpeed = 3;

		GameController.UIController.TapTextTransform.anchoredPosition = new Vector2 (0, -20);

		_portrait = false;
		_landscape = true;
	}



	/// <summary>
	/// Moves the camera by minus _ShakeVector and restarts the timer. If a shake is already
	/// running, its offset is undone first, so repeated calls never stack offsets.
	/// </summary>
	public static void Shake()
	{
		if (_isShake) 
		{
			_transform.position += _ShakeVector;
		}
		_shakeTimer = 0;
		_isShake = true;
		_transform.position -= _ShakeVector;
	}


	public void ChangOrtSize(float sz)
	{
		Debug.Log ("Odd_behav_ChangOrtSize");
		GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Odd_behav_ChangOrtSize");
	}

    /// <summary>
    /// Unlike Update, applies the layout even when the current flags already match it; a square
    /// screen is left untouched.
    /// </summary>
    public void ResetCam() {
        if (Screen.height > Screen.width)
        {
            _portrait = true;
            _landscape = false;
            SetPortrait();
        }
        else if (Screen.height < Screen.width)
        {
            _portrait = false;
            _landscape = true;
            SetLandscape();
        }
    }

    /// <summary>
    /// Falls back to 8 for any orientation or world not listed. Portrait sizes grow with the aspect
    /// beyond 1.775; landscape sizes are used as set.
    /// </summary>
    private float CamSize(string _orientation) {
        float _returnSize = 8;

        switch (_orientation) {
            case "portrait":
                switch (GameController.CurWorld) {
                    case "summerland":
                        if ((float)Screen.height / Screen.width <= 1.775f) {
                            _returnSize = PortrSize;
                        }
                        else {
                            // For example, PortrSize 5 on a 1080×2340 screen: 2340/1080 ≈ 2.167,
                            // divided by 1.775 ≈ 1.221, so the size is about 6.1.
                            _returnSize = PortrSize * (float)Screen.height / Screen.width / 1.775f;
                        }
                       
                        break;
                    case "volcano":
                        if ((float)Screen.height / Screen.width <= 1.775f) {
                            _returnSize = _portSizeVolcano;
                        }
                        else {
                            _returnSize = _portSizeVolcano * (float)Screen.height / Screen.width / 1.775f;
                        }
                        break;
                }
                break;
            case "landscape":
                switch (GameController.CurWorld) {
                    case "summerland":
                        _returnSize = LandsSize;
                        break;
                    case "volcano":
                        _returnSize = _landSizeVolcano;
                        break;
                }
                break;
        }

        return _returnSize;
    }
}
