// A plain stand-in for the Unity player (not Unity): loads scene 0, runs a frame and prints the
// screen, then takes `tap NAME` and `wait SECONDS` from standard input, each followed by a frame and
// the screen. At the end of input it saves PlayerPrefs, as Unity does on quit.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

static class Program
{
    static void Main()
    {
        Engine.SceneBuilder = Scenes.Build;
        Application.LoadLevel(0);
        Engine.Frame();
        PrintScreen();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            var words = line.Trim().Split(' ', 2);
            if (words[0] == "tap" && words.Length == 2)
            {
                if (!Engine.Tap(words[1]))
                {
                    Console.WriteLine("No active button on " + words[1]);
                }
            }
            else if (words[0] == "wait" && words.Length == 2 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var seconds))
            {
                Engine.Wait(seconds);
            }
            else
            {
                Console.WriteLine("Commands: tap NAME, wait SECONDS");
                continue;
            }
            Engine.Frame();
            PrintScreen();
        }
        PlayerPrefs.Save();
    }

    /// <summary>Each active Text, then each active root object with its position, playing clip and camera.</summary>
    static void PrintScreen()
    {
        Console.WriteLine("--- screen ---");
        foreach (var obj in Engine.objects.Where(o => o.activeInHierarchy))
        {
            var text = obj.GetComponent<Text>();
            if (text != null && text.enabled)
            {
                Console.WriteLine(obj.name + ": " + text.text.Replace("\n", " "));
            }
        }
        foreach (var obj in Engine.objects.Where(o => o.activeInHierarchy && o.transform.parent == null))
        {
            var animation = obj.GetComponent<Animation>();
            var camera = obj.GetComponent<Camera>();
            Console.WriteLine(obj.name + " " + obj.transform.position + (animation != null && animation.isPlaying ? " " + animation.playing : "")
                + (camera != null && camera.enabled ? " (camera on)" : ""));
        }
    }
}
