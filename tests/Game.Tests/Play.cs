using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A player's session through the start: a fresh save, the start's scene, frames and clicks.</summary>
static class Play
{
    static string save;

    /// <summary>A new game over a fresh save holding the given values; returns the first screen.</summary>
    public static string New(params (string key, object value)[] saved)
    {
        save = Path.GetTempFileName();
        EngineLoop.Reset();
        PlayerPrefs.UseFile(save);
        foreach (var (key, value) in saved)
        {
            if (value is float f)
                PlayerPrefs.SetFloat(key, f);
            else
                PlayerPrefs.SetInt(key, (int)value);
        }
        UnityEngine.Random.InitState(3);
        return Program.Begin();
    }

    /// <summary>Quits, saving as Unity does, and starts again on the same save.</summary>
    public static string Restart()
    {
        PlayerPrefs.Save();
        EngineLoop.Reset();
        PlayerPrefs.UseFile(save);
        return Program.Begin();
    }

    public static string Do(string command) => Program.Command(command);

    /// <summary>The line that shows the named object, or null.</summary>
    public static string Line(string screen, string name) => screen.Split('\n').FirstOrDefault(l => l.StartsWith(name + ": ") || l == name);

    /// <summary>The bikes of the current wave still on the track.</summary>
    public static Car[] Bikes() => Find<GameManager>().CarPopulation.Where(b => b != null).Select(b => b.GetComponent<Car>()).ToArray();

    public static T Find<T>() where T : UnityEngine.Object => (T)UnityEngine.Object.FindObjectOfType(typeof(T));

    /// <summary>Runs frames until the test holds, for at most the given seconds.</summary>
    public static bool Until(Func<bool> test, float seconds)
    {
        for (int i = 0; !test() && i < seconds / EngineLoop.FixedStep; i++)
            EngineLoop.Frame(EngineLoop.FixedStep);
        return test();
    }

    [DllImport("libc.so.6")]
    static extern int dup(int fd);

    [DllImport("libc.so.6")]
    static extern int dup2(int fd, int fd2);

    /// <summary>What the game and the stand-ins print (managed and native) while the action runs.</summary>
    public static string Printed(Action action)
    {
        string native = Path.GetTempFileName();
        TextWriter console = Console.Out;
        StringWriter managed = new StringWriter();
        int stdout = dup(1);
        using (FileStream file = File.OpenWrite(native))
        {
            dup2((int)file.SafeFileHandle.DangerousGetHandle(), 1);
            Console.SetOut(managed);
            try
            {
                action();
            }
            finally
            {
                Console.SetOut(console);
                dup2(stdout, 1);
            }
        }
        return managed + File.ReadAllText(native);
    }
}
