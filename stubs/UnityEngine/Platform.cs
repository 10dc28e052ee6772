// Stand-in for the Unity engine (UnityEngine): player prefs, application and device info, input, screen, the Android Java bridge and script attributes. Not the real engine.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Tests")]

namespace UnityEngine
{
	public class UnityException : Exception
	{
		public UnityException(string message) : base(message) { }
	}

	/// <summary>In-memory preferences; a key holds one value of one type, and reading it as another type gives the default.</summary>
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, object> values = new Dictionary<string, object>();

		public static void SetInt(string key, int value) { values[key] = value; }
		public static void SetFloat(string key, float value) { values[key] = value; }
		public static void SetString(string key, string value) { values[key] = value; }
		public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
		public static float GetFloat(string key, float defaultValue = 0f) { return Get(key, defaultValue); }
		public static bool HasKey(string key) { return values.ContainsKey(key); }
		public static void DeleteAll() { values.Clear(); }

		static T Get<T>(string key, T defaultValue)
		{
			object v;
			return values.TryGetValue(key, out v) && v is T ? (T)v : defaultValue;
		}
	}

	public enum RuntimePlatform
	{
		IPhonePlayer = 8, Android = 11, LinuxPlayer = 13
	}

	public enum SystemLanguage
	{
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
		Faroese, Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean,
		Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian,
		Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown,
		Hungarian = Hugarian
	}

	public static class Application
	{
		internal static string lastOpenedURL;

		public static RuntimePlatform platform { get { return Host.Platform; } }
		public static SystemLanguage systemLanguage { get { return Host.Language; } }
		public static bool isMobilePlatform
		{
			get { return platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer; }
		}
		/// <summary>
		/// A fixed package name, whereas Unity reads the application identifier from the player
		/// settings.
		/// </summary>
		public static string identifier { get { return "com.velnolia.tunnelrush"; } }

		public static string persistentDataPath
		{
			get
			{
				string path = Host.PersistentDataPath;
				if (!string.IsNullOrEmpty(path))
				{
					Directory.CreateDirectory(path);
				}
				return path;
			}
		}

		/// <summary>
		/// Only records the URL and writes it to the console; Unity hands it to the platform to
		/// open.
		/// </summary>
		public static void OpenURL(string url)
		{
			lastOpenedURL = url;
			Console.WriteLine("Application.OpenURL: " + url);
		}
	}

	public static class SystemInfo
	{
		static string deviceId;

		/// <summary>A stable id for this machine: the SHA-1 of /etc/machine-id, or of the machine name.</summary>
		public static string deviceUniqueIdentifier
		{
			get
			{
				if (deviceId == null)
				{
					string source = null;
					try
					{
						if (File.Exists("/etc/machine-id"))
						{
							source = File.ReadAllText("/etc/machine-id").Trim();
						}
					}
					catch (IOException) { }
					catch (UnauthorizedAccessException) { }
					if (string.IsNullOrEmpty(source))
					{
						source = Environment.MachineName;
					}
					deviceId = Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(source))).ToLowerInvariant();
				}
				return deviceId;
			}
		}
	}

	public struct Touch
	{
		public Vector2 position { get; set; }
	}

	/// <summary>Input as the host delivers it: axes, tilt and touches are set through Host.</summary>
	public static class Input
	{
		internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		internal static readonly List<Touch> touches = new List<Touch>();
		internal static Vector3 accelerationValue;

		public static float GetAxis(string axisName)
		{
			float v;
			// An axis that was never set gives 0 here, whereas Unity throws an ArgumentException
			// for an axis missing from its input settings.
			return axes.TryGetValue(axisName, out v) ? v : 0f;
		}

		public static Vector3 acceleration { get { return accelerationValue; } }
		public static int touchCount { get { return touches.Count; } }

		public static Touch GetTouch(int index)
		{
			if (index < 0 || index >= touches.Count)
			{
				throw new ArgumentException("Index out of bounds.");
			}
			return touches[index];
		}

		internal static void ResetState()
		{
			axes.Clear();
			touches.Clear();
			accelerationValue = Vector3.zero;
		}
	}

	public static class Screen
	{
		/// <summary>
		/// A fixed 1080×1920 portrait screen; Unity reports the real window or display size.
		/// </summary>
		public static int width { get { return 1080; } }
		public static int height { get { return 1920; } }
	}

	/// <summary>
	/// The Java side of the game's Android plugins, answered in process. Only usable when the platform is Android;
	/// the plugins call back the way UnitySendMessage does: by object name and method, on a later frame.
	/// </summary>
	public class AndroidJavaClass : IDisposable
	{
		const string ToolClass = "com.selrora.common.Tool";
		const string AmazonClass = "com.selrora.AmazonTool";
		static readonly string[] languageCodes = ("af ar eu be bg ca zh cs da nl en et fo fi fr de el iw hu is in it ja ko "
			+ "lv lt no pl pt ro ru sr sk sl es sv th tr uk vi zh zh").Split(' ');

		readonly string className;
		bool adLoaded;

		public AndroidJavaClass(string className)
		{
			if (Application.platform != RuntimePlatform.Android)
			{
				throw new UnityException("AndroidJavaClass is only supported on Android.");
			}
			if (className != ToolClass && className != AmazonClass)
			{
				throw new UnityException("java.lang.ClassNotFoundException: " + className);
			}
			this.className = className;
		}

		public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
		{
			return (ReturnType)Call(methodName, args);
		}

		public void CallStatic(string methodName, params object[] args)
		{
			Call(methodName, args);
		}

		public void Dispose() { }

		object Call(string methodName, object[] args)
		{
			if (className == ToolClass)
			{
				switch (methodName)
				{
					case "GetPackageName":
						return Application.identifier;
					case "GetLanguage":
						int lang = (int)Application.systemLanguage;
						return lang < languageCodes.Length ? languageCodes[lang] : "en";
					case "GetAndroidId":
						byte[] hash = SHA256.HashData(Encoding.UTF8.GetBytes(SystemInfo.deviceUniqueIdentifier));
						return Convert.ToHexString(hash, 0, 8).ToLowerInvariant();
				}
			}
			else
			{
				switch (methodName)
				{
					case "init":
						LoadAd();
						return true;
					case "loadAd":
						LoadAd();
						return null;
					case "showAd":
						if (adLoaded)
						{
							adLoaded = false;
							SendToUnity("Amazon", "OnAdClosed", "");
						}
						else
						{
							Debug.Log("AmazonTool: no ad loaded to show");
						}
						return null;
				}
			}
			throw new UnityException("java.lang.NoSuchMethodError: no static method '" + methodName + "' in " + className);
		}

		void LoadAd()
		{
			adLoaded = !Host.AdsFail;
			if (adLoaded)
			{
				SendToUnity("Amazon", "OnAdShown", "");
			}
			else
			{
				SendToUnity("Amazon", "OnAdLoadFailed", "No fill");
			}
		}

		/// <summary>Delivers a message to the named object on the next frame, as UnitySendMessage does.</summary>
		static void SendToUnity(string objectName, string method, string message)
		{
			GameObject target = GameObject.Find(objectName);
			MonoBehaviour runner = target != null ? target.GetComponent<MonoBehaviour>() : null;
			if (runner == null)
			{
				Debug.Log("UnitySendMessage: object " + objectName + " not found");
				return;
			}
			runner.StartCoroutine(Deliver(target, method, message));
		}

		static System.Collections.IEnumerator Deliver(GameObject target, string method, string message)
		{
			yield return null;
			if (target != null)
			{
				target.SendMessage(method, message, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	[AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
	public abstract class PropertyAttribute : Attribute { }

	/// <summary>
	/// Tooltip, Header and Range drop their arguments here; Unity keeps them in the public fields
	/// tooltip, header, min and max.
	/// </summary>
	public class TooltipAttribute : PropertyAttribute
	{
		public TooltipAttribute(string tooltip) { }
	}

	public class HeaderAttribute : PropertyAttribute
	{
		public HeaderAttribute(string header) { }
	}

	public sealed class RangeAttribute : PropertyAttribute
	{
		public RangeAttribute(float min, float max) { }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class HideInInspector : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName) { }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute { }

	/// <summary>GameObject.AddComponent adds these types first when they are missing.</summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;
		public Type m_Type1;
		public Type m_Type2;
		/// <summary>
		/// Only the one-type constructor exists, so m_Type1 and m_Type2 stay null; Unity also has
		/// constructors taking two or three types.
		/// </summary>
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}
}
