// Stand-in for the Unity UI system (UnityEngine.UI, UnityEngine.EventSystems, UnityEngine.Events): UI components holding their values. Not the real engine.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public class UnityEvent
	{
		readonly List<UnityAction> listeners = new List<UnityAction>();

		public void AddListener(UnityAction call) { listeners.Add(call); }

		public void Invoke()
		{
			foreach (UnityAction call in listeners.ToArray())
			{
				call();
			}
		}
	}
}

namespace UnityEngine.EventSystems
{
	public abstract class UIBehaviour : MonoBehaviour { }

	public interface IEventSystemHandler { }

	public interface ISubmitHandler : IEventSystemHandler
	{
		void OnSubmit(BaseEventData eventData);
	}

	public interface IMoveHandler : IEventSystemHandler
	{
		void OnMove(AxisEventData eventData);
	}

	public class BaseEventData
	{
	}

	public class AxisEventData : BaseEventData
	{
	}

	/// <summary>Keeps the selected UI object; the last enabled EventSystem is the current one.</summary>
	public class EventSystem : UIBehaviour
	{
		GameObject selected;

		public static EventSystem current { get; set; }
		public GameObject currentSelectedGameObject { get { return selected; } }

		public void SetSelectedGameObject(GameObject selected)
		{
			this.selected = selected;
		}

		protected virtual void OnEnable()
		{
			current = this;
		}

		protected virtual void OnDisable()
		{
			if (ReferenceEquals(current, this))
			{
				current = null;
			}
		}
	}
}

namespace UnityEngine.UI
{
	/// <summary>Base of the drawn UI elements: a colour on a RectTransform.</summary>
	[RequireComponent(typeof(RectTransform))]
	[RequireComponent(typeof(CanvasRenderer))]
	public abstract class Graphic : UIBehaviour
	{
		Color m_Color = Color.white;

		public virtual Color color { get { return m_Color; } set { m_Color = value; } }
	}

	public abstract class MaskableGraphic : Graphic { }

	/// <summary>A label; its preferred width is measured at 0.6 font sizes per character of the longest line.</summary>
	public class Text : MaskableGraphic
	{
		string m_Text = string.Empty;

		public virtual string text { get { return m_Text; } set { m_Text = value ?? string.Empty; } }
		public int fontSize { get; set; } = 14;

		public virtual float preferredWidth
		{
			get
			{
				int longest = 0;
				foreach (string line in m_Text.Split('\n'))
				{
					longest = Math.Max(longest, line.Length);
				}
				return 0.6f * fontSize * longest;
			}
		}
	}

	public class Image : MaskableGraphic
	{
		public Sprite sprite { get; set; }
	}

	public class RawImage : MaskableGraphic
	{
		public Texture texture { get; set; }
	}

	public class Selectable : UIBehaviour
	{
	}

	public class Button : Selectable
	{
		public class ButtonClickedEvent : Events.UnityEvent
		{
		}

		public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();
	}

	public class InputField : Selectable
	{
		string m_Text = string.Empty;

		public string text { get { return m_Text; } set { m_Text = value ?? string.Empty; } }
	}

	/// <summary>Sizes its RectTransform to the Text on the same object, once a frame in LateUpdate.</summary>
	[RequireComponent(typeof(RectTransform))]
	public class ContentSizeFitter : UIBehaviour
	{
		public enum FitMode { Unconstrained, MinSize, PreferredSize }

		public FitMode horizontalFit { get; set; }

		protected virtual void OnEnable() { SetLayout(); }
		protected virtual void LateUpdate() { SetLayout(); }

		void SetLayout()
		{
			RectTransform rt = GetComponent<RectTransform>();
			if (rt == null)
			{
				return;
			}
			Text label = GetComponent<Text>();
			Vector2 size = rt.sizeDelta;
			if (horizontalFit != FitMode.Unconstrained)
			{
				size.x = horizontalFit == FitMode.PreferredSize && label != null ? label.preferredWidth : 0f;
			}
			rt.sizeDelta = size;
		}
	}
}

namespace UnityEngine
{
	/// <summary>Fades and blocks a UI subtree; alpha is kept in 0..1.</summary>
	[RequireComponent(typeof(RectTransform))]
	public sealed class CanvasGroup : Behaviour
	{
		float m_Alpha = 1f;

		public float alpha { get { return m_Alpha; } set { m_Alpha = Mathf.Clamp01(value); } }
	}

	public sealed class CanvasRenderer : Component
	{
		float m_Alpha = 1f;

		public void SetAlpha(float alpha) { m_Alpha = alpha; }
		public float GetAlpha() { return m_Alpha; }
	}

	/// <summary>A root canvas covers the screen: its RectTransform is kept at the screen size.</summary>
	[RequireComponent(typeof(RectTransform))]
	public sealed class Canvas : Behaviour
	{
		void OnEnable() { DriveSize(); }
		void LateUpdate() { DriveSize(); }

		void DriveSize()
		{
			RectTransform rt = GetComponent<RectTransform>();
			if (rt != null && (transform.parent == null || transform.parent.GetComponentInParent<Canvas>() == null))
			{
				rt.sizeDelta = new Vector2(Screen.width, Screen.height);
			}
		}
	}
}
