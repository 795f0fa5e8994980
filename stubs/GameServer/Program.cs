// Stands in for the game's server: the console program.
//   GameServer [port] [--conf FOLDER] [--data FOLDER]
// port: as servers.txt names it (default 9000; 0 picks a free one). --conf: the .dk tables (default: the
// ones the client ships). --data (or $GAME_SERVER_DATA): keep players there as JSON across restarts
// (default: in memory only). It runs until stopped (Ctrl+C). Typed on its console: "news TEXT" sends a
// news ticker to every player logged in. Each second it lets the server see the time of day (GameServer.Tick).
using System;
using System.IO;
using System.Threading;

internal static class Program
{
    static int Main(string[] args)
    {
        int port = 9000;
        string conf = Configs.DefaultFolder;
        string data = Environment.GetEnvironmentVariable("GAME_SERVER_DATA");
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--conf" && i + 1 < args.Length) conf = args[++i];
            else if (args[i] == "--data" && i + 1 < args.Length) data = args[++i];
            else if (!int.TryParse(args[i], out port))
            {
                Console.Error.WriteLine("usage: GameServer [port] [--conf FOLDER] [--data FOLDER]");
                return 2;
            }
        }
        if (string.IsNullOrEmpty(data)) data = null;

        var server = new GameServer(conf, data);
        server.Start(port);
        // Each line typed on the console is a command (GameServer.Command). A terminal is not read from the
        // background, where reading would stop the server.
        if (Console.IsInputRedirected || !InBackground())
        {
            new Thread(() =>
            {
                string line;
                while ((line = Console.In.ReadLine()) != null) server.Command(line);
            }) { IsBackground = true, Name = "GameServer console" }.Start();
        }
        var ticks = new System.Threading.Timer(_ => server.Tick(), null, 1000, 1000);
        var stopped = new ManualResetEvent(false);
        Console.CancelKeyPress += (sender, e) =>
        {
            e.Cancel = true;
            stopped.Set();
        };
        stopped.WaitOne();
        ticks.Dispose();
        server.Stop();
        return 0;
    }

    // Linux: /proc/self/stat gives the process group and the terminal's foreground group after the name
    // ("... ) state ppid pgrp session tty_nr tpgid ..."; tpgid -1: no terminal).
    static bool InBackground()
    {
        try
        {
            string stat = File.ReadAllText("/proc/self/stat");
            string[] f = stat.Substring(stat.LastIndexOf(')') + 2).Split(' ');
            return f[5] != "-1" && f[5] != f[2];
        }
        catch (Exception)
        {
            return false;
        }
    }
}
