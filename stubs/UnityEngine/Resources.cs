// Stand-in for Unity's Resources (UnityEngine): a prefab is read from Resources/<path>.json beside the program and
// built into the scene by Instantiate; sprites, materials and other art are blank placeholders named by the path.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using UnityEngine.UI;

namespace UnityEngine
{
	/// <summary>
	/// Load hands back this bare holder for a prefab rather than a GameObject, so its components
	/// can't be read before Instantiate, as they can in Unity.
	/// </summary>
	internal sealed class Prefab : Object
	{
		internal JsonElement json;
	}

	public static class Resources
	{
		static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
		static Dictionary<string, Type> types;

		public static Object Load(string path)
		{
			if (!loaded.TryGetValue(path, out Object prefab))
			{
				string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
				prefab = File.Exists(file) ? new Prefab { name = path, json = JsonDocument.Parse(File.ReadAllText(file)).RootElement } : null;
				loaded[path] = prefab;
			}
			return prefab;
		}

		/// <summary>
		/// Any path gives a blank asset of the type, created on first use and reused after, never
		/// null; Unity's Load gives null when no such asset exists in a Resources folder.
		/// </summary>
		public static T Load<T>(string path) where T : Object, new()
		{
			string key = typeof(T).Name + ":" + path;
			if (!loaded.TryGetValue(key, out Object asset))
				loaded[key] = asset = new T { name = path };
			return (T)asset;
		}

		internal static GameObject Build(Prefab prefab, (Vector3, Quaternion)? place)
		{
			if (prefab == null)
				throw new ArgumentException("The Object you want to instantiate is null.");
			var fields = new List<(Component, JsonElement)>();
			Engine.building++;
			GameObject root;
			try
			{
				root = Make(prefab.json, null, fields);
				root.name += "(Clone)";
				foreach (var (component, json) in fields)
					foreach (JsonProperty p in json.EnumerateObject())
						if (p.Name != "type")
							SetMember(component, p, root);
			}
			finally
			{
				Engine.building--;
			}
			if (place.HasValue)
			{
				root.transform.position = place.Value.Item1;
				root.transform.rotation = place.Value.Item2;
			}
			Engine.AwakeTree(root);
			return root;
		}

		static GameObject Make(JsonElement json, Transform parent, List<(Component, JsonElement)> fields)
		{
			GameObject go = new GameObject(json.GetProperty("name").GetString());
			go.transform.Attach(parent);
			if (json.TryGetProperty("tag", out JsonElement tag))
				go.tag = tag.GetString();
			if (json.TryGetProperty("active", out JsonElement active))
				go.SetActive(active.GetBoolean());
			if (json.TryGetProperty("components", out JsonElement components))
				foreach (JsonElement c in components.EnumerateArray())
					fields.Add((go.AddComponent(TypeNamed(c.GetProperty("type").GetString())), c));
			Transform t = go.transform;
			if (json.TryGetProperty("position", out JsonElement pos))
				t.localPosition = (Vector3)Convert(pos, typeof(Vector3), null);
			if (json.TryGetProperty("rotation", out JsonElement rot))
				t.localRotation = Quaternion.Euler((Vector3)Convert(rot, typeof(Vector3), null));
			if (json.TryGetProperty("scale", out JsonElement scale))
				t.localScale = (Vector3)Convert(scale, typeof(Vector3), null);
			if (json.TryGetProperty("children", out JsonElement children))
				foreach (JsonElement child in children.EnumerateArray())
					Make(child, t, fields);
			return go;
		}

		static Type TypeNamed(string name)
		{
			if (types == null)
			{
				types = new Dictionary<string, Type>();
				foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
					if (a.GetName().Name == "Stubs" || a.GetName().Name == "Assembly-CSharp")
						foreach (Type t in a.GetTypes())
							if (typeof(Component).IsAssignableFrom(t))
								types[t.Name] = t;
			}
			return types[name];
		}

		static GameObject Find(GameObject root, string path)
		{
			Transform t = root.transform;
			foreach (string part in path.Split('/', StringSplitOptions.RemoveEmptyEntries))
				t = t.children.First(c => c.name == part);
			return t.gameObject;
		}

		static void SetMember(Component target, JsonProperty p, GameObject root)
		{
			if (p.Name == "onClick")
			{
				foreach (JsonElement listener in p.Value.EnumerateArray())
				{
					// "Path:Component.Method"
					string[] parts = listener.GetString().Split(':', '.');
					Component receiver = Find(root, parts[0]).GetComponent(TypeNamed(parts[1]));
					MethodInfo method = receiver.GetType().GetMethod(parts[2], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
					((Button)target).onClick.AddListener(() => method.Invoke(receiver, null));
				}
				return;
			}
			FieldInfo field = target.GetType().GetField(p.Name);
			if (field != null)
				field.SetValue(target, Convert(p.Value, field.FieldType, root));
			else
			{
				PropertyInfo prop = target.GetType().GetProperty(p.Name);
				prop.SetValue(target, Convert(p.Value, prop.PropertyType, root));
			}
		}

		static object Convert(JsonElement v, Type type, GameObject root)
		{
			if (type == typeof(string))
				return v.GetString();
			if (type == typeof(bool))
				return v.GetBoolean();
			if (type == typeof(int))
				return v.GetInt32();
			if (type == typeof(float))
				return v.GetSingle();
			if (type.IsEnum)
				return Enum.Parse(type, v.GetString());
			if (type == typeof(GameObject))
				return Find(root, v.GetString());
			if (typeof(Component).IsAssignableFrom(type))
				return Find(root, v.GetString()).GetComponent(type);
			if (type.IsArray)
			{
				Array array = Array.CreateInstance(type.GetElementType(), v.GetArrayLength());
				int i = 0;
				foreach (JsonElement e in v.EnumerateArray())
					array.SetValue(Convert(e, type.GetElementType(), root), i++);
				return array;
			}
			float[] f = v.EnumerateArray().Select(e => e.GetSingle()).ToArray();
			if (type == typeof(Vector2))
				return new Vector2(f[0], f[1]);
			if (type == typeof(Vector3))
				return new Vector3(f[0], f[1], f[2]);
			if (type == typeof(Color))
				return new Color(f[0], f[1], f[2], f[3]);
			throw new NotSupportedException("A prefab can't set a " + type.Name);
		}
	}
}
