// Stand-in for Unity's UI (UnityEngine.UI, UnityEngine.Events): text, image and button as plain holders,
// and the button's click event.
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public class UnityEvent
	{
		private readonly List<UnityAction> listeners = new List<UnityAction>();
		public void AddListener(UnityAction action) { listeners.Add(action); }
		public void RemoveAllListeners() { listeners.Clear(); }
		public void Invoke()
		{
			foreach (UnityAction action in listeners.ToArray())
				action();
		}
	}
}

namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour
	{
		public Color color = Color.white;
		public RectTransform rectTransform { get { return (RectTransform)transform; } }
	}

	public class Text : Graphic
	{
		public string text = "";
	}

	public class Image : Graphic
	{
		public Sprite sprite;
	}

	public class Button : MonoBehaviour
	{
		public bool interactable = true;
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
		/// <summary>
		/// Gives the first Image on the same object and can't be set; Unity's gives the button's
		/// target graphic as an Image and has a setter.
		/// </summary>
		public Image image { get { return GetComponent<Image>(); } }

		public class ButtonClickedEvent : Events.UnityEvent { }
	}
}
