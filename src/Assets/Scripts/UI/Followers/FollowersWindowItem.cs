/*
 * Displays one follower in the followers window and keeps its selection toggle in sync with the
 * global selected follower in both directions. Turning the toggle on selects this follower and
 * turning it off clears the selection, while any selection change updates the toggle of every
 * enabled item. FollowerData must be set before the item is enabled, because OnEnable does nothing
 * without it.
 */
using Assets.Scripts.Extentions;
using Assets.Scripts.Player.Followers;
using Assets.Scripts.Services.GameData;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Followers
{
	public class FollowersWindowItem : MonoBehaviour
	{
		[SerializeField]
		private Image _icon;

		[SerializeField]
		private TextLocalizator _nameLabel;

		[SerializeField]
		private GameObject _availableBackground;

		[SerializeField]
		private GameObject _unavailableBackground;

		[SerializeField]
		private UI.Components.ToggleComponent _selectionToggle;

		private FollowersData.DictionaryElement _followerData;

		public FollowersData.DictionaryElement FollowerData
		{
			get
			{
				return this._followerData;
			}

			set
			{
				_followerData = value;
                // A null value clears the data but leaves the old icon and label in place.
                if (_followerData == null)
                {
                    return;
                }
                _icon.sprite = _followerData.Value.Icon;
                _nameLabel.SetLocalizationKey(_followerData.Value.Name);
            }
        }

        private void OnEnable()
        {
			if (FollowerData == null)
            { 
                return;
            }
            // Availability is read only on enable, so the backgrounds refresh each time the item
            // is shown.
            var isAvaialable = Assets.Scripts.Services.GameData.Followers.GetIsFollowerAvailable(FollowerData.Key);
            _availableBackground.SetActive(isAvaialable);
            _unavailableBackground.SetActive(!isAvaialable);

			_selectionToggle.State.Changed += SelectionToggleStateOnChanged;
			Assets.Scripts.Services.GameData.Followers.SelectedFollowerType.Changed += SelectedFollowerOnChanged;
			SelectedFollowerOnChanged(Assets.Scripts.Services.GameData.Followers.SelectedFollowerType);
        }

		private void OnDisable()
		{
			Assets.Scripts.Services.GameData.Followers.SelectedFollowerType.Changed -= SelectedFollowerOnChanged;
			_selectionToggle.State.Changed -= SelectionToggleStateOnChanged;
		}

		private void SelectedFollowerOnChanged(FollowerType? followerType)
		{
			if (FollowerData != null)
			{
				// The toggle handler is detached while the value is set from code, so when another
				// follower is picked this toggle turns off without writing null over the new
				// selection.
				_selectionToggle.State.Changed -= SelectionToggleStateOnChanged;
				_selectionToggle.State.Value = followerType.HasValue && FollowerData.Key == followerType.Value;
				_selectionToggle.State.Changed += SelectionToggleStateOnChanged;
			}
		}

		private void SelectionToggleStateOnChanged(bool isOn)
		{
			if (FollowerData == null)
            {
                return;
            }
			Assets.Scripts.Services.GameData.Followers.SelectedFollowerType.Value = isOn ? (FollowerType?)FollowerData.Key : null;
		}
	}
}
