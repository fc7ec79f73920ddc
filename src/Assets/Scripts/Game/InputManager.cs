/*
 * Each frame this reads at most the first touch. When that touch begins, it raycasts the UI
 * through the serialized GraphicRaycaster and raises TouchReceived with the objects it hit. When
 * the touch ends it raises TouchEnded, and the Escape key raises EscapeButtonPressed. The events
 * are static, so listeners subscribe without a reference to this component.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Assets.Scripts.Extentions;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.Game
{
	public class InputManager : MonoBehaviour
	{

		// METHODS

		private void Update()
		{
			for (var i = 0; i < Input.touchCount; ++i)
			{
				if (Input.GetTouch(i).phase == TouchPhase.Began)
				{
					var ped = new PointerEventData(null) { position = Input.mousePosition };
					var raycastResults = new List<RaycastResult>();
					_raycaster.Raycast(ped, raycastResults);

					TouchReceived.SafeInvoke(raycastResults.Select(r => r.gameObject).ToArray());
				}

				if (Input.GetTouch(i).phase == TouchPhase.Ended)
				{
					TouchEnded.SafeInvoke();
				}

				// Leaving after the first pass means only touch 0 is handled and extra fingers are
				// ignored.
				break;
			}

			if (Input.GetKeyDown(KeyCode.Escape))
			{
				EscapeButtonPressed.SafeInvoke();
			}
		}


		public static event Action<GameObject[]> TouchReceived;
		public static event Action TouchEnded;
		public static event Action EscapeButtonPressed;


		[SerializeField]
		private GraphicRaycaster _raycaster;
	}
}
