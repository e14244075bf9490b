// The start: does the engine's part through the UnityEngine stand-in. It builds the scene that the
// scripts look up by name (engine scenes are not written) and plays it from lines on standard input.
using System;
using System.Linq;
using UnityEngine;

public static class Program
{
	public static void Main()
	{
		BuildScene();
		string line;
		while (!Player.quit && (line = Console.ReadLine()) != null)
		{
			Console.Write(Run(line));
		}
	}

	public static void BuildScene()
	{
		Player.Reset();
		var cube = new GameObject("block_2");
		cube.AddComponent<WorldControl>();
		cube.AddComponent<AudioSource>();
		cube.AddComponent<Rigidbody>().isKinematic = true;
		cube.AddComponent<BoxCollider>().size = new Vector3(20, 4, 20);
		new GameObject("actionQueue").AddComponent<actionQueue>();
		var marble = new GameObject("marble_glow");
		marble.transform.position = new Vector3(4, 3, 4);
		marble.AddComponent<PlayerControl>();
		marble.AddComponent<Rigidbody>().mass = 20;
		marble.AddComponent<SphereCollider>().radius = 0.4f;
		marble.AddComponent<AudioSource>();
		new GameObject("Main Camera").AddComponent<PlayerCamera>();
		new GameObject("eventList").AddComponent<eventList_2txt>();
	}

	// "click <label>" clicks that button in the next frame, "<key>[+<key>...] <frames>" holds those
	// keys and "wait <frames>" lets frames pass; then what OnGUI drew in the last frame and the scene.
	public static string Run(string line)
	{
		string[] words = line.Trim().Split(' ', 2);
		int frames = 1;
		if (words[0] == "click" && words.Length == 2)
		{
			Player.click = words[1];
		}
		else if (words.Length < 2 || !int.TryParse(words[1], out frames))
		{
			return "? click <label> | wait <frames> | <key>[+<key>...] <frames>, keys: up down left right q e escape\n";
		}
		else if (words[0] != "wait")
		{
			Player.keys.UnionWith(words[0].Split('+'));
		}
		for (int i = 0; i < frames && !Player.quit; i++)
		{
			Player.Frame();
		}
		Player.keys.Clear();
		string scene = string.Join("; ", Player.objects.Select(o => o.name + " " + o.transform.position + " " + o.transform.eulerAngles));
		string playing = string.Join(", ", Player.objects.Where(o => o.GetComponent<AudioSource>()?.isPlaying == true).Select(o => o.name));
		return string.Concat(Player.drawn.Select(d => d.Replace("\n", "\\n") + "\n")) + "scene: " + scene + "; playing: " + playing + (Player.quit ? "\nquit\n" : "\n");
	}
}
