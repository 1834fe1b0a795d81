// The start: does the engine's part. It registers the scenes, opens one (TilteScene by default),
// runs a few frames, then takes commands on standard input, one a line, until quit or the end of
// the input. Debug.Log output is printed by the engine stand-in as it comes.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using LeanCloud;

public static class Program
{
	public static void Main(string[] c_args)
	{
		Scenes.register();
		Engine.loadScene(c_args.Length > 0 ? c_args[0] : "TilteScene");
		Engine.frames(5);
		string line;
		while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
		{
			string result = Commands.run(line);
			if (result != null) Console.WriteLine(result);
		}
	}
}

// The typed commands; each returns its own result to print, or null.
public static class Commands
{
	public static string run(string c_line)
	{
		string[] w = c_line.Trim().Split(new char[] { ' ', '\t' }, 2, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0 || w[0].StartsWith("#")) return null;
		string rest = w.Length > 1 ? w[1].Trim() : "";
		string[] a = rest.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
		GameObject go;
		switch (w[0])
		{
			case "frames":
				Engine.frames(int.Parse(rest));
				return null;
			case "load":
				Engine.loadScene(rest);
				Engine.frames(5);
				return null;
			case "click":
				go = active(rest);
				if (!go) return "no active object " + rest;
				EventSystem.click(go);
				Engine.frame();
				return null;
			case "hold":
				go = active(a[0]);
				if (!go) return "no active object " + a[0];
				EventSystem.hold(go, int.Parse(a[1]));
				return null;
			case "type":
				go = find(a[0]);
				if (!go || go.GetComponent<InputField>() == null) return "no input field " + a[0];
				go.GetComponent<InputField>().text = rest.Substring(a[0].Length).Trim();
				return null;
			case "key":
				int n = int.Parse(a[1]);
				Input.hold((KeyCode)Enum.Parse(typeof(KeyCode), a[0], true), n);
				Engine.frames(n + 1);
				return null;
			case "tap":
				Input.mousePosition = new Vector3(number(a[0]), number(a[1]), 0);
				Input.hold(KeyCode.Mouse0, 1);
				Engine.frames(2);
				return null;
			case "scroll":
				Input.scroll(number(rest));
				Engine.frames(2);
				return null;
			case "drag":
				drag(new Vector2(number(a[0]), number(a[1])), new Vector2(number(a[2]), number(a[3])), 10);
				return null;
			case "gui":
				GUI.press(rest);
				Engine.frame();
				List<string> labels = GUI.labels.FindAll(l => l.Length > 0);
				return labels.Count > 0 ? "labels: " + string.Join(" | ", labels) : null;
			case "text":
				go = find(rest);
				Text t = go ? go.GetComponent<Text>() ?? go.GetComponentInChildren<Text>() : null;
				return t != null ? t.text : "no text " + rest;
			case "find":
				go = find(rest);
				if (!go) return "no object " + rest;
				List<string> types = new List<string>();
				foreach (Component c in go.GetComponents<Component>()) types.Add(c.GetType().Name);
				return go.name + " " + go.transform.position + " active " + go.activeInHierarchy + ": " + string.Join(", ", types);
			case "rows":
				List<string> rows = new List<string>();
				foreach (AVObject o in new AVQuery<AVObject>(rest).FindAsync().Result)
				{
					List<string> fields = new List<string>();
					foreach (string k in o.Keys) fields.Add(k + "=" + (o[k] is byte[] ? "byte[" + ((byte[])o[k]).Length + "]" : o[k]));
					rows.Add(o.ObjectId + " " + string.Join(" ", fields));
				}
				return rows.Count > 0 ? string.Join("\n", rows) : "no rows " + rest;
			default:
				return "unknown command " + w[0];
		}
	}

	// The right button held while the mouse moves from c_from to c_to in c_steps frames, then let go.
	static void drag(Vector2 c_from, Vector2 c_to, int c_steps)
	{
		Input.hold(KeyCode.Mouse1, c_steps + 1);
		for (int i = 0; i <= c_steps; i++)
		{
			Input.mousePosition = Vector2.Lerp(c_from, c_to, (float)i / c_steps);
			Engine.frame();
		}
		Engine.frame();
	}

	// "NAME" is the first active object of that name; "NAME N" the N-th (from 0), for the copies
	// that share a name, such as the editor's "UIButton(Clone)" buttons.
	static GameObject active(string c_name)
	{
		int n = 0;
		int i = c_name.LastIndexOf(' ');
		if (i > 0 && int.TryParse(c_name.Substring(i + 1), out n)) c_name = c_name.Substring(0, i);
		foreach (GameObject o in Engine.objects())
			if (o.name == c_name && o.activeInHierarchy && n-- == 0) return o;
		return null;
	}

	// An object by name: the active one first, else an inactive one.
	static GameObject find(string c_name)
	{
		GameObject go = GameObject.Find(c_name);
		if (go) return go;
		foreach (GameObject o in Engine.objects())
			if (o.name == c_name) return o;
		return null;
	}

	static float number(string c_s)
	{
		return float.Parse(c_s, CultureInfo.InvariantCulture);
	}
}
