// The host's part: starts the game at its splash screen, runs the frame loop and hands the
// player's input to the game, one command a line; after each it prints what the screen shows.
using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Example
{
    public static class Program
    {
        private const string Commands = "commands: press BUTTON (play, tutorialplay, pause, resume, pausemenu, replay, gameovermenu, sound), tilt X, wait SECONDS, background, foreground, quit";

        public static void Main()
        {
            Run(Console.In, Console.Out);
        }

        public static void Run(TextReader input, TextWriter output)
        {
            Scenes.Register();
            SceneManager.LoadScene("Splash");
            output.WriteLine("start: " + Scenes.Status());
            for (string line = input.ReadLine(); line != null; line = input.ReadLine())
            {
                string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                string command = words.Length == 0 ? "" : words[0];
                float number = 0;
                bool hasNumber = words.Length == 2 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out number);
                Action press = null;
                if (command == "press" && words.Length == 2 && Scenes.buttons.TryGetValue(words[1], out press))
                {
                    press();
                }
                else if (command == "tilt" && hasNumber)
                {
                    Input.acceleration = new Vector3(number, 0, 0);
                }
                else if (command == "wait" && hasNumber)
                {
                    Host.Run(number);
                }
                else if (words.Length == 1 && (command == "background" || command == "foreground"))
                {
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
                output.WriteLine(string.Join(" ", words) + ": " + Scenes.Status());
                if (command == "quit")
                {
                    return;
                }
            }
        }
    }
}
