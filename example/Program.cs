// The start: builds the scene, runs frames of 0.02 s and reads a player's commands from standard
// input, one a line, printing the screen after each.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    public static void Main()
    {
        Console.Write(Begin());
        for (string line; (line = Console.ReadLine()) != null;)
            Console.Write(Command(line));
        // Unity saves the preferences on quit.
        PlayerPrefs.Save();
    }

    /// <summary>Builds the scene and runs its first frame.</summary>
    public static string Begin()
    {
        Scene.Build();
        EngineLoop.Frame(EngineLoop.FixedStep);
        return Screen();
    }

    /// <summary>"N" runs N seconds; "Type.Method [N]" clicks the button (or pointer event) wired
    /// to that public method of the first such component; "pause" and "resume" send the game to
    /// the background and back.</summary>
    public static string Command(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
            return "";
        if (float.TryParse(words[0], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds))
        {
            for (int i = Mathf.RoundToInt(seconds / EngineLoop.FixedStep); i > 0; i--)
                EngineLoop.Frame(EngineLoop.FixedStep);
        }
        else if (words[0] == "pause" || words[0] == "resume")
        {
            EngineLoop.Pause(words[0] == "pause");
        }
        else
        {
            string[] names = words[0].Split('.');
            Type type = typeof(GameManager).Assembly.GetType(names[0]);
            MethodInfo method = type?.GetMethods().FirstOrDefault(m => names.Length == 2 && m.Name == names[1] && m.GetParameters().Length == words.Length - 1);
            UnityEngine.Object target = type == null ? null : UnityEngine.Object.FindObjectOfType(type);
            if (method == null || target == null)
                return "No button calls " + line.Trim() + "\n";
            try
            {
                method.Invoke(target, words.Skip(1).Select(w => (object)int.Parse(w, CultureInfo.InvariantCulture)).ToArray());
            }
            catch (Exception e)
            {
                return line.Trim() + " failed: " + (e.InnerException ?? e).Message + "\n";
            }
            // The screen shows the frame that follows the click.
            EngineLoop.Frame(EngineLoop.FixedStep);
        }
        return Screen();
    }

    /// <summary>The enabled cameras, then one line for each active object under the Canvas that
    /// shows something: a Text as "name: text", an enabled Image as its name.</summary>
    public static string Screen()
    {
        StringBuilder screen = new StringBuilder();
        foreach (Camera camera in Scene.Cameras.Where(c => c.enabled))
            screen.AppendLine("Camera: " + camera.name + " at " + Math.Round(camera.transform.position.x, 1) + ", " + Math.Round(camera.transform.position.y, 1));
        Show(GameObject.Find("Canvas").transform, screen);
        return screen.ToString();
    }

    static void Show(Transform parent, StringBuilder screen)
    {
        for (int i = 0; i < parent.childCount; i++)
        {
            GameObject shown = parent.GetChild(i).gameObject;
            if (!shown.activeSelf)
                continue;
            Text text = shown.GetComponent<Text>();
            Image image = shown.GetComponent<Image>();
            if (text != null && text.enabled && !string.IsNullOrEmpty(text.text))
                screen.AppendLine(shown.name + ": " + text.text.Replace("\n", " | "));
            else if (image != null && image.enabled)
                screen.AppendLine(shown.name);
            Show(shown.transform, screen);
        }
    }
}
