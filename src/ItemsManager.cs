/*
 * Unlocks a character's armor by index in both GameData and GameController and can show the
 * purchase window. It then sends analytics events and remembers the index so EquipLast can make
 * that character current. Other scripts reach it through Instance, which is set in Start.
 */
using Assets.Scripts.Extentions;
using Assets.Scripts.Services;
using GameAnalyticsSDK;
using UnityEngine;
using PlayerPrefs = Assets.Scripts.Services.PlayerPrefs;

/// <summary>
/// Скрипт выдачи и смены доспехов
/// </summary>

public class ItemsManager : MonoBehaviour
{
	public static ItemsManager Instance;
	public string LastHelmetSource { get; private set; }

	public GameController GameController;
	private int _lastHelmIndex;

	void Start()
	{
		Instance = this;
	}

	
	public void GiveArmor(int index, bool showUi, string source)
	{
		// This is read before Unlock, so it reflects whether the character was locked beforehand.
		var isNewChar = !GameData.Characters.IsUnlocked(GameController.CharacterList[index].Id);
		GameData.Characters.Unlock(GameController.CharacterList[index].Id);
		if (GameData.Characters.IsTestDriveActive && GameData.Characters.TestDriveCharacterIndex == index)
		{
			GameController.StopTestDrive();
			GameData.Characters.Unlock(GameController.CharacterList[index].Id);
		}

		_lastHelmIndex = index;

		if (showUi)
		{
			GameController.UIController.HideStartMenu();
			GameController.UIController.ShowPurchaseWindow(index, isNewChar);
		}

		GameController.AvailableArmors[index] = true;
		LastHelmetSource = source;

		GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, "Armor", 1, source,
			GameController.CharacterList[index].Id);
		// The count includes this armor, e.g. a second owned armor sends "FirstArmor" and ten send
		// "10ArmorsCollected". Giving an already owned armor leaves the count unchanged, so the
		// same event can be sent again.
		var ownedArmors = 0;
		for (var i = 0; i < GameController.AvailableArmors.Length; ++i)
		{
			if (GameController.AvailableArmors[i])
			{
				ownedArmors++;
			}
		}

		switch (ownedArmors)
		{
			case 2:
				GameAnalytics.NewDesignEvent("FirstArmor");
				break;
			case 3:
				GameAnalytics.NewDesignEvent("SecondArmor");
				break;
			case 10:
			case 20:
			case 30:
				GameAnalytics.NewDesignEvent(ownedArmors + "ArmorsCollected");
				break;
		}
		
		// Without UI the character also becomes playable at once and CharsToPlayCount grows,
		// unless it was already counted.
		if (!showUi)
		{
			GameController.AvailableArmors[index] = true;
			GameController.CharsToPlayCount += GameController.CharactersToPlay[index] ? 0 : 1;
			GameController.CharactersToPlay[index] = true;

			// PlayerPrefs is aliased to the project's service class, and this stores 0 under the
			// character's Id.
			PlayerPrefs.SetInt(GameController.CharacterList[index].Id, 0);
		}
	}

		/// <summary>
		/// _lastHelmIndex is 0 until GiveArmor runs, so calling this first equips index 0.
		/// </summary>
		public void EquipLast()
		{
			if (GameData.Characters.IsTestDriveActive)
			{
				GameController.StopTestDrive();
			}

			PlayerPrefs.SetInt("CurCharIndex", _lastHelmIndex);
			GameController.CurCharIndex = _lastHelmIndex;
			GameData.Characters.Use(GameController.CharacterList[_lastHelmIndex].Id);
		}
}
