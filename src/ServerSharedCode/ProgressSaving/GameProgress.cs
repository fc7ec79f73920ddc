/*
 * A serializable snapshot of the player's progress for moving between the device and the server.
 * Local copies each value from GameData and GameSettings into a new object stamped with
 * CurrentRevision, and Empty gives a blank one with revision 0. ToByteArray and FromByteArray
 * convert it to and from UTF-8 JSON with System.Text.Json's default options, so property names are
 * matched case-sensitively and renaming a property stops saved data of that name from loading.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;
using Assets.Scripts.UI.LockedChests;

namespace ServerSharedCode.ProgressSaving
{
    /// <summary>
    /// The progress kept on the server, stored as UTF-8 JSON. Revision is the format it was made
    /// with: 2 added the tower gift chest, 3 the tower level.
    /// </summary>
    public class GameProgress
    {
        /// <summary>
        /// Only Local writes this; after deserializing, JSON that lacks a Revision property gives
        /// 0, the same as Empty.
        /// </summary>
        private const int CurrentRevision = 3;

        public int Revision { get; set; }
        public int Highscore { get; set; }
        /// <summary>
        /// If the JSON lacks this property, the empty list is kept, while an explicit null sets
        /// null; Local assigns whatever GameData.Characters.Collected returns.
        /// </summary>
        public List<string> AvailableHelmetsIds { get; set; } = new List<string>();
        public int TowerLevel { get; set; }
        public int TowerPower { get; set; }
        public int GameSessionsAmount { get; set; }
        public int KingChestsAmount { get; set; }
        /// <summary>
        /// Written as an ISO 8601 string; if missing, it stays default(DateTime), which equals
        /// DateTime.MinValue, the local default.
        /// </summary>
        public DateTime NextGiftTime { get; set; }
        public bool IsTowerGiftChestOpened { get; set; }
        public int StarsCount { get; set; }
        public int CrownsCount { get; set; }
        public int TutorialChestsCount { get; set; }
        public int CommonChestsCount { get; set; }
        public int RareChestsCount { get; set; }
        public int EpicChestsCount { get; set; }
        public bool IsFollowersTutorialComplete { get; set; }
        /// <summary>
        /// Local fills this from GameData.Tutorial.IsFreeLockedChestUsed.
        /// </summary>
        public bool IsChestsTutorialComplete { get; set; }
        public bool IsQuestsTutorialComplete { get; set; }
        public bool IsReviveUsed { get; set; }

        /// <summary>
        /// A new progress with nothing in it, made with no format (revision 0).
        /// </summary>
        public static GameProgress Empty
        {
            get { return new GameProgress(); }
        }

        /// <summary>
        /// A new progress read from this device's saved data.
        /// </summary>
        public static GameProgress Local
        {
            get
            {
                // Every read queries all saved values again and builds a new object, so two reads
                // can differ if progress changed in between.
                return new GameProgress
                {
                    Revision = CurrentRevision,
                    Highscore = GameData.Highscore,
                    AvailableHelmetsIds = GameData.Characters.Collected,
                    TowerLevel = GameData.Tower.CurrentLevel.Value,
                    TowerPower = GameData.Tower.Power,
                    GameSessionsAmount = GameSettings.GameSessionsAmount,
                    KingChestsAmount = GameSettings.KingChestsAmount.Value,
                    NextGiftTime = GameData.NextGiftTime.Value,
                    IsTowerGiftChestOpened = GameData.IsTowerGiftChestOpened,
                    StarsCount = GameData.Resources.Stars.Value,
                    CrownsCount = GameData.Resources.Crowns.Value,
                    TutorialChestsCount = GameData.LockedChests.GetGatheredLockedChestsCountByRarity(LockedChestRarity.Tutorial),
                    CommonChestsCount = GameData.LockedChests.GetGatheredLockedChestsCountByRarity(LockedChestRarity.Common),
                    RareChestsCount = GameData.LockedChests.GetGatheredLockedChestsCountByRarity(LockedChestRarity.Rare),
                    EpicChestsCount = GameData.LockedChests.GetGatheredLockedChestsCountByRarity(LockedChestRarity.Epic),
                    IsFollowersTutorialComplete = GameData.IsFollowersTutorialComplete,
                    IsChestsTutorialComplete = GameData.Tutorial.IsFreeLockedChestUsed,
                    IsQuestsTutorialComplete = GameData.IsQuestsTutorialComplete,
                    IsReviveUsed = GameData.Tutorial.IsReviveUsed
                };
            }
        }

        public static GameProgress FromByteArray(byte[] bytes)
        {
            // Malformed JSON throws JsonException, and the JSON literal null gives null rather
            // than an empty progress.
            return JsonSerializer.Deserialize<GameProgress>(bytes);
        }

        public byte[] ToByteArray()
        {
            return JsonSerializer.SerializeToUtf8Bytes(this);
        }
    }
}
