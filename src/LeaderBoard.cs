/*
 * Holds the leaderboard rows, each exposing name and score Text fields.
 */
using UnityEngine.UI;

public class LeaderBoard : UnityEngine.MonoBehaviour {
	public LeaderBoardItem[] items;
}

public class LeaderBoardItem : UnityEngine.MonoBehaviour {
	public Text Name;
	public Text Score;
}
