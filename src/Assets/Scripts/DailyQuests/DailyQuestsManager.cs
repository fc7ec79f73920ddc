/*
 * Keeps one quest for each QuestType per day in a static list shared by every instance, and saves
 * each quest under its own PlayerPrefs keys. Initialize loads or rolls the quests once, subscribes
 * to the game's static events and raises IsInitialized. The event handlers then add progress one
 * step at a time through AddProgress, which saves after each step. OnDestroy undoes the
 * subscription and lowers IsInitialized, so a later instance can initialize again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.DailyQuests.Models;
using Assets.Scripts.Extentions;
using UnityEngine;
using PlayerPrefs = Assets.Scripts.Services.PlayerPrefs;
using QuestType = Assets.Scripts.DailyQuests.Models.DailyQuestModel.QuestType;
using Random = UnityEngine.Random;

namespace Assets.Scripts.DailyQuests
{
    /// <summary>
    /// Gives a new set of quests each day, one of each kind with a random goal, counts their progress
    /// from the game's events and keeps it in PlayerPrefs.
    /// </summary>
    public class DailyQuestsManager : MonoSingleton<DailyQuestsManager>
    {
        /// <summary>
        /// The goals a new day's quests may get, one picked at random for each kind.
        /// </summary>
        [SerializeField]
        private int[] _killMonstersGoals = { 20, 40, 60 };
        [SerializeField]
        private int[] _openChestsGoals = { 3, 5, 8 };
        [SerializeField]
        private int[] _completeWorldGoals = { 1, 2, 3 };

        /// <summary>
        /// Static, so the quests outlive this component. They are cleared and rebuilt only by
        /// Initialize.
        /// </summary>
        private static readonly List<DailyQuestModel> _models = new List<DailyQuestModel>();

        /// <summary>
        /// Guards Initialize against running twice. It is false again only after a subscribed
        /// instance is destroyed.
        /// </summary>
        public static readonly Observable<bool> IsInitialized = new Observable<bool>(false);

        /// <summary>
        /// Set only by the instance whose Initialize ran, so only that instance unsubscribes on
        /// destroy.
        /// </summary>
        private bool _isSubscribed;

        public static IEnumerable<DailyQuestModel> DailyQuestsModels
        {
            get { return _models; }
        }

        /// <summary>
        /// True while some quest of the day still has its reward to take.
        /// </summary>
        public static bool AreQuestsAvailable
        {
            // Before initialization this is false, even if saved quests exist.
            get { return IsInitialized.Value && _models.Any(m => !m.IsFinished); }
        }

        /// <summary>
        /// Ready before any Start, so the start menu the game shows at launch can offer the quests.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            Initialize();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // An instance whose Initialize returned early never subscribed, so it leaves the
            // events and the flag alone.
            if (_isSubscribed)
            {
                Monster.Died -= MonsterOnDied;
                ChestScript.Opened -= ChestScriptOnOpened;
                LevelController.WorldComplete -= LevelControllerOnWorldComplete;
                GameController.RoundStarted -= GameControllerOnRoundStarted;
                // Lets the next instance's Initialize load the quests again.
                IsInitialized.Value = false;
            }
        }

        /// <summary>
        /// Loads today's quests, or makes new ones on a new day, and starts counting.
        /// </summary>
        public void Initialize()
        {
            // A second call, or a second instance while one is running, does nothing and
            // subscribes nothing.
            if (IsInitialized.Value)
            {
                return;
            }

            var today = UnbiasedTime.Instance.Now().Date;
            // When no day has been saved, the default MinValue never equals today, so the first
            // run counts as a new day.
            var isNewDay = PlayerPrefs.GetDateTime("DailyQuests.Day", DateTime.MinValue) != today;
            _models.Clear();
            foreach (QuestType type in Enum.GetValues(typeof(QuestType)))
            {
                if (isNewDay)
                {
                    var model = new DailyQuestModel(type, PickGoal(type), 0, false);
                    // A fresh quest is saved at once, so a restart later the same day loads the
                    // same goal.
                    Save(model);
                    _models.Add(model);
                }
                else
                {
                    // Missing keys default to goal 1, progress 0 and not finished.
                    _models.Add(new DailyQuestModel(type, PlayerPrefs.GetInt(GetKey(type, "Goal"), 1),
                        PlayerPrefs.GetInt(GetKey(type, "Progress"), 0), PlayerPrefs.GetBoolean(GetKey(type, "IsFinished"), false)));
                }
            }
            if (isNewDay)
            {
                // Stores the day only after every quest is saved.
                PlayerPrefs.SetDateTime("DailyQuests.Day", today);
                GameData.Settings.DailyQuests.HasUnreviewedQuests = true;
            }

            // Subscribed only after the models exist, because the handlers look them up.
            Monster.Died += MonsterOnDied;
            ChestScript.Opened += ChestScriptOnOpened;
            LevelController.WorldComplete += LevelControllerOnWorldComplete;
            GameController.RoundStarted += GameControllerOnRoundStarted;
            _isSubscribed = true;
            IsInitialized.Value = true;
        }

        /// <summary>
        /// Marks the quest's reward as taken.
        /// </summary>
        public void FinishQuest(DailyQuestModel model)
        {
            model.IsFinished = true;
            Save(model);
        }

        private int PickGoal(QuestType type)
        {
            // Any type other than KillMonsters and OpenChests takes the CompleteWorld goals.
            var goals = type == QuestType.KillMonsters ? _killMonstersGoals : type == QuestType.OpenChests ? _openChestsGoals : _completeWorldGoals;
            // Random.Range with ints excludes the upper bound, so any index of the array can come
            // out. For OpenChests that is 3, 5 or 8.
            return goals[Random.Range(0, goals.Length)];
        }

        private void AddProgress(QuestType type)
        {
            // First throws if no model of the type exists, which cannot happen after Initialize
            // since it adds one of every QuestType.
            var model = _models.First(m => m.Type == type);
            // Once complete, a quest stops counting, so extra kills or chests are not saved.
            if (model.IsComplete)
            {
                return;
            }

            model.Progress++;
            model.IsUpdated = true;
            Save(model);
            // The flag is raised on the step that completes the quest, since earlier completions
            // returned above.
            if (model.IsComplete)
            {
                GameData.Settings.DailyQuests.HasUnreviewedQuests = true;
            }
        }

        private static void Save(DailyQuestModel model)
        {
            PlayerPrefs.SetInt(GetKey(model.Type, "Goal"), model.Goal);
            PlayerPrefs.SetInt(GetKey(model.Type, "Progress"), model.Progress);
            PlayerPrefs.SetBoolean(GetKey(model.Type, "IsFinished"), model.IsFinished);
        }

        private static string GetKey(QuestType type, string field)
        {
            // For example "DailyQuests.KillMonsters.Goal".
            return "DailyQuests." + type + "." + field;
        }

        private void MonsterOnDied(Monster monster, GameObject source, DeathType deathType)
        {
            AddProgress(QuestType.KillMonsters);
        }

        private void ChestScriptOnOpened(ChestScript chestScript, CharacterController characterController, AcquirableObjectType acquirableObjectType)
        {
            AddProgress(QuestType.OpenChests);
        }

        private void LevelControllerOnWorldComplete(WorldName worldName)
        {
            AddProgress(QuestType.CompleteWorld);
        }

        /// <summary>
        /// Clears the updated mark on every quest at each round start, so only progress made in the
        /// current round is marked.
        /// </summary>
        private void GameControllerOnRoundStarted()
        {
            foreach (var model in _models)
            {
                model.IsUpdated = false;
            }
        }
    }
}
