/*
 * Base class for a menu screen that opens or closes by playing every cached GUIItem in or out and
 * waiting on a shared counter. Open and Close set the counter and the completion callback, then
 * start each item with ItemTransitionComplete or ItemHidComplete as its callback. When the counter
 * runs out, those handlers fire the subclass hooks, update focus and run the caller's callback.
 * CacheUIItems must run first, since both methods read the item array.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using VelnoLia.SimpleTween;

namespace VelnoLia.TunnelRush {
	public class GUIScreen : MonoBehaviour {

		[Tooltip("this item (if not null) will be set as the focused ui item when this menu screen opens")]
		public GameObject defaultUIItem;

		public GUIScreen screenChrome;

	 	private GUIItem[] aniItems;

		private int pendingTransitions;

		private SimpleTween.Callback onCompleted;

		private GameObject storedFocusItem;

		protected bool IsTransitioning;

		public void CacheUIItems ()
		{
			// Passing true includes inactive children, so items that are hidden at cache time
			// still animate.
			aniItems = GetComponentsInChildren<GUIItem> (true);
		}

		public virtual void OnBeforeOpen ()
		{
			return;
		}

		protected virtual void OnOpenStarted (TransitionDirection direction)
		{
			return;
		}

		protected virtual void OnOpened ()
		{
			return;
		}

		protected virtual void OnCloseStarted (TransitionDirection direction)
		{
			return;
		}

		protected virtual void OnClosed ()
		{
			return;
		}

		public virtual void Open (TransitionDirection direction, SimpleTween.Callback complete = null)
		{
			IsTransitioning = true;

			OnOpenStarted (direction);

			gameObject.SetActive (true);
			// Counts down as items report back, and items flagged dontWaitForItem are subtracted
			// at once. With three items and one flagged, the first two callbacks to arrive finish
			// the open.
			pendingTransitions = aniItems.Length;
			// Only one callback is held, so a later Open or Close replaces one still pending.
			onCompleted = complete;

			// A backward open keeps whatever selection the forward Close saved, so focus returns
			// where the user left it.
			if (direction == TransitionDirection.Forward)
				storedFocusItem = defaultUIItem;

			// With no items the handler is called directly; the counter drops from 0 to -1, so
			// focus, OnOpened and the callback still happen.
			if (aniItems.Length > 0) {
				for (int i = 0; i < aniItems.Length; i++) {
					if (direction == TransitionDirection.Forward)
						aniItems[i].PlayIn (ItemTransitionComplete, direction);
					else
						aniItems[i].PlayOut (ItemTransitionComplete, direction);

					if (aniItems[i].dontWaitForItem)
						pendingTransitions--;
				}
			}
			else
				ItemTransitionComplete ();
		}

		public virtual void Close (TransitionDirection direction, SimpleTween.Callback complete = null)
		{
			IsTransitioning = false;

			OnCloseStarted (direction);

			if (EventSystem.current != null) {
				if (direction == TransitionDirection.Forward)
					storedFocusItem = EventSystem.current.currentSelectedGameObject;

				EventSystem.current.SetSelectedGameObject (null);
			}

			pendingTransitions = aniItems.Length;
			onCompleted = complete;

			if (aniItems.Length > 0) {
				for (int i = 0; i < aniItems.Length; i++) {
					if (direction == TransitionDirection.Forward)
						aniItems[i].PlayOut (ItemHidComplete, direction);
					else
						aniItems[i].PlayIn (ItemHidComplete, direction);

					if (aniItems[i].dontWaitForItem)
						pendingTransitions--;
				}
			}
			else
				ItemHidComplete ();
		}

		void ItemTransitionComplete ()
		{
			pendingTransitions--;

			if (pendingTransitions <= 0) {
				if (EventSystem.current != null) {
					EventSystem.current.SetSelectedGameObject (storedFocusItem);
				}
				
				OnOpened ();

				if (onCompleted != null)
					onCompleted ();
			}
		}

		void ItemHidComplete ()
		{
			pendingTransitions--;

			if (pendingTransitions <= 0) {
				OnClosed ();

				if (onCompleted != null)
					onCompleted ();

				// The object is deactivated only after OnClosed and the callback have run.
				gameObject.SetActive (false);
			}
		}
	}
}
