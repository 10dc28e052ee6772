/*
 * Slides a UI element between its starting anchored position and a point 200 units away along the
 * direction of vector, and offers coroutines that fade a CanvasGroup or deactivate the object
 * after a real-time delay. Show and Hide set the start and end positions and a start time, and
 * Update then interpolates each frame until a quarter second has passed. EnsureInitialized records
 * the start position only once, so it holds the resting position before any offset is applied.
 */
using UnityEngine;
using System.Collections;
using System;
using UnityEngine.UI;



[Serializable]
public class UiElement: MonoBehaviour
{
    public Image uiImage;
    public Text uiText;
    public RectTransform vector; // Direction for show and hide movement
	private bool action;
	private Vector3 currentPos;
	private bool init;
	private RectTransform selfTransform;
	private Vector3 startPosition;
	private float startTimeHide;
	private Vector3 targetPos;
	
	// Fade the CanvasGroup in or out over the given delay
	public IEnumerator FadeCoroutine (float alpha, float delay)
	{
		var canvasGroup = gameObject.GetComponent<CanvasGroup> ();
		var startAlpha = 0f;
		var endAlpha = 1f;
		// An alpha below 0.5 fades from 1 to 0, and any other value fades from 0 to 1; at the end
		// the requested value itself is set.
		if (alpha < 0.5f) {
			startAlpha = 1f;
			endAlpha = 0f;
		}
		var finished = false;
		var startTime = Time.realtimeSinceStartup;
		// Without a CanvasGroup the loop is skipped and the coroutine ends at once.
		if (canvasGroup == null) {
			finished = true;
		}
		while (!finished) {
			// Progress is elapsed real time over delay, e.g. 0.3 s into a 0.6 s fade gives 0.5;
			// real time keeps the fade running when timeScale is zero.
			var progress = (Time.realtimeSinceStartup - startTime) * (1f / delay);
			canvasGroup.alpha = Mathf.Lerp (startAlpha, endAlpha, progress);
			if (progress >= 1f) {
				finished = true;
				canvasGroup.alpha = alpha;
			}
			yield return null;
		}
		yield break;
	}

	public IEnumerator HideAfterDelayRoutine (float delay)
	{
		var done = false;
		var endTime = Time.realtimeSinceStartup + delay;
		while (!done) {
			// The check runs before each yield, so the object deactivates on the frame after
			// endTime passes.
			if (Time.realtimeSinceStartup > endTime) {
				done = true;
			}
			yield return null;
		}
		gameObject.SetActive (false);
		yield break;
	}
	
	public void StartHideAfterDelay (float delay)
	{
		StartCoroutine (HideAfterDelayRoutine (delay));
	}

	public IEnumerator ActivateForDelayRoutine (float delay)
	{
		gameObject.SetActive (true);
		var done = false;
		var endTime = Time.realtimeSinceStartup + delay;
		while (!done) {
			if (Time.realtimeSinceStartup > endTime) {
				done = true;
			}
			yield return null;
		}
		gameObject.SetActive (false);
		yield break;
	}
	
	public void Hide ()
	{
		EnsureInitialized ();
		action = true;
		startTimeHide = Time.realtimeSinceStartup;
		currentPos = GetComponent<RectTransform> ().anchoredPosition;
		if (vector != null) {
			// Hide starts from the current position and moves toward startPosition plus 200 units
			// along vector's direction; with no vector it returns to startPosition.
			targetPos = startPosition + (Vector3)(vector.anchoredPosition.normalized * 200f);
		} else {
			targetPos = startPosition;
		}
	}
	
	public void EnsureInitialized ()
	{
		if (!init) {
			init = true;
			selfTransform = GetComponent<RectTransform> ();
			startPosition = GetComponent<RectTransform> ().anchoredPosition;
			targetPos = startPosition;
		}
	}	
	
	public void Main ()
	{
	}	

	public void Show ()
	{
		EnsureInitialized ();
		action = true;
		startTimeHide = Time.realtimeSinceStartup;
		if (vector != null) {
			currentPos = startPosition + (Vector3)(vector.anchoredPosition.normalized * 200f);
			targetPos = startPosition;
		} else {
			currentPos = startPosition;
			targetPos = startPosition;
		}

		if (uiImage != null) {
		}
	}

	public void Start ()
	{
		EnsureInitialized ();
	}
	
	public void Update ()
	{
		if (action) {
			// The factor reaches 1 after 0.25 s, and Lerp clamps beyond that; action clears on the
			// first frame past 1.
			var a = (Time.realtimeSinceStartup - startTimeHide) * 4f;
			GetComponent<RectTransform> ().anchoredPosition = Vector2.Lerp (currentPos, targetPos, a);
			if (a > 1f) {
				action = false;
			}
		}
	}
}
