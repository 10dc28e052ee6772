// Stand-in for the Unity engine (UnityEngine): textures, sprites, text assets, Resources, WWW, meshes, materials, shader globals, render settings, audio and text components. Not the real engine.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public abstract class Texture : Object
	{
		public abstract int width { get; }
		public abstract int height { get; }
	}

	/// <summary>A texture with real pixels (row by row from the bottom left), readable unless made otherwise.</summary>
	public class Texture2D : Texture
	{
		Color[] pixels;
		int w, h;

		public Texture2D(int width, int height)
		{
			isReadable = true;
			Resize(width, height);
		}

		public override int width { get { return w; } }
		public override int height { get { return h; } }
		public bool isReadable { get; internal set; }

		void Resize(int width, int height)
		{
			w = Math.Max(width, 0);
			h = Math.Max(height, 0);
			pixels = new Color[w * h];
		}

		void CheckReadable()
		{
			if (!isReadable)
			{
				throw new UnityException("Texture '" + name + "' is not readable, the texture memory can not be accessed from scripts. "
					+ "You can make the texture readable in the Texture Import Settings.");
			}
		}

		public Color[] GetPixels()
		{
			CheckReadable();
			return (Color[])pixels.Clone();
		}

		public void SetPixels(Color[] colors)
		{
			CheckReadable();
			if (colors == null || colors.Length < pixels.Length)
			{
				throw new UnityException("SetPixels: size of data to be filled was larger than the size of data to be filled");
			}
			Array.Copy(colors, pixels, pixels.Length);
		}

		public Color GetPixel(int x, int y)
		{
			CheckReadable();
			if (w == 0 || h == 0)
			{
				return Color.clear;
			}
			// Out-of-range coordinates always wrap around here. Unity repeats them only when the
			// texture's wrap mode is Repeat and clamps them to the edge when it is Clamp.
			return pixels[Repeat(x, w) + Repeat(y, h) * w];
		}

		static int Repeat(int v, int n) { return ((v % n) + n) % n; }

		public void Apply(bool updateMipmaps = true, bool makeNoLongerReadable = false)
		{
			if (makeNoLongerReadable)
			{
				isReadable = false;
			}
		}

		/// <summary>Takes the size from the PNG header; the pixels are left blank.</summary>
		public bool LoadImage(byte[] data, bool markNonReadable = false)
		{
			int width, height;
			if (!ReadImageSize(data, out width, out height))
			{
				return false;
			}
			Resize(width, height);
			isReadable = !markNonReadable;
			return true;
		}

		static bool ReadImageSize(byte[] d, out int width, out int height)
		{
			width = height = 0;
			// Only PNG data passes this check. JPEG bytes make LoadImage return false and leave
			// the texture's old size, whereas Unity's LoadImage decodes JPG as well as PNG.
			if (d == null || d.Length < 24 || d[0] != 0x89 || d[1] != 'P' || d[2] != 'N' || d[3] != 'G'
				|| Encoding.ASCII.GetString(d, 12, 4) != "IHDR")
			{
				return false;
			}
			width = (d[16] << 24) | (d[17] << 16) | (d[18] << 8) | d[19];
			height = (d[20] << 24) | (d[21] << 16) | (d[22] << 8) | d[23];
			return width > 0 && height > 0;
		}
	}

	public sealed class Sprite : Object
	{
		Sprite() { }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			// The texture, rect and pivot are ignored, so the sprite carries none of them. Unity's
			// Sprite.Create keeps all three.
			return new Sprite();
		}
	}

	public class TextAsset : Object
	{
		readonly byte[] data;

		internal TextAsset(byte[] bytes) { data = bytes; }

		public byte[] bytes { get { return (byte[])data.Clone(); } }
	}

	/// <summary>Loads from the Resources folder beside the program (files copied to the build output).</summary>
	public static class Resources
	{
		public static T Load<T>(string path) where T : Object
		{
			return Load(path, typeof(T)) as T;
		}

		public static Object Load(string path, Type systemTypeInstance)
		{
			string full = Path.Combine(AppContext.BaseDirectory, "Resources", path.Replace('\\', '/'));
			string dir = Path.GetDirectoryName(full);
			if (!Directory.Exists(dir))
			{
				return null;
			}
			string file = Directory.GetFiles(dir, Path.GetFileName(full) + ".*").OrderBy(f => f, StringComparer.Ordinal)
				.FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == Path.GetFileName(full));
			if (file == null)
			{
				return null;
			}
			byte[] data = File.ReadAllBytes(file);
			string ext = Path.GetExtension(file).ToLowerInvariant();
			Object asset;
			if ((ext == ".png" || ext == ".jpg" || ext == ".jpeg") && !systemTypeInstance.IsAssignableFrom(typeof(TextAsset)))
			{
				Texture2D tex = new Texture2D(2, 2);
				tex.LoadImage(data);
				asset = tex;
			}
			else
			{
				asset = new TextAsset(data);
			}
			asset.name = Path.GetFileNameWithoutExtension(file);
			return systemTypeInstance.IsInstanceOfType(asset) ? asset : null;
		}

		/// <summary>
		/// Does nothing here, while Unity frees the asset's memory.
		/// </summary>
		public static void UnloadAsset(Object assetToUnload) { }
	}

	/// <summary>
	/// Fetches a URL: http and https through HttpClient, file:// from disk. The fetch ends before the constructor
	/// returns, so it takes no simulated time and a run does not depend on the wall clock.
	/// Coroutines that yield it resume on the next frame.
	/// </summary>
	public class WWW : IDisposable
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

		byte[] data = new byte[0];
		string errorText;

		public WWW(string url)
		{
			if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
			{
				string path = "/" + url.Substring(7).TrimStart('/');
				try
				{
					data = File.ReadAllBytes(path);
				}
				catch (Exception e)
				{
					errorText = "Couldn't open file " + path + ": " + e.Message;
				}
			}
			else if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
			{
				Fetch(url).Wait();
			}
			else
			{
				errorText = "<url> malformed";
			}
		}

		async Task Fetch(string address)
		{
			try
			{
				using (HttpResponseMessage response = await client.GetAsync(address))
				{
					byte[] body = await response.Content.ReadAsByteArrayAsync();
					if ((int)response.StatusCode >= 400)
					{
						errorText = (int)response.StatusCode + " " + response.ReasonPhrase;
					}
					data = body;
				}
			}
			catch (Exception e)
			{
				errorText = e.Message;
			}
		}

		public string error { get { return errorText; } }
		public byte[] bytes { get { return data; } }
		public string text { get { return Encoding.UTF8.GetString(data).TrimStart('\uFEFF'); } }

		public Texture2D texture
		{
			get
			{
				Texture2D tex = new Texture2D(2, 2);
				tex.LoadImage(bytes);
				return tex;
			}
		}

		public void Dispose() { }
	}

	/// <summary>A mesh here carries only its bounds.</summary>
	public sealed class Mesh : Object
	{
		internal MeshFilter owner;
		public Bounds bounds { get; set; }
	}

	public sealed class MeshFilter : Component
	{
		Mesh shared;

		public Mesh sharedMesh { get { return shared; } set { shared = value; } }

		/// <summary>The first read gives this filter its own copy of the shared mesh, as Unity does.</summary>
		public Mesh mesh
		{
			get
			{
				if (shared == null || !ReferenceEquals(shared.owner, this))
				{
					Mesh copy = new Mesh { owner = this };
					if (shared != null)
					{
						copy.bounds = shared.bounds;
						copy.name = shared.name + " Instance";
					}
					shared = copy;
				}
				return shared;
			}
		}
	}

	public class Shader : Object
	{
		static readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		static readonly Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();

		public static void SetGlobalFloat(string name, float value) { floats[name] = value; }
		public static float GetGlobalFloat(string name) { float v; return floats.TryGetValue(name, out v) ? v : 0f; }
		public static void SetGlobalVector(string name, Vector4 value) { vectors[name] = value; }
		public static Vector4 GetGlobalVector(string name) { Vector4 v; return vectors.TryGetValue(name, out v) ? v : new Vector4(0f, 0f, 0f, 0f); }

		/// <summary>Host.Reset: forgets the shader globals and puts the render settings back to their defaults.</summary>
		internal static void ClearGlobals()
		{
			floats.Clear();
			vectors.Clear();
			RenderSettings.fog = false;
			RenderSettings.fogStartDistance = 0f;
			RenderSettings.fogEndDistance = 300f;
		}
	}

	public class Material : Object
	{
	}

	public static class RenderSettings
	{
		public static bool fog { get; set; }
		public static float fogStartDistance { get; set; }
		public static float fogEndDistance { get; set; } = 300f;
	}

	public sealed class AudioClip : Object
	{
		public int samples { get; private set; }
		public int frequency { get; private set; }
		public float length { get { return frequency > 0 ? (float)samples / frequency : 0f; } }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			// The channels and stream arguments are dropped, so the clip has no channel count.
			// Unity's clip keeps both.
			return new AudioClip { name = name, samples = lengthSamples, frequency = frequency };
		}
	}

	/// <summary>Keeps what would be played; a clip that does not loop stops playing once its length has passed.</summary>
	public sealed class AudioSource : Behaviour
	{
		internal readonly List<AudioClip> playedOneShots = new List<AudioClip>();
		bool playing;
		float startTime;

		public AudioClip clip { get; set; }
		public bool loop { get; set; }

		public bool isPlaying
		{
			get
			{
				if (playing && !loop && (clip == null || Time.realtimeSinceStartup - startTime >= clip.length))
				{
					playing = false;
				}
				return playing;
			}
		}

		public void Play()
		{
			playing = clip != null;
			startTime = Time.realtimeSinceStartup;
		}

		public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }

		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			if (clip == null)
			{
				Debug.LogWarning("PlayOneShot was called with a null AudioClip.");
				return;
			}
			playedOneShots.Add(clip);
		}
	}

	public sealed class AudioLowPassFilter : Behaviour
	{
		public float cutoffFrequency { get; set; } = 5000f;
	}

	public sealed class GUIText : Behaviour
	{
		public string text { get; set; }
	}

	public sealed class TextMesh : Component
	{
		public string text { get; set; }
	}
}
