using System;
using System.IO;
using Assets.Scripts;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// Plays Unity's part for the game: loads the boot scene, which loads main_optim, then turns
    /// typed commands into frames and input.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            var dataFolder = args.Length > 1 && args[0] == "--data" ? args[1] : "data";
            Boot(dataFolder);
            var commands = new Commands(Console.Out);
            var quit = false;
            Application.quitting += () => quit = true;
            string line;
            while (!quit && (line = Console.ReadLine()) != null && commands.Execute(line))
            {
            }

            return 0;
        }

        /// <summary>
        /// Keeps PlayerPrefs and the game's files in the data folder, and runs the boot scene until
        /// main_optim has started.
        /// </summary>
        public static void Boot(string dataFolder)
        {
            Directory.CreateDirectory(dataFolder);
            Environment.SetEnvironmentVariable("GAME_DATA_PATH", Path.GetFullPath(dataFolder));
            PlayerPrefs.FilePath = Path.Combine(Path.GetFullPath(dataFolder), "PlayerPrefs.txt");
            MainOptim.Register();
            new GameObject("GameLauncher").AddComponent<GameLauncher>();
            PlayerLoop.Run(0.5f);
        }
    }
}
