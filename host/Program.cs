// The start of the game: registers the scene layouts, loads the splash scene, then reads typed
// commands from standard input and prints the screen as text after each one.
using System;
using UnityEngine;

namespace Host
{
    public static class Program
    {
        public static void Main()
        {
            // The scripts' log lines go to game.log in the working folder, away from the screen.
            var log = new System.IO.StreamWriter("game.log") { AutoFlush = true };
            Debug.Sink = log.WriteLine;
            Commands.Start();
            Console.WriteLine(Commands.Screen());
            Console.WriteLine("Commands: " + Commands.Help);
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                if (line.Trim() == "quit") break;
                if (line.Trim().Length == 0) continue;
                Console.WriteLine("> " + line);
                Console.WriteLine(Commands.Execute(line));
            }
            PlayerPrefs.Save();
        }
    }
}
