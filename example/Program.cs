using System;
using System.Diagnostics;
using System.Threading;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// Does the host's part: loads the scene and runs its frames at a fixed step in real time. Each
    /// line on standard input presses Space for the next frame; the program ends with the input.
    /// What the screen shows is printed when it changes.
    /// </summary>
    public static class Program
    {
        private const float Step = 0.02f;

        public static void Main()
        {
            var presses = 0;
            var ended = false;
            new Thread(() =>
            {
                while (Console.ReadLine() != null) Interlocked.Increment(ref presses);
                Volatile.Write(ref ended, true);
            }) {IsBackground = true}.Start();

            var container = HuntScene.Build();
            var clock = Stopwatch.StartNew();
            var shown = "";
            for (var frame = 1; !Volatile.Read(ref ended) || Volatile.Read(ref presses) > 0; frame++)
            {
                if (Volatile.Read(ref presses) > 0)
                {
                    Interlocked.Decrement(ref presses);
                    UnityHost.PressKey(KeyCode.Space);
                }

                UnityHost.RunFrame(Step);
                var screen = HuntScene.Screen(container);
                if (screen != shown) Console.WriteLine($"[{Time.time:F2} s] screen: {(shown = screen)}");
                var wait = frame * Step - clock.Elapsed.TotalSeconds;
                if (wait > 0) Thread.Sleep(TimeSpan.FromSeconds(wait));
            }
        }
    }
}
