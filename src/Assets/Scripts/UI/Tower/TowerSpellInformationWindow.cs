using Assets.Scripts.Player.Spells;
using Assets.Scripts.Tutorial;
using Assets.Scripts.UI.Components;
using UnityEngine;

namespace Assets.Scripts.UI.Tower
{
    /// <summary>
    /// Shows the spell a tower upgrade has opened. Closing it queues the spell's intro block for the
    /// next tap and starts the TowerWatchNewSpell tutorial stage.
    /// </summary>
    public class TowerSpellInformationWindow : Window
    {
        [SerializeField]
        private TextLocalizator _spellName;
        [SerializeField]
        private TutorialController _tutorialController;

        private int _towerLevel;

        public void Show(SpellsData.DictionaryElement spellData)
        {
            _towerLevel = spellData.Value.TowerLevel;
            _spellName.SetLocalizationKey(spellData.Key.ToString());
            Show();
        }

        protected override void Close()
        {
            base.Close();
            GameController.Instance.SetIntroBlock(_towerLevel);
            GameData.TutorialStage = TutorialStage.TowerWatchNewSpell;
            _tutorialController.LaunchTutorial();
        }
    }
}
