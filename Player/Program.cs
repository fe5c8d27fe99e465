// The start: the Unity player's part (register the scenes, load scene 0, run frames).
// dotnet run --project Player [-- --data DIR] [--scene NAME] [< script]   (commands, one a line: see Runner)
using System;

namespace IrePlayer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string data = null, scene = null;
            for (int i = 0; i + 1 < args.Length; i++) { if (args[i] == "--data") data = args[i + 1]; if (args[i] == "--scene") scene = args[i + 1]; }
            var runner = new Runner();
            Console.Write(runner.Start(data, scene));
            string line;
            while (!runner.Ended && (line = Console.ReadLine()) != null) Console.Write(runner.Run(line));
            return 0;
        }
    }
}
