// The start: plays Unity's part for the game's scripts (scene, prefabs, frames, taps and clicks) and reads typed commands.
using System;
using System.IO;

public static class Program
{
    public static int Main(string[] args)
    {
        int seed = 1;
        string scene = "Game";
        string data = Path.Combine(Directory.GetCurrentDirectory(), "data");
        // Flags are read in pairs, so a trailing flag with no value is ignored; for example
        // "--seed 7 --scene Game" sets seed 7 and scene Game, while any other flag prints the
        // usage and ends with exit code 2.
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            if (args[i] == "--seed") seed = int.Parse(args[i + 1]);
            else if (args[i] == "--data") data = Path.GetFullPath(args[i + 1]);
            else if (args[i] == "--scene") scene = args[i + 1];
            else { Console.Error.WriteLine("usage: host [--seed N] [--data DIR] [--scene Game|SimpletonDemo|ObsoleteDemo]"); return 2; }
        }
        HostGame.Start(data, seed, scene);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string output = HostGame.Command(line);
            if (output.Length > 0) Console.WriteLine(output);
            if (HostGame.quitted) break;
        }
        // When input ends without a quit command, a quit is still sent so the game shuts down the
        // same way.
        if (!HostGame.quitted) HostGame.Command("quit");
        return 0;
    }
}
