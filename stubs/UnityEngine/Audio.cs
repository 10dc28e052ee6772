// Stand-in for the Unity engine's audio mixer, analytics and scene management (UnityEngine.Audio, UnityEngine.Analytics, UnityEngine.SceneManagement). Not the real engine.
using System.Collections.Generic;

namespace UnityEngine.Audio
{
	/// <summary>Keeps the exposed parameter values that scripts set.</summary>
	public class AudioMixer : Object
	{
		readonly Dictionary<string, float> parameters = new Dictionary<string, float>();

		public bool SetFloat(string name, float value)
		{
			parameters[name] = value;
			return true;
		}

		public bool GetFloat(string name, out float value)
		{
			return parameters.TryGetValue(name, out value);
		}
	}
}

namespace UnityEngine.Analytics
{
	public enum AnalyticsResult
	{
		Ok
	}

	/// <summary>Takes the custom events and sends them nowhere.</summary>
	public static class Analytics
	{
		public static AnalyticsResult CustomEvent(string customEventName)
		{
			return AnalyticsResult.Ok;
		}
	}
}

namespace UnityEngine.SceneManagement
{
	/// <summary>Empty: the game's scripts import this namespace but call nothing in it.</summary>
	public static class SceneManager
	{
	}
}
