// The host's part: starts the game at its splash screen, runs the frame loop and hands the
// player's input to the game, one command a line; after each it prints what the screen shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Example
{
    public static class Program
    {
        /// <summary>
        /// The words accepted after "press"; each one is also looked up as a key of Scenes.buttons
        /// once it passes the screen check.
        /// </summary>
        private static readonly string[] _buttons = { "play", "tutorialplay", "pause", "resume", "pausemenu", "replay", "gameovermenu", "sound" };
        /// <summary>
        /// Help text, printed after any line that matches no command.
        /// </summary>
        private static readonly string Commands = "commands: press BUTTON (" + string.Join(", ", _buttons) + "), tilt X, wait SECONDS, background, foreground, quit";

        /// <summary>
        /// The buttons on each screen of the canvas, by its last trigger, as its animator shows
        /// one screen at a time; sound is on every screen of the Game scene.
        /// </summary>
        private static readonly Dictionary<string, string[]> _screens = new Dictionary<string, string[]>
        {
            { "Menu", new[] { "play" } }, { "Tutorial", new[] { "tutorialplay" } },
            { "Play", new[] { "pause" } }, { "TutorialPlay", new[] { "pause" } }, { "Replay", new[] { "pause" } }, { "Resume", new[] { "pause" } },
            { "Pause", new[] { "resume", "pausemenu" } }, { "End", new[] { "replay", "gameovermenu" } },
        };

        public static void Main()
        {
            Run(Console.In, Console.Out);
        }

        /// <summary>
        /// Reads lines until input ends or a quit. Each command that runs prints one line: its
        /// words, then the status. A rejected line prints only its message and skips the status.
        /// </summary>
        public static void Run(TextReader input, TextWriter output)
        {
            Scenes.Register();
            SceneManager.LoadScene("Splash");
            output.WriteLine("start: " + Scenes.Status());
            for (string line = input.ReadLine(); line != null; line = input.ReadLine())
            {
                // Runs of spaces count as one, and a blank line gives no words, so its command is
                // "" and it is reported as unknown.
                string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                string command = words.Length == 0 ? "" : words[0];
                float number = 0;
                // Needs exactly two words and parses with the invariant culture, so "wait 1.5"
                // reads the same on any locale, while "wait 1 2" is unknown.
                bool hasNumber = words.Length == 2 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out number);
                if (command == "press" && words.Length == 2 && Array.IndexOf(_buttons, words[1]) >= 0)
                {
                    // && binds tighter than ||, so sound skips only the screen check, not the
                    // GameManager check. Before the canvas animator has had a trigger, the screen
                    // counts as Menu.
                    if (GameManager.instance == null || words[1] != "sound" && Array.IndexOf(_screens[Scenes.canvasAnimator.lastTrigger ?? "Menu"], words[1]) < 0)
                    {
                        output.WriteLine(words[1] + " is not on screen");
                        continue;
                    }
                    Scenes.buttons[words[1]]();
                }
                else if (command == "tilt" && hasNumber)
                {
                    // Only x is set, and the value holds until the next tilt.
                    Input.acceleration = new Vector3(number, 0, 0);
                }
                else if (command == "wait" && hasNumber)
                {
                    Host.Run(number);
                }
                else if (words.Length == 1 && (command == "background" || command == "foreground"))
                {
                    // background passes true to the pause handler, and foreground passes false.
                    Host.ApplicationPause(command == "background");
                }
                else if (words.Length == 1 && command == "quit")
                {
                    Host.Quit();
                }
                else
                {
                    output.WriteLine("unknown command '" + line.Trim() + "'; " + Commands);
                    continue;
                }
                // Echoes the split words rather than the raw line, so extra spaces are not
                // repeated.
                output.WriteLine(string.Join(" ", words) + ": " + Scenes.Status());
                // The status is printed before returning, so quit still reports the final screen.
                if (command == "quit")
                {
                    return;
                }
            }
        }
    }
}
