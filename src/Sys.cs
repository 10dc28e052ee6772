using UnityEngine;

public static class Sys
{
	/// <summary>
	/// Stores a preference; type 0 stores an int, any other type a string.
	/// </summary>
	public static void SetPrefKeyValue(string key, string value, int type)
	{
		if (type == 0)
			PlayerPrefs.SetInt(key, int.Parse(value));
		else
			PlayerPrefs.SetString(key, value);
	}

	/// <summary>
	/// Label text for a shown value; the text is handed back as it is.
	/// </summary>
	public static string LabelText(string text)
	{
		return text;
	}
}
