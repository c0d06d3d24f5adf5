using HoppyRunners;
using UnityEngine;
using Xunit;

// A game started as the host starts it, with the board ahead of the runner shaped by the test.
public abstract class Play : Fresh
{
	protected const int Hop = 31;

	protected static void Start()
	{
		Random.InitState(7);
		Host.BuildScene();
		Host.Frames(120);
	}

	protected static GameScene Game { get { return (GameScene)GameObject.FindWithTag("SceneManager").GetComponent<SceneManager>().baseSceneScript; } }
	protected static Runner Runner { get { return GameObject.Find("Runner").GetComponent<Runner>(); } }
	protected static string Screen { get { return Host.ScreenText(); } }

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
			cell = ((GameObject)Object.Instantiate(Resources.Load("Tile"))).transform;
			cell.SetParent(row);
			cell.localPosition = new Vector3(x ?? Runner.position.x, 0, 0);
		}
		for (int i = cell.childCount - 1; i >= 0; i--)
		{
			Transform child = cell.GetChild(i);
			child.SetParent(null);
			Object.Destroy(child.gameObject);
		}
		cell.tag = tag;
		if (thing == null)
			return null;
		Transform t = ((GameObject)Object.Instantiate(Resources.Load(thing))).transform;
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
			Object.Destroy(cell.gameObject);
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
		Tile(1, tag, thing);
		Host.Run("tap");
		Host.Frames(Hop + 5);
	}
}
