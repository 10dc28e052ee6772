using UnityEngine;

/// <summary>
/// Holds the menu's shared parts and registers itself as BrGlobals.menu.
/// </summary>
public class Menu : MonoBehaviour
{
	public Keyboard keyboard;

	void Awake()
	{
		BrGlobals.menu = this;
	}
}
