/*
 * Lets the player pick a language. Each listed button's GameObject name is parsed as a
 * SystemLanguage value and set on the localization, so each name must match an enum member or
 * Enum.Parse throws. Handlers are added in Awake and removed in OnDestroy.
 */
using System;
using Assets.Scripts.UI.Components;
using UnityEngine;

public class LanguageWindow : MonoBehaviour
{
	#region Fields
	[SerializeField] private ButtonComponent[] _buttonComponents;
	#endregion

	#region Unity lifecycle
	private void Awake()
	{
		foreach (var buttonComponent in _buttonComponents)
		{
			buttonComponent.Click += ButtonComponentOnClick;
		}
	}

	private void OnDestroy()
	{
		foreach (var buttonComponent in _buttonComponents)
		{
			buttonComponent.Click -= ButtonComponentOnClick;
		}
	}
	#endregion

	#region Methods
	private void ButtonComponentOnClick(ButtonComponent component)
	{
		Assets.Scripts.Localization.LocalizationText.Language.Value = (SystemLanguage)Enum.Parse(typeof(SystemLanguage), component.name);
	}
	#endregion
}
