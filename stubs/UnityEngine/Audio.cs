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
		Ok, NotInitialized, AnalyticsDisabled, TooManyItems, SizeLimitReached, TooManyRequests, InvalidData, UnsupportedPlatform
	}

	/// <summary>Records the custom events sent, in order, instead of sending them.</summary>
	public static class Analytics
	{
		internal static readonly List<string> sentEvents = new List<string>();

		public static AnalyticsResult CustomEvent(string customEventName)
		{
			return CustomEvent(customEventName, null);
		}

		public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
		{
			if (string.IsNullOrEmpty(customEventName))
			{
				return AnalyticsResult.InvalidData;
			}
			sentEvents.Add(customEventName);
			return AnalyticsResult.Ok;
		}
	}
}

namespace UnityEngine.SceneManagement
{
	/// <summary>The stand-in has one scene, built in code.</summary>
	public struct Scene
	{
		public string name { get { return "Main"; } }
	}

	public static class SceneManager
	{
		public static Scene GetActiveScene() { return new Scene(); }
	}
}
