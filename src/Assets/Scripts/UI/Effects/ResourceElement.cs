/*
 * Animates one resource icon toward a target UI element and credits the resource when it arrives.
 * The component stays disabled from Awake until Initialize supplies the type, target and amount,
 * so FixedUpdate runs only once that data exists. On arrival it adds the amount to the matching
 * Resources counter, raises Arrived with itself and the amount, and destroys its GameObject.
 */
using System;
using Assets.Scripts.Extentions;
using Assets.Scripts.Services.GameData;
using UnityEngine;
using Resources = Assets.Scripts.Services.GameData.Resources;

namespace Assets.Scripts.UI.Effects
{
	[RequireComponent(typeof(RectTransform))]
	public class ResourceElement : MonoBehaviour
	{
		[SerializeField]
		private AnimationCurve _speedCurve;

		private RectTransform _targetRectTransform;

		private RectTransform _rectTransform;

		private float _startTimestamp;

		private int _actualResourceValue;

		private ResourceType _resourceType;

		public event Action<ResourceElement, int> Arrived;

		public RectTransform RectTransform
		{
			get { return _rectTransform; }
		}

		public ResourceType ResourceType
		{
			get { return _resourceType; }
		}

		public int ResourceAmount
		{
			get { return _actualResourceValue; }
		}

		public void Initialize(ResourceType resourceType, RectTransform traget, int actualResourceValue)
		{
			_actualResourceValue = actualResourceValue;
			_targetRectTransform = traget;
			_startTimestamp = Time.time;
            _resourceType = resourceType;
			enabled = true;
		}

		private void Awake()
		{
			// Disabling here keeps FixedUpdate from reading a null target before Initialize is
			// called.
			enabled = false;
			_rectTransform = GetComponent<RectTransform>();
		}

		private void FixedUpdate()
		{
			var toTarget = _targetRectTransform.position - _rectTransform.position;
			// The step is the speed curve sampled at the seconds elapsed since Initialize, capped
			// at the remaining distance so the icon never passes the target. For example, a curve
			// value of 40 with 30 units left moves exactly 30.
			_rectTransform.position += toTarget.normalized * Mathf.Min(toTarget.magnitude, _speedCurve.Evaluate(Time.time - _startTimestamp));
			if ((_rectTransform.position - _targetRectTransform.position).magnitude < 25)
			{
				switch (_resourceType)
				{
					case ResourceType.Coins:
                        UIController.AddCoin(_actualResourceValue);
						Resources.Coins.Value += _actualResourceValue;
						break;
					case ResourceType.Crowns:
						Resources.Crowns.Value += _actualResourceValue;
						break;
					case ResourceType.Stars:
						Resources.Stars.Value += _actualResourceValue;
						break;
					default:
						// An unknown type credits nothing and destroys the element without raising
						// Arrived.
						Debug.LogError("Unexpected resource type: " + _resourceType);
						Destroy(gameObject);
						return;
				}

				Arrived.SafeInvoke(this, _actualResourceValue);
				Destroy(gameObject);
			}
		}
	}
}
