/*
 * Creates flying coin, crown or star icons, each aimed at the matching icon in the UI.
 * SpawnResourceElements splits a total amount into chunks, and GetResourceElement instantiates and
 * initializes one prefab per chunk. Elements are placed at random points inside the spawn origin's
 * rect, then moved under the canvas one frame later.
 */
using System.Collections.Generic;

using Assets.Scripts.Services;
using Assets.Scripts.Extentions;

using UnityEngine;

namespace Assets.Scripts.UI.Effects
{
	public class ResourcesSpawner : MonoSingleton<ResourcesSpawner>
	{
		[SerializeField]
		private RectTransform _goldIconRectTransform;

		[SerializeField]
		private RectTransform _crownsIconRectTransform;

		[SerializeField]
		private RectTransform _starsIconRectTransform;

		[SerializeField]
		private RectTransform _canvasTransform;

		[SerializeField]
		private ResourceElement _coinPrefab;

		[SerializeField]
		private ResourceElement _crownPrefab;

		[SerializeField]
		private ResourceElement _starPrefab;

		private static ResourceElement GetResourceElement(ResourceType resourceType, int resourceCount)
		{
			ResourceElement element = null;

			switch (resourceType)
			{
				case ResourceType.Coins:
					element = Instantiate(Instance._coinPrefab);
					element.Initialize(resourceType, Instance._goldIconRectTransform, resourceCount);
					break;
				case ResourceType.Crowns:
					element = Instantiate(Instance._crownPrefab);
					element.Initialize(resourceType, Instance._crownsIconRectTransform, resourceCount);
					break;
				case ResourceType.Stars:
					element = Instantiate(Instance._starPrefab);
					element.Initialize(resourceType, Instance._starsIconRectTransform, resourceCount);
					break;
				default:
					Debug.LogError("Undefined ResourceType: " + resourceType);
					return null;
			}

			// Reparenting waits a frame so the caller can first place the element under the spawn
			// origin. SetParent without a second argument keeps the world position, so the element
			// stays where it was placed while leaving the origin's hierarchy.
			CoroutinesHolder.NextFrame(() => element.transform.SetParent(Instance._canvasTransform));
			return element;
		}

		public static List<ResourceElement> SpawnResourceElements(ResourceType resourceType, int resourceAmount, int resourcePerElement, RectTransform spawnOrigin)
		{
			// The remainder rides on the last element, so 25 split by 10 gives two elements
			// carrying 10 and 15. An amount below resourcePerElement yields an empty list, and a
			// resourcePerElement of zero throws DivideByZeroException.
			var elementsCount = resourceAmount / resourcePerElement;
			var remainderAmount = resourceAmount % resourcePerElement;
			var list = new List<ResourceElement>();

			for (var i = 0; i < elementsCount ; i++)
			{
				var element = GetResourceElement(resourceType, resourcePerElement + ((i == elementsCount - 1) ? remainderAmount : 0));
				list.Add(element);
				element.transform.SetParent(spawnOrigin, false);
				element.transform.localScale = Vector3.one;

				element.RectTransform.anchoredPosition = new Vector2
					(
						UnityEngine.Random.Range(0, spawnOrigin.rect.width),
						UnityEngine.Random.Range(0, spawnOrigin.rect.height)
					);
			}

			return list;
		}
	}
}
