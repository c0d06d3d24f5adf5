using System;
using System.IO;
using HoppyRunners;
using UnityEngine;
using UnityEngine.UI;

// A game started as the host starts it, with the board ahead of the runner shaped by the test.
public abstract class Play : Fresh
{
	protected const int Hop = 31;
	// What the stand-ins printed.
	protected readonly StringWriter output = new StringWriter();

	protected Play()
	{
		Console.SetOut(output);
	}

	protected static void Start()
	{
		UnityEngine.Random.InitState(7);
		Host.BuildScene();
		Host.Frames(120);
	}

	protected static GameScene Game { get { return (GameScene)GameObject.FindWithTag("SceneManager").GetComponent<SceneManager>().baseSceneScript; } }
	protected static Runner Runner { get { return GameObject.Find("Runner").GetComponent<Runner>(); } }
	protected static string Screen { get { return Host.ScreenText(); } }

	// The text on a button, or of a text, that the scene holds under this name.
	protected static string Label(string name)
	{
		Transform t = GameObject.Find(name).transform;
		return (t.GetComponent<Text>() ?? t.GetChild(0).GetComponent<Text>()).text;
	}

	// A run that falls at the first hop, then the menu.
	protected static void Menu()
	{
		Start();
		DieOn("Fall", null);
		Host.Run("click MenuButton");
		Host.Frames(25);
	}

	// The row of tiles the given number of hops ahead of where the runner stands.
	static Transform Row(int ahead)
	{
		float z = Mathf.Round(Runner.position.z / 180) * 180 + 270 + 180 * ahead;
		return Game.tiles.Find(t => Mathf.Abs(t.transform.position.z - z) < 1).transform;
	}

	static Transform Find(Transform row, float x)
	{
		for (int i = 0; i < row.childCount; i++)
			if (Mathf.Abs(row.GetChild(i).position.x - x) < 1)
				return row.GetChild(i);
		return null;
	}

	// Makes the tile in the runner's column (or the given one) the given number of rows ahead a tile with this tag
	// and, if named, this object on it.
	protected static Transform Tile(int ahead, string tag = "Untagged", string thing = null, float? x = null)
	{
		Transform row = Row(ahead);
		Transform cell = Find(row, x ?? Runner.position.x);
		if (cell == null)
		{
			cell = ((GameObject)UnityEngine.Object.Instantiate(Resources.Load("Tile"))).transform;
			cell.SetParent(row);
			cell.localPosition = new Vector3(x ?? Runner.position.x, 0, 0);
		}
		for (int i = cell.childCount - 1; i >= 0; i--)
		{
			Transform child = cell.GetChild(i);
			child.SetParent(null);
			UnityEngine.Object.Destroy(child.gameObject);
		}
		cell.tag = tag;
		if (thing == null)
			return null;
		Transform t = ((GameObject)UnityEngine.Object.Instantiate(Resources.Load(thing))).transform;
		t.SetParent(cell);
		t.localPosition = Vector3.zero;
		return t;
	}

	protected static void Gap(int ahead)
	{
		Transform cell = Find(Row(ahead), Runner.position.x);
		if (cell != null)
		{
			cell.SetParent(null);
			UnityEngine.Object.Destroy(cell.gameObject);
		}
	}

	// Plain tiles in every column of the next rows.
	protected static void Clear(int rows)
	{
		for (int ahead = 1; ahead <= rows; ahead++)
			for (int x = -360; x <= 360; x += 180)
				Tile(ahead, x: x);
	}

	// Starts a run on plain tiles and dies of what the next tile holds.
	protected static void DieOn(string tag, string thing)
	{
		Clear(3);
		if (tag == "Fall")
			Gap(1);
		else
			Tile(1, tag, thing);
		Host.Run("tap");
		Host.Frames(Hop + 5);
	}
}
