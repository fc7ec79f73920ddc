/*
 * Shows the selected follower's icon on a button, or a placeholder when there is none, and opens
 * the followers window when clicked. Handlers are attached in OnEnable and removed in OnDisable,
 * so the icon tracks selection changes only while the button is active.
 */
using Assets.Scripts.Extentions;
using Assets.Scripts.Player.Followers;
using Assets.Scripts.Services.GameData;
using Assets.Scripts.UI.Components;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Followers
{
public class FollowerButton : ButtonComponent
{
    [SerializeField]
    private Image _icon;

    [SerializeField]
    private Image _noFollowerIcon;

    private void OnEnable()
    {
        Click += ButtonOnClick;
        Assets.Scripts.Services.GameData.Followers.SelectedFollowerType.Changed += SelectedFollowerOnChanged;
        // Runs once with the current selection so the icon is correct even if the selection
        // changed while the button was disabled.
        SelectedFollowerOnChanged(Assets.Scripts.Services.GameData.Followers.SelectedFollowerType);
    }

    private void OnDisable()
    {
        Click -= ButtonOnClick;
        Assets.Scripts.Services.GameData.Followers.SelectedFollowerType.Changed -= SelectedFollowerOnChanged;
    }

    private void SelectedFollowerOnChanged(FollowerType? followerType)
    {
        // No selection, or a type with no FollowersData entry, both fall through to the
        // placeholder.
        FollowersData.DictionaryElement dictionaryElement = followerType.HasValue
            ? FollowersData.GetElement(e => e.Key == followerType.Value)
            : null;
        if (dictionaryElement == null)
        {
            this._noFollowerIcon.gameObject.SetActive(true);
            this._icon.gameObject.SetActive(false);
            return;
        }
        this._noFollowerIcon.gameObject.SetActive(false);
        this._icon.gameObject.SetActive(true);
        this._icon.sprite = dictionaryElement.Value.Icon;
    }

    private void ButtonOnClick(ButtonComponent buttonComponent)
    {
        MonoSingleton<GameController>.Instance.UIController.FollowersWindow.Show();
    }
}
}
