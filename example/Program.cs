// The start: does the engine's part. Loads the Login scene, runs frames and passes on the
// player's taps and typing, one command a line on standard input.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
	/// <summary>
	/// Reads one command per line until standard input ends and ReadLine returns null. Every
	/// command except wait is followed by two seconds of frames, even an unknown or failed one, so
	/// its effects show before the next line.
	/// </summary>
	public static void Main()
	{
		// The hook is set before LoadScene so that loading "Login" builds its objects through
		// Scenes.Build.
		SceneManager.sceneBuilder = Scenes.Build;
		SceneManager.LoadScene("Login");
		EngineLoop.Run(2f);

		string line;
		while ((line = Console.ReadLine()) != null)
		{
			// The line splits into at most three parts, so the third keeps its spaces: "type Nick
			// hello world" sets the field to "hello world". A blank line gives no parts and is
			// skipped without an echo.
			string[] words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0)
				continue;
			Console.WriteLine("> " + line.Trim());
			GameObject obj = words.Length > 1 ? GameObject.Find(words[1]) : null;
			if (words[0] == "wait" && words.Length > 1)
			{
				// Invariant culture reads "0.5" the same way on every locale.
				EngineLoop.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
				continue;
			}
			if (words[0] == "screen")
				PrintScreen();
			else if (words[0] != "click" && words[0] != "toggle" && words[0] != "type")
				Console.WriteLine("commands: click OBJECT METHOD, toggle OBJECT, type OBJECT TEXT, wait SECONDS, screen");
			else if (obj == null)
				Console.WriteLine("no active object " + (words.Length > 1 ? words[1] : string.Empty));
			else if (words[0] == "click" && words.Length == 3)
				obj.SendMessage(words[2]);
			else if (words[0] == "toggle" && obj.GetComponent<Toggle>() != null)
				obj.GetComponent<Toggle>().isOn = !obj.GetComponent<Toggle>().isOn;
			else if (words[0] == "type" && obj.GetComponent<InputField>() != null)
				obj.GetComponent<InputField>().text = words.Length == 3 ? words[2] : string.Empty;
			else
				Console.WriteLine("can't " + line.Trim());
			EngineLoop.Run(2f);
		}
	}

	// The active objects with their texts, the distance labels of the last frame and the map's markers.
	static void PrintScreen()
	{
		foreach (GameObject root in EngineLoop.Roots())
			PrintObject(root.transform, 0);
		// The HashSet drops repeats, so a label drawn many times in the last frame prints once.
		foreach (string label in new HashSet<string>(GUI.labels))
			Console.WriteLine("label: " + label);
		if (OnlineMaps.instance != null)
		{
			foreach (OnlineMapsMarker marker in OnlineMaps.instance.markers)
				Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "marker: {0:0.00000}, {1:0.00000} {2}", marker.position.y, marker.position.x, marker.label));
		}
	}

	static void PrintObject(Transform obj, int depth)
	{
		// Stopping at an inactive object hides its whole subtree, so checking activeSelf alone is
		// enough.
		if (!obj.gameObject.activeSelf)
			return;
		Text text = obj.GetComponent<Text>();
		Console.WriteLine(new string(' ', depth * 2) + obj.name + (text != null ? ": " + text.text : string.Empty));
		for (int i = 0; i < obj.childCount; i++)
			PrintObject(obj.GetChild(i), depth + 1);
	}
}
