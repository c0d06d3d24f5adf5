// The host: does what Unity does for the game's scene. It builds the scene's root objects, runs frames, and turns
// commands into input: frames N, tap, swipe left|right, key left|right, click NAME, screen.
using System;
using System.Collections.Generic;
using System.Text;
using AndroidAudioBypass;
using UnityEngine;
using UnityEngine.UI;

public static class Host
{
	public static void BuildScene()
	{
		Engine.Reset();

		GameObject camera = new GameObject("Main Camera") { tag = "MainCamera" };
		camera.AddComponent<Camera>();

		GameObject canvas = new GameObject("Canvas") { tag = "Canvas" };
		canvas.AddComponent<RectTransform>();
		canvas.AddComponent<Canvas>();
		GameObject loadingScreen = new GameObject("LoadingScreen");
		loadingScreen.AddComponent<RectTransform>();
		loadingScreen.transform.SetParent(canvas.transform);
		GameObject loadingBar = new GameObject("LoadingBar");
		loadingBar.transform.SetParent(loadingScreen.transform);
		Image bar = loadingBar.AddComponent<Image>();
		loadingScreen.AddComponent<LoadingScreenScript>().loadingBar = bar;

		GameObject sound = new GameObject("SoundManager") { tag = "SoundManager" };
		sound.AddComponent<SoundScript>();

		GameObject audio = new GameObject("AudioManager") { tag = "AudioManager" };
		audio.AddComponent<BypassAudioManager>();

		GameObject sceneManager = new GameObject("SceneManager") { tag = "SceneManager" };
		HoppyRunners.SceneManager manager = sceneManager.AddComponent<HoppyRunners.SceneManager>();
		manager.enabled = false;
		manager.loadingScreen = loadingScreen;
		sceneManager.AddComponent<MissionScript>();
		sceneManager.AddComponent<VideoAdScript>();
		sceneManager.AddComponent<PurchaseListener>();
	}

	public static void Frames(int count)
	{
		for (int i = 0; i < count; i++)
			Engine.RunFrame();
	}

	// Runs one command; false for one it doesn't know.
	public static bool Run(string line)
	{
		string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
		string arg = words.Length > 1 ? words[1] : "";
		Vector3 centre = new Vector3(UnityEngine.Screen.width / 2, UnityEngine.Screen.height / 2, 0);
		switch (words.Length == 0 ? "" : words[0])
		{
			case "frames":
				Frames(int.Parse(arg));
				return true;
			case "tap":
				Input.mousePosition = centre;
				Input.mouseDown = true;
				Frames(1);
				Input.mouseUp = true;
				Frames(1);
				return true;
			case "swipe":
				if (arg != "left" && arg != "right")
					return false;
				float step = arg == "left" ? -30 : 30;
				Input.mousePosition = centre;
				Input.mouseDown = true;
				Frames(1);
				for (int i = 0; i < 10; i++)
				{
					Input.mousePosition.x += step;
					Input.mouseX = step;
					Frames(1);
				}
				Input.mouseUp = true;
				Frames(1);
				return true;
			case "key":
				if (arg != "left" && arg != "right")
					return false;
				Input.keysDown.Add(arg == "left" ? KeyCode.LeftArrow : KeyCode.RightArrow);
				Frames(1);
				return true;
			case "click":
				Button button = FindButton(arg);
				if (button == null)
					Console.WriteLine("no button " + arg);
				else if (!button.interactable)
					Console.WriteLine(arg + " is not interactable");
				else
					button.onClick.Invoke();
				Frames(1);
				return true;
			case "screen":
				Console.Write(ScreenText());
				return true;
		}
		return false;
	}

	static string Plain(string name) { return name.Replace("(Clone)", ""); }

	static IEnumerable<GameObject> Shown(Transform t)
	{
		foreach (Transform child in Children(t))
			if (child.gameObject.activeSelf)
			{
				yield return child.gameObject;
				foreach (GameObject below in Shown(child))
					yield return below;
			}
	}

	static List<Transform> Children(Transform t)
	{
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < t.childCount; i++)
			list.Add(t.GetChild(i));
		return list;
	}

	public static Button FindButton(string name)
	{
		foreach (GameObject go in Shown(GameObject.FindWithTag("Canvas").transform))
			if (Plain(go.name) == name && go.GetComponent<Button>() != null)
				return go.GetComponent<Button>();
		return null;
	}

	// What the screen shows: [Name] for each active button and Name: text for each active text under the Canvas.
	public static string ScreenText()
	{
		StringBuilder sb = new StringBuilder();
		foreach (GameObject go in Shown(GameObject.FindWithTag("Canvas").transform))
		{
			if (go.GetComponent<Button>() != null)
				sb.AppendLine("[" + Plain(go.name) + "]");
			Text text = go.GetComponent<Text>();
			if (text != null)
				sb.AppendLine(Plain(go.name) + ": " + text.text.Replace("\n", " | "));
		}
		return sb.ToString();
	}
}
