/*
 * Exposes saved player values as static members stored through the project's PlayerPrefs wrapper,
 * which the alias picks over Unity's. Each property reads its key on every get and writes it on
 * every set, and it falls back to 0, false or DateTime.MinValue when the key is missing.
 * NextGiftTime is an Observable built from a getter and a setter over the same key.
 */
using System;
using Assets.Scripts.Extentions;
using PlayerPrefs = Assets.Scripts.Services.PlayerPrefs;

/// <summary>
/// The player's saved progress. The groups are the classes of the namespace
/// Assets.Scripts.Services.GameData, reached here under the same names.
/// </summary>
public static class GameData
{
	public class Settings : Assets.Scripts.Services.GameData.Settings
	{
	}

	public class Resources : Assets.Scripts.Services.GameData.Resources
	{
	}

	public class Characters : Assets.Scripts.Services.GameData.Characters
	{
	}

	public class Tower : Assets.Scripts.Services.GameData.Tower
	{
	}

	public class Followers : Assets.Scripts.Services.GameData.Followers
	{
	}

	public class LockedChests : Assets.Scripts.Services.GameData.LockedChests
	{
	}

	public class ProgressSynchronization : Assets.Scripts.Services.GameData.ProgressSynchronization
	{
	}

	public class Tutorial : Assets.Scripts.Services.GameData.Tutorial
	{
	}

	public class PremiumPacks : Assets.Scripts.Services.GameData.PremiumPacks
	{
	}

	/// <summary>
	/// With nothing saved, the time is DateTime.MinValue, earlier than any real time.
	/// </summary>
	public static readonly Observable<DateTime> NextGiftTime = new Observable<DateTime>(
		() => PlayerPrefs.GetDateTime("NextGiftTime", DateTime.MinValue), value => PlayerPrefs.SetDateTime("NextGiftTime", value));

	public static int Highscore
	{
		get { return PlayerPrefs.GetInt("Highscore", 0); }
		set { PlayerPrefs.SetInt("Highscore", value); }
	}

	public static bool IsTowerGiftChestOpened
	{
		get { return PlayerPrefs.GetBoolean("IsTowerGiftChestOpened", false); }
		set { PlayerPrefs.SetBoolean("IsTowerGiftChestOpened", value); }
	}

	public static Assets.Scripts.Tutorial.TutorialStage TutorialStage
	{
		// Kept as the enum's int value; a missing key gives 0, cast to whichever TutorialStage has
		// the value 0.
		get { return (Assets.Scripts.Tutorial.TutorialStage)PlayerPrefs.GetInt("TutorialStage", 0); }
		set { PlayerPrefs.SetInt("TutorialStage", (int)value); }
	}

	public static bool IsFollowersTutorialComplete
	{
		get { return PlayerPrefs.GetBoolean("IsFollowersTutorialComplete", false); }
		set { PlayerPrefs.SetBoolean("IsFollowersTutorialComplete", value); }
	}

	public static bool IsQuestsTutorialComplete
	{
		get { return PlayerPrefs.GetBoolean("IsQuestsTutorialComplete", false); }
		set { PlayerPrefs.SetBoolean("IsQuestsTutorialComplete", value); }
	}
}
