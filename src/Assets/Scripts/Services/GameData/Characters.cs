/*
 * Stores hero ownership in the prefs. Owned ids are kept as one comma-joined string that every
 * access re-reads and splits, the hero in use is kept as a single id, and the test drive is kept
 * as an index.
 */
using System.Collections.Generic;
using System.Linq;

namespace Assets.Scripts.Services.GameData
{
    /// <summary>
    /// The heroes (helmets) the player owns, the one in use and the one on a test drive.
    /// </summary>
    public class Characters
    {
        public static List<string> Collected
        {
            get
            {
                // Splitting drops empty pieces, so a missing key yields an empty list; an id that
                // contains a comma would be split apart.
                return PlayerPrefs.GetString("Characters.Collected", string.Empty)
                    .Split(',').Where(id => id.Length > 0).ToList();
            }
            set { PlayerPrefs.SetString("Characters.Collected", string.Join(",", value)); }
        }

        /// <summary>
        /// Zero when no test drive runs; the first hero is never test driven.
        /// </summary>
        public static int TestDriveCharacterIndex
        {
            get { return PlayerPrefs.GetInt("Characters.TestDriveCharacterIndex", 0); }
            set { PlayerPrefs.SetInt("Characters.TestDriveCharacterIndex", value); }
        }

        public static bool IsTestDriveActive
        {
            get { return TestDriveCharacterIndex != 0; }
        }

        public static bool IsUnlocked(string id)
        {
            return Collected.Contains(id);
        }

        public static void Unlock(string id)
        {
            // Each change re-reads the list, edits the copy and writes the whole string back;
            // Unlock skips ids already present, so no id is stored twice.
            var collected = Collected;
            if (!collected.Contains(id))
            {
                collected.Add(id);
                Collected = collected;
            }
        }

        public static void Lock(string id)
        {
            var collected = Collected;
            if (collected.Remove(id))
            {
                Collected = collected;
            }
        }

        public static bool IsInUse(string id)
        {
            return PlayerPrefs.GetString("Characters.InUse", string.Empty) == id;
        }

        public static void Use(string id)
        {
            PlayerPrefs.SetString("Characters.InUse", id);
        }
    }
}
