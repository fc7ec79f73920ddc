/*
 * Holds serialized tuning values in one asset reached through SingletonResourcesAsset, plus
 * per-device counters and switches kept in the PlayerPrefs wrapper. The serialized fields are read
 * through static properties that go through Instance, except IsConnectedToFacebook, which is an
 * instance property. The wrapper-backed properties read or write their key on every access and
 * fall back to 0, false or DateTime.MinValue when the key is missing.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Extentions;
using UnityEngine;
using PlayerPrefs = Assets.Scripts.Services.PlayerPrefs;

/// <summary>
/// The game's tuning asset, and the counters and switches kept between sessions.
/// </summary>
public class GameSettings : SingletonResourcesAsset<GameSettings>
{
	[SerializeField] private bool _isConnectedToFacebook;
	[SerializeField] private bool _isLocalSocialAutoAuthenticationRequired;
	[SerializeField] private List<CharacterController> _charactersList = new List<CharacterController>();
	[SerializeField] private int _reviveUnlockRound;
	[SerializeField] private int _towerUnlockRound;
	/// <summary>
	/// Starts empty rather than null, so reading Length works even when the asset sets no prices.
	/// </summary>
	[SerializeField] private int[] _towerLevelUpgradePrices = new int[0];
	[SerializeField] private float _tempOfferWindowDisplayTimeOffset;
	[SerializeField] private Material _uiGrayscaleMaterial;
	[SerializeField] private Material _uiDefaultMaterial;

	/// <summary>
	/// Static and backed only by the "KingChestsAmount" key with a default of 0, so it does not go
	/// through Instance.
	/// </summary>
	public static readonly Observable<int> KingChestsAmount = new Observable<int>(
		() => PlayerPrefs.GetInt("KingChestsAmount", 0), value => PlayerPrefs.SetInt("KingChestsAmount", value));

	public bool IsConnectedToFacebook
	{
		get { return _isConnectedToFacebook; }
	}

	public static bool IsLocalSocialAutoAuthenticationRequired
	{
		get { return Instance._isLocalSocialAutoAuthenticationRequired; }
	}

	/// <summary>
	/// The hero prefabs; the first one is every player's starting hero.
	/// </summary>
	public static List<CharacterController> CharactersList
	{
		// Returns the asset's own list, so anything a caller adds or removes changes the list for
		// every reader.
		get { return Instance._charactersList; }
	}

	public static int ReviveUnlockRound
	{
		get { return Instance._reviveUnlockRound; }
	}

	public static int TowerUnlockRound
	{
		get { return Instance._towerUnlockRound; }
	}

	/// <summary>
	/// The star price of each tower level upgrade; their count is the tower's highest level.
	/// </summary>
	public static int[] TowerLevelUpgradePrices
	{
		// Returns the array itself, so writing an element changes that price for every reader.
		get { return Instance._towerLevelUpgradePrices; }
	}

	public static float TempOfferWindowDisplayTimeOffset
	{
		get { return Instance._tempOfferWindowDisplayTimeOffset; }
	}

	public static Material UIGrayscaleMaterial
	{
		get { return Instance._uiGrayscaleMaterial; }
	}

	public static Material UIDefaultMaterial
	{
		get { return Instance._uiDefaultMaterial; }
	}

	public static int GameSessionsAmount
	{
		get { return PlayerPrefs.GetInt("GameSessionsAmount", 0); }
		set { PlayerPrefs.SetInt("GameSessionsAmount", value); }
	}

	public static bool IsRateButtonPressed
	{
		get { return PlayerPrefs.GetBoolean("IsRateButtonPressed", false); }
		set { PlayerPrefs.SetBoolean("IsRateButtonPressed", value); }
	}

	public static bool IsFollowUsPressed
	{
		get { return PlayerPrefs.GetBoolean("IsFollowUsPressed", false); }
		set { PlayerPrefs.SetBoolean("IsFollowUsPressed", value); }
	}

	public static bool DontAskForNotification
	{
		get { return PlayerPrefs.GetBoolean("DontAskForNotification", false); }
		set { PlayerPrefs.SetBoolean("DontAskForNotification", value); }
	}

	public static DateTime NextTestDriveTime
	{
		// This class has no setter for the key, so with nothing saved the value is
		// DateTime.MinValue.
		get { return PlayerPrefs.GetDateTime("NextTestDriveTime", DateTime.MinValue); }
	}
}
