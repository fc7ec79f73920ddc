/*
 * Fills the followers window with one item per FollowersData entry; each call to Initialize adds
 * another full set.
 */
using Assets.Scripts.Player.Followers;
using Assets.Scripts.Extentions;

using UnityEngine;

namespace Assets.Scripts.UI.Followers
{
	public class FollowersWindow : UI.Components.Window
	{
		[SerializeField]
		private RectTransform _content;

		[SerializeField]
		private FollowersWindowItem _item;

		public void Initialize()
		{
			foreach (var element in SingletonResourcesAsset<FollowersData>.Instance)
			{
				var newItem = Instantiate(_item);
				// The copy stays inactive until its data and parent are set, so its OnEnable sees
				// FollowerData rather than null.
				newItem.gameObject.SetActive(false);
				newItem.FollowerData = element;
				newItem.transform.SetParent(_content, false);
				newItem.name = element.Value.Name + "Item";
				newItem.gameObject.SetActive(true);
			}
		}
	}
}
