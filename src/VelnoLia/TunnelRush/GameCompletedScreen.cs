/*
 * Screen that, as it starts opening, shows only the panel text matching the stored difficulty: 0,
 * 1 or 2.
 */
using UnityEngine;

namespace VelnoLia.TunnelRush {
	public class GameCompletedScreen : GUIScreen {

		protected override void OnOpenStarted(TransitionDirection direction)
		{
			int diff = GameManager.Difficulty;

			GameObject	easyText = transform.Find("Panel/TextGentle").gameObject,
						normText = transform.Find("Panel/TextNormal").gameObject,
						hardText = transform.Find("Panel/TextHard").gameObject;

			easyText.SetActive(diff == 0);
			normText.SetActive(diff == 1);
			hardText.SetActive(diff == 2);

			base.OnOpenStarted(direction);
		}

	}
}
