// Stand-in for Unity's UI (UnityEngine.UI) and its event system (UnityEngine.EventSystems):
// the components' state, and the click that the host delivers. Nothing is drawn.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public class UnityEvent
	{
		private readonly List<UnityAction> listeners = new List<UnityAction>();

		public void AddListener(UnityAction call)
		{
			listeners.Add(call);
		}

		public void Invoke()
		{
			foreach (UnityAction call in listeners.ToArray()) call();
		}
	}
}

namespace UnityEngine.EventSystems
{
	public class PointerEventData { }

	public interface IPointerDownHandler
	{
		void OnPointerDown(PointerEventData eventData);
	}

	public interface IPointerUpHandler
	{
		void OnPointerUp(PointerEventData eventData);
	}
}

namespace UnityEngine.UI
{
	public enum TextAnchor { MiddleLeft, MiddleCenter, MiddleRight }

	public class CanvasRenderer
	{
		public Color color = Color.white;

		public void SetColor(Color color)
		{
			this.color = color;
		}
	}

	public class Graphic : MonoBehaviour
	{
		public Color color = Color.white;
		/// <summary>
		/// A plain object held by the graphic here, unlike Unity, where CanvasRenderer is a
		/// component on the game object that GetComponent finds.
		/// </summary>
		public readonly CanvasRenderer canvasRenderer = new CanvasRenderer();
	}

	public class Image : Graphic
	{
		public enum Type { Simple, Sliced }

		public Sprite sprite;
		public Type type;

		// The sprite's own size.
		public void SetNativeSize()
		{
			if (sprite == null) return;
			RectTransform rectTransform = GetComponent<RectTransform>();
			rectTransform.offsetMin = new Vector2(-sprite.rect.width / 2, -sprite.rect.height / 2);
			rectTransform.offsetMax = new Vector2(sprite.rect.width / 2, sprite.rect.height / 2);
		}
	}

	public class Text : Graphic
	{
		public string text = string.Empty;
		public Font font;
		public TextAnchor alignment;
		public int fontSize = 14;
	}

	public class Outline : MonoBehaviour
	{
		public Color effectColor;
	}

	public class RectMask2D : MonoBehaviour { }

	public struct SpriteState
	{
		public Sprite pressedSprite;
	}

	public class Selectable : MonoBehaviour
	{
		public enum Transition { None, ColorTint, SpriteSwap }

		public bool interactable = true;
		public Image image;
		public Transition transition = Transition.ColorTint;
		public SpriteState spriteState;
	}

	public class Button : Selectable
	{
		public readonly UnityEvent onClick = new UnityEvent();
	}
}
