/*
 * Reads one typed command line at a time and turns it into simulated input, button presses or
 * frame steps, or prints the state of the canvas and the round. Execute splits the line and
 * dispatches on the first word. After each action it advances the game through PlayerLoop, so
 * every command runs at least one frame except show, quit and unknown words. Click and Show search
 * MainOptim.Canvas, and Show also reads GameController, SpawnController and FollowersScene
 * directly. All text goes to the writer given at construction.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Assets.Scripts.UI.Components;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// The typed commands: tap, hold, release, back, click, wait, show, screen, quit. The game's
    /// time runs in frames of 1/60 s: one frame after each input, and as many as wait asks for.
    /// </summary>
    public class Commands
    {
        /// <summary>
        /// Every reply, whether a listing, an error or the usage text, is written here.
        /// </summary>
        private readonly TextWriter _output;

        public Commands(TextWriter output)
        {
            _output = output;
        }

        /// <summary>
        /// Returns false only for quit, so the caller keeps reading lines until then; empty and
        /// unknown lines both return true.
        /// </summary>
        public bool Execute(string line)
        {
            // Runs of spaces and tabs count as one separator, so "click  Play   2" gives exactly
            // three words.
            var words = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                return true;
            }

            switch (words[0])
            {
                // The press and the release land in separate frames, so a tap always costs two
                // frames.
                case "tap":
                    Input.BeginTouch(ScreenCenter());
                    PlayerLoop.Step();
                    Input.EndTouch();
                    PlayerLoop.Step();
                    break;
                // The touch stays down after the hold time has run out; only release ends it.
                // Without a number the hold lasts one second.
                case "hold":
                    Input.BeginTouch(ScreenCenter());
                    PlayerLoop.Run(Seconds(words, 1));
                    break;
                case "release":
                    Input.EndTouch();
                    PlayerLoop.Step();
                    break;
                case "back":
                    Input.PressKey(KeyCode.Escape);
                    PlayerLoop.Step();
                    break;
                case "click":
                    // The optional third word picks among buttons that share a name: "click Play
                    // 2" presses the second match. A third word that is not an integer makes
                    // int.Parse throw.
                    Click(words.ElementAtOrDefault(1), words.Length > 2 ? int.Parse(words[2]) : 1);
                    break;
                case "wait":
                    // "wait 0.5" asks for half a second, which at 1/60 s a frame is 30 frames; a
                    // bare "wait" runs one second.
                    PlayerLoop.Run(Seconds(words, 1));
                    break;
                case "screen":
                    // The false argument keeps the window out of fullscreen; width comes before
                    // height.
                    Screen.SetResolution(int.Parse(words[1]), int.Parse(words[2]), false);
                    PlayerLoop.Step();
                    break;
                case "show":
                    Show();
                    break;
                case "quit":
                    return false;
                // Any word not listed above, including a misspelling, prints the usage and keeps
                // the loop going.
                default:
                    _output.WriteLine("commands: tap, hold <seconds>, release, back, click <button> [n], wait <seconds>, show, screen <width> <height>, quit");
                    break;
            }

            return true;
        }

        /// <summary>
        /// Half the screen size in pixels. Tap and hold always press here, where the UI leaves the
        /// game reachable unless a blocker covers it.
        /// </summary>
        private static Vector3 ScreenCenter()
        {
            return new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
        }

        private static float Seconds(string[] words, float otherwise)
        {
            // Parsed with the invariant culture, so "1.5" means one and a half seconds on any
            // system locale. Only the second word is ever read.
            return words.Length > 1 ? float.Parse(words[1], CultureInfo.InvariantCulture) : otherwise;
        }

        private static string At(Vector3 position)
        {
            // One decimal in the invariant culture: a position of 12.34, -2 prints "12.3, -2.0".
            return position.x.ToString("0.0", CultureInfo.InvariantCulture) + ", " + position.y.ToString("0.0", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Clicks the nth active button of that name, the first unless told otherwise.
        /// </summary>
        private void Click(string name, int nth)
        {
            // GetComponentsInChildren without the include-inactive flag only finds buttons on
            // active objects, and names match ignoring case. nth 2 takes index 1; nth 0 or more
            // than the number of matches gives null. A bare "click" compares against a null name
            // and finds nothing.
            var button = MainOptim.Canvas == null ? null : MainOptim.Canvas.GetComponentsInChildren<Button>()
                .Where(b => string.Equals(b.name, name, StringComparison.OrdinalIgnoreCase)).ElementAtOrDefault(nth - 1);
            // When the button is missing or locked, nothing is invoked and no frame runs.
            if (button == null || !button.interactable)
            {
                _output.WriteLine(button == null ? "no active button named " + name : name + " is not interactable");
                return;
            }

            // Invoking onClick calls the listeners directly, so blockers and raycasts play no
            // part; the frame after it lets the game react.
            button.onClick.Invoke();
            PlayerLoop.Step();
        }

        /// <summary>
        /// The active windows on the canvas, the texts they show, the round's numbers and the live
        /// monsters near the hero.
        /// </summary>
        private void Show()
        {
            var canvas = MainOptim.Canvas;
            if (canvas != null)
            {
                // Only the canvas's direct children count as windows, listed in sibling order.
                for (var i = 0; i < canvas.transform.childCount; i++)
                {
                    var window = canvas.transform.GetChild(i);
                    // activeSelf looks only at the window's own flag.
                    if (!window.gameObject.activeSelf)
                    {
                        continue;
                    }

                    // TextMeshPro texts come first, then legacy UI texts; empty ones are dropped.
                    var texts = window.GetComponentsInChildren<TMP_Text>().Select(t => new { t.name, t.text })
                        .Concat(window.GetComponentsInChildren<Text>().Select(t => new { t.name, t.text }))
                        .Where(t => !string.IsNullOrEmpty(t.text)).ToList();
                    // A button is marked "(locked)" when it is not interactable, and "(blinking)"
                    // when the Animator on its object is in the "Blinking" state.
                    var buttons = window.GetComponentsInChildren<Button>().Select(b => b.name + (b.interactable ? string.Empty : " (locked)")
                        + (b.GetComponent<Animator>() != null && b.GetComponent<Animator>().CurrentState == "Blinking" ? " (blinking)" : string.Empty)).ToList();
                    // A window with neither texts nor buttons prints nothing, not even its name.
                    if (texts.Count == 0 && buttons.Count == 0)
                    {
                        continue;
                    }

                    _output.WriteLine("[" + window.name + "]" + (buttons.Count > 0 ? " buttons: " + string.Join(", ", buttons) : string.Empty));
                    foreach (var text in texts)
                    {
                        _output.WriteLine("  " + text.name + ": " + text.text);
                    }
                }
            }

            // This line is printed even when there is no canvas.
            _output.WriteLine("score: " + GameController.Points + "  coins: " + GameController.Coins + "  best: " + GameData.Highscore);
            var hero = GameController.PlayerCharacter;
            if (hero != null)
            {
                var position = hero.transform.position;
                _output.WriteLine("hero: " + hero.name + " at " + At(position) + (GameController.Instance.IsTutorial ? " (tutorial)" : string.Empty)
                    + (hero.IsDead ? " (dead)" : string.Empty) + (UnityEngine.Object.FindObjectOfType<ExclamScript>() ? " (start prompt)" : string.Empty));
                // Destroyed monsters test as false through Unity's object check and are skipped,
                // as are dead ones. Only those within 20 units of the hero along x are listed.
                var monsters = SpawnController.AllMonsters.Where(m => m && !m.IsDead && Mathf.Abs(m.transform.position.x - position.x) < 20)
                    .Select(m => m.name + " at " + At(m.transform.position));
                _output.WriteLine("monsters: " + string.Join("; ", monsters));
                _output.WriteLine(FollowersScene.Describe());
                // The world the hero is in, and what the monsters' speech bubbles say.
                var speech = SpawnController.AllMonsters.Where(m => m != null).Select(m => SceneKit.Get(m, "NewDialog") as DialogScript)
                    .Where(d => d != null).Select(d => d.GetComponent<TMP_Text>().text);
                _output.WriteLine("world: " + GameController.Instance.CurWorld + "  speech: " + string.Join("; ", speech));
            }
        }
    }
}
