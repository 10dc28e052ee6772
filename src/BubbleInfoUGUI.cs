using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Short-lived message bubbles on the UI.
/// </summary>
public static class BubbleInfoUGUI
{
	/// <summary>
	/// Shows the message as a Text under the canvas and removes it after two seconds.
	/// </summary>
	public static void CreateCustomBubble(string message)
	{
		GameObject bubble = new GameObject("Bubble", typeof(RectTransform));
		Canvas canvas = Object.FindObjectOfType<Canvas>();
		if (canvas != null)
			bubble.transform.SetParent(canvas.transform, false);

		bubble.AddComponent<Text>().text = message;
		Object.Destroy(bubble, 2f);
	}
}
