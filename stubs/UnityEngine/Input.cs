// Stands in for the Unity engine's input: the axes of ProjectSettings/InputManager.asset, read raw, with no smoothing.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;

namespace UnityEngine;

public enum KeyCode { LeftShift }

public static class Input
{
    static List<Dictionary<string, string>> axes;
    static HashSet<string> held = new HashSet<string>();
    static HashSet<string> heldBefore = new HashSet<string>();
    static Vector2 mouseDelta;

    public static Vector2 mouseScrollDelta { get; private set; }

    // The host's part: the keys held in this frame, by their names in the settings, and what the mouse did.
    public static void SetFrame(IEnumerable<string> keys, Vector2 mouse, float scroll)
    {
        held = new HashSet<string>(keys);
        mouseDelta = mouse;
        mouseScrollDelta = new Vector2(0, scroll);
    }

    internal static void NextFrame()
    {
        heldBefore = held;
    }

    public static float GetAxis(string axisName)
    {
        Dictionary<string, string> axis = Axis(axisName);
        if (axis["type"] == "1")
        {
            float delta = axis["axis"] == "0" ? mouseDelta.x : mouseDelta.y;
            return delta * float.Parse(axis["sensitivity"], CultureInfo.InvariantCulture);
        }
        // Only positiveButton and negativeButton count here; Unity also reads altPositiveButton
        // and altNegativeButton.
        return (held.Contains(axis["positiveButton"]) ? 1 : 0) - (held.Contains(axis["negativeButton"]) ? 1 : 0);
    }

    public static bool GetButton(string buttonName) => held.Contains(Axis(buttonName)["positiveButton"]);

    public static bool GetButtonDown(string buttonName)
    {
        string key = Axis(buttonName)["positiveButton"];
        return held.Contains(key) && !heldBefore.Contains(key);
    }

    // KeyCode.LeftShift is the key named "left shift" in the settings.
    public static bool GetKey(KeyCode key) => held.Contains(Regex.Replace(key.ToString(), "(?<=[a-z])(?=[A-Z])", " ").ToLowerInvariant());

    static Dictionary<string, string> Axis(string name)
    {
        if (axes == null)
        {
            axes = new List<Dictionary<string, string>>();
            foreach (string text in File.ReadLines(Path.Combine(AppContext.BaseDirectory, "ProjectSettings", "InputManager.asset")))
            {
                string line = text.Trim();
                if (line.StartsWith("- "))
                {
                    axes.Add(new Dictionary<string, string>());
                    line = line.Substring(2);
                }
                int colon = line.IndexOf(':');
                if (axes.Count > 0 && colon > 0)
                {
                    axes[axes.Count - 1][line.Substring(0, colon)] = line.Substring(colon + 1).Trim();
                }
            }
        }
        // Only the first axis with that name is used, whereas Unity combines every axis that
        // shares the name.
        return axes.Find(axis => axis["m_Name"] == name) ?? throw new ArgumentException("Input Axis " + name + " is not setup.");
    }
}
