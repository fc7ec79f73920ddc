/*
 * Loads the main_optim scene in the background as soon as this object starts.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Assets.Scripts
{
	public class GameLauncher : MonoBehaviour
	{
		private void Start()
		{
			SceneManager.LoadSceneAsync("main_optim");
		}
	}
}
