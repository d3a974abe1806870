// The start: builds the scene, starts it, and reads one typed command a line until the input ends:
// tap NAME, wait SECONDS, show, pause, resume.
using System;
using System.Globalization;
using Stubs;

public static class Program
{
    public static void Main()
    {
        Scene.Build();
        Engine.Load();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] words = line.Trim().Split(' ', 2);
            switch (words[0])
            {
                case "tap":
                    if (words.Length < 2 || !Engine.Tap(words[1])) Console.WriteLine("nothing to tap: " + line);
                    break;
                case "wait":
                    Engine.Wait(float.Parse(words[1], CultureInfo.InvariantCulture));
                    break;
                case "show":
                    Engine.Show();
                    break;
                case "pause":
                    Engine.Pause(true);
                    break;
                case "resume":
                    Engine.Pause(false);
                    break;
                case "":
                    break;
                default:
                    Console.WriteLine("commands: tap NAME, wait SECONDS, show, pause, resume");
                    break;
            }
        }
    }
}
