// Entry point of the stand-in game server: GameServer <port> [root folder, default: www beside the program].
using System;
using System.IO;
using System.Threading;

public static class Program
{
    public static int Main(string[] args)
    {
        if (args.Length < 1 || !int.TryParse(args[0], out int port))
        {
            Console.Error.WriteLine("Usage: GameServer <port> [root]");
            return 1;
        }

        string root = args.Length > 1 ? args[1] : Path.Combine(AppContext.BaseDirectory, "www");
        new GameServer(port, root);
        Console.WriteLine("Game server on http://127.0.0.1:" + port + "/");
        Thread.Sleep(Timeout.Infinite);
        return 0;
    }
}
