/*
 * Hands out speech lines under shared cooldowns. Each gated method returns a random line and
 * restarts its timer, or returns null while the timer runs. The timers are static and count down
 * only in the Update of an active controller. Start copies the inspector audio lists into static
 * lists.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpeechControllerScript : MonoBehaviour
{
	private static string[] MockeryTexts = new[]
	{
		"LOL!", "ROFL!", "Bye Bye!", "GG!", "Facepalm!", "AH-HA-HA!", "FATALITY", "GOD I LOVE MY JOB", "ORKS WINS!",
		"BEST DAY OF MY LIFE", "Loooser!", "Next Time!"
	};

	/// <summary>
	/// YOU SHALL NOT PASS appears twice, so it is picked two times in five.
	/// </summary>
	private static string[] MonsterTaunts = new string[]
	{
		"YOU SHALL NOT PASS", "Come on!", "Stay away!", "YOU SHALL NOT PASS", "I WILL SMASH YOU"
	};

	private static string[] MonsterPainSpeeches = new string[]
	{
		"Ouch!", "NOT MY DAY!", "AH!", "CHEETER!", "NOOO!"
	};

	private static float _tauntTimer;

	private static float _mockeryTimer;

	private static float _lastCryTimer;

	/// <summary>
	/// Cooldowns are in seconds. The timers start at 0, so the first call of each gated method
	/// returns a line.
	/// </summary>
	private static float _tauntTimout = 20f;
	private static float _mockeryTimout = 10f;
	private static float _lastCryTimout = 10f;

	private static string txt;

	public static List<AudioClip> HeroLastCriesStatic = new List<AudioClip>();

	public List<AudioClip> HeroLastCries;

	public static List<AudioClip> OrkLastCriesStatic = new List<AudioClip>();
	public List<AudioClip> OrkLastCries;
	// Use this for initialization
	void Start()
	{
		// The static lists are filled anew, so they hold the clips of the controller that started last.
		HeroLastCriesStatic.Clear();
		OrkLastCriesStatic.Clear();
		for (int i = 0; i < HeroLastCries.Count; i++)
		{
			HeroLastCriesStatic.Add(HeroLastCries[i]);
		}
		for (int i = 0; i < OrkLastCries.Count; i++)
		{
			OrkLastCriesStatic.Add(OrkLastCries[i]);
		}
	}
	
	// Update is called once per frame
	void Update()
	{
		// Each active controller subtracts frame time here. A timer can end slightly below zero,
		// which the <= 0 checks accept.
		if (_tauntTimer > 0)
		{
			_tauntTimer -= Time.deltaTime;
		}
		if (_mockeryTimer > 0)
		{
			_mockeryTimer -= Time.deltaTime;
		}
		if (_lastCryTimer > 0)
		{
			_lastCryTimer -= Time.deltaTime;
		}
	}

	public static string MonsterMockery()
	{
		if (_mockeryTimer <= 0)
		{
			txt = MockeryTexts[Random.Range(0, MockeryTexts.Length)];
			_mockeryTimer = _mockeryTimout;
			return txt;
		}
		return null;
	}

	public static string KillerMockery()
	{
		// Always returns a line and restarts the mockery cooldown, so MonsterMockery returns null
		// for the next 10 s.
		txt = MockeryTexts[Random.Range(0, MockeryTexts.Length)];
		_mockeryTimer = _mockeryTimout;
		return txt;
	}

	public static string MonsterTaunt()
	{
		if (_tauntTimer <= 0)
		{
			// Random.Range with int arguments excludes the upper bound, so every entry can be
			// picked.
			txt = MonsterTaunts[Random.Range(0, MonsterTaunts.Length)];
			_tauntTimer = _tauntTimout;
			return txt;
		}
		return null;
	}

	/// <summary>
	/// Returns null while the 10 s last-cry cooldown runs.
	/// </summary>
	public static string MonsterLastCry()
	{
		if (_lastCryTimer <= 0)
		{
			txt = MonsterPainSpeeches[Random.Range(0, MonsterPainSpeeches.Length)];
			_lastCryTimer = _lastCryTimout;
			return txt;
		}
		return null;
	}
}
