// Stand-in for the Unity engine's built-in components and assets (UnityEngine): camera, canvas, colliders,
// mesh, renderers, material, animator and audio, as plain holders.
using System;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView = 60;
		public bool orthographic;
		public Color backgroundColor;

		// The camera tagged MainCamera.
		public static Camera main
		{
			get
			{
				GameObject go = GameObject.FindWithTag("MainCamera");
				return go == null ? null : go.GetComponent<Camera>();
			}
		}
	}

	public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera }

	public class Canvas : Behaviour
	{
		public float scaleFactor = 1;
		public RenderMode renderMode;
		public Camera worldCamera;
		public float planeDistance;
	}

	public class Collider : Component
	{
		public bool enabled = true;
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		// The world box that holds the collider's box as turned, moved and scaled; false for a box of no size.
		internal bool WorldBox(out Vector3 min, out Vector3 max)
		{
			min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
			max = min * -1;
			Vector3 scaled = Vector3.Scale(size, transform.lossyScale);
			if (scaled.x == 0 || scaled.y == 0 || scaled.z == 0)
				return false;
			for (int i = 0; i < 8; i++)
			{
				Vector3 corner = center + Vector3.Scale(size * 0.5f, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1));
				Vector3 p = transform.TransformPoint(corner);
				min = new Vector3(Math.Min(min.x, p.x), Math.Min(min.y, p.y), Math.Min(min.z, p.z));
				max = new Vector3(Math.Max(max.x, p.x), Math.Max(max.y, p.y), Math.Max(max.z, p.z));
			}
			return true;
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material;
	}
	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { }

	public class MeshFilter : Component
	{
		private Mesh shared;
		public Mesh mesh { get { return shared ?? (shared = new Mesh { name = name }); } set { shared = value; } }
	}

	public class Mesh : Object
	{
		public Vector2[] uv;
		public void CombineMeshes(CombineInstance[] combine) { }
	}

	public struct CombineInstance
	{
		public Mesh mesh;
		public Matrix4x4 transform;
	}

	public class Material : Object
	{
		public Color color = Color.white;
	}

	public class Sprite : Object { }

	public class Animator : Behaviour
	{
		public float speed = 1;
	}

	public class AudioSource : Behaviour
	{
		public bool isPlaying { get; private set; }
		public void Play()
		{
			isPlaying = true;
			Console.WriteLine("audio: " + name + " plays");
		}
		public void Stop()
		{
			isPlaying = false;
			Console.WriteLine("audio: " + name + " stops");
		}
	}
}
