/*
 * Starts the game: boots the first scene, then runs frames in real time, 60 a second, and carries
 * out each command read from standard input, until the input ends or "quit".
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading;

public static class Program
{
    public static void Main()
    {
        BlockingCollection<string> commands = new BlockingCollection<string>();
        new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
            {
                commands.Add(line);
            }
            commands.CompleteAdding();
        }) { IsBackground = true }.Start();

        Host host = new Host();
        host.Boot();
        Stopwatch clock = Stopwatch.StartNew();
        for (long frame = 0; !commands.IsCompleted; frame++)
        {
            string command;
            while (commands.TryTake(out command))
            {
                string output = command.Trim().Length > 0 ? host.Run(command) : string.Empty;
                if (output.Length > 0)
                {
                    Console.Write(output.EndsWith("\n") ? output : output + "\n");
                    Console.Out.Flush();
                }
            }
            UnityEngine.Engine.Step(1f / 60);
            int wait = (int)((frame + 1) * 1000 / 60 - clock.ElapsedMilliseconds);
            if (wait > 0)
            {
                Thread.Sleep(wait);
            }
        }
    }
}
