// Stand-in for Unity's UnityEngine.SceneManagement.SceneManager: scenes are builders registered by the host (RegisterScene); loading happens at the end of the frame.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        private static readonly Dictionary<string, Action> _scenes = new Dictionary<string, Action>();

        public static void RegisterScene(string name, Action build)
        {
            _scenes[name] = build;
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation();
            Action build;
            if (!_scenes.TryGetValue(sceneName, out build))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings.");
                // An unregistered scene gives an operation that this method never marks done,
                // while Unity returns null here.
                return op;
            }
            PlayerLoop._endOfFrame += () =>
            {
                foreach (var go in PlayerLoop.GameObjects())
                {
                    if (go.transform.parent == null)
                    {
                        PlayerLoop.DestroyNow(go);
                    }
                }
                build();
                op.isDone = true;
            };
            return op;
        }
    }
}
