// Starts the game, one typed command a line, or with the argument "states" the StateManager example.
using System;

public static class Program
{
    public static void Main(string[] args)
    {
        if (args.Length > 0 && args[0] == "states")
        {
            StateExample.Run();
            return;
        }
        Console.WriteLine(Player.Start());
        string line;
        while (!Player.quit && (line = Console.ReadLine()) != null)
        {
            if (Console.IsInputRedirected)
            {
                Console.WriteLine("> " + line);
            }
            Console.WriteLine(Player.Play(line));
        }
    }
}
