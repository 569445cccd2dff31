// Stand-in for the Unity engine's value types and services: maths, time, screen, application, log,
// audio (silent), saved settings, resources, textures and web requests.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using StbImageSharp;
using StbImageWriteSharp;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;

		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}

		public static implicit operator Vector2(Vector3 v)
		{
			return new Vector2(v.x, v.y);
		}
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z = 0f)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
		public static Vector3 one { get { return new Vector3(1f, 1f, 1f); } }

		public static Vector3 operator *(Vector3 v, float f)
		{
			return new Vector3(v.x * f, v.y * f, v.z * f);
		}
	}

	public struct Rect
	{
		public float x, y, width, height;

		public Rect(float x, float y, float width, float height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}

		public Vector2 size { get { return new Vector2(width, height); } }
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color(float r, float g, float b, float a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static Color red { get { return new Color(1f, 0f, 0f, 1f); } }
		public static Color white { get { return new Color(1f, 1f, 1f, 1f); } }
		public static Color black { get { return new Color(0f, 0f, 0f, 1f); } }
	}

	public static class Mathf
	{
		public static float Abs(float f) { return Math.Abs(f); }
		public static int Abs(int i) { return Math.Abs(i); }
		public static float Min(float a, float b) { return Math.Min(a, b); }
		public static float Max(float a, float b) { return Math.Max(a, b); }
		public static int Min(params int[] values) { return values.Length == 0 ? 0 : System.Linq.Enumerable.Min(values); }
		public static int Max(params int[] values) { return values.Length == 0 ? 0 : System.Linq.Enumerable.Max(values); }

		public static float PingPong(float t, float length)
		{
			// For a negative t the remainder is negative and so is the result, unlike Unity, which
			// first wraps t into the range 0 to twice the length.
			float f = t % (2 * length);
			return f <= length ? f : 2 * length - f;
		}
	}

	public static class Random
	{
		private static System.Random random = new System.Random();

		public static void InitState(int seed)
		{
			random = new System.Random(seed);
		}

		// The maximum is exclusive.
		public static int Range(int min, int max)
		{
			return max <= min ? min : random.Next(min, max);
		}
	}

	public static class Time
	{
		public static float time, deltaTime, fixedDeltaTime = 0.02f;
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
	}

	// A phone held upright.
	public static class Screen
	{
		public static int width { get { return 640; } }
		public static int height { get { return 1136; } }
	}

	public enum RuntimePlatform { Android, IPhonePlayer }

	public enum SystemLanguage
	{
		Arabic, Chinese, English, French, German, Indonesian, Italian, Japanese, Korean, Portuguese, Russian,
		Spanish, Thai, Turkish, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
	}

	public static class Application
	{
		public static int targetFrameRate;
		/// <summary>
		/// Always Android in this stub, whatever the host runs on, unlike Unity, which reports the
		/// real platform.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

		// The first of the current culture and its parents that names a language, "Chinese (Traditional)" included.
		public static SystemLanguage systemLanguage
		{
			get
			{
				SystemLanguage language;
				for (CultureInfo culture = CultureInfo.CurrentCulture; culture.Name.Length > 0; culture = culture.Parent)
					if (Enum.TryParse(culture.EnglishName.Replace(" ", "").Replace("(", "").Replace(")", ""), out language)) return language;
				return SystemLanguage.Unknown;
			}
		}

		// The UNITY_PERSISTENT_DATA_PATH setting moves it, as the tests do.
		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
				if (string.IsNullOrEmpty(path)) path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "WildFruits");
				Directory.CreateDirectory(path);
				return path;
			}
		}

		public static string temporaryCachePath
		{
			get { return Directory.CreateDirectory(Path.Combine(persistentDataPath, "Cache")).FullName; }
		}

		public static void OpenURL(string url)
		{
			// Only logged in this stub; Unity opens the address.
			Debug.Log("OpenURL " + url);
		}
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
	}

	public class Camera : Behaviour
	{
		public float orthographicSize;

		public static Camera main
		{
			get
			{
				// The first active object holding a Camera is taken, unlike Unity, which looks for
				// the camera tagged MainCamera.
				foreach (GameObject each in Engine.objects)
					if (each.activeInHierarchy && each.GetComponent<Camera>() != null) return each.GetComponent<Camera>();
				return null;
			}
		}
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public bool playOnAwake = true, loop;
		public float volume = 1f;
		public AudioClip clip;

		public void Play() { }
		public void PlayDelayed(float delay) { }
		public void PlayOneShot(AudioClip clip, float volumeScale = 1f) { }
		public void Stop() { }
	}

	// Saved in one file under Application.persistentDataPath, written as each value is set.
	public static class PlayerPrefs
	{
		internal static Dictionary<string, string> values;

		private static string file { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

		private static Dictionary<string, string> saved
		{
			get
			{
				if (values == null)
					values = File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)) : new Dictionary<string, string>();
				return values;
			}
		}

		public static bool HasKey(string key) { return saved.ContainsKey(key); }

		public static string GetString(string key, string defaultValue = "")
		{
			string value;
			return saved.TryGetValue(key, out value) ? value : defaultValue;
		}

		public static void SetString(string key, string value)
		{
			saved[key] = value;
			File.WriteAllText(file, JsonSerializer.Serialize(saved));
		}
	}

	public class Font : Object { }

	public enum TextureFormat { ARGB32 }

	public class Texture2D : Object
	{
		private byte[] pixels;
		public int width { get; private set; }
		public int height { get; private set; }

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
			pixels = new byte[width * height * 4];
		}

		public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }

		// Takes the size and pixels of a PNG or JPG; false, and the texture as it was, for anything else.
		public bool LoadImage(byte[] data)
		{
			try
			{
				ImageResult image = ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
				width = image.Width;
				height = image.Height;
				pixels = image.Data;
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}

		public byte[] EncodeToPNG()
		{
			MemoryStream stream = new MemoryStream();
			new ImageWriter().WritePng(pixels, width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, stream);
			return stream.ToArray();
		}

		public byte[] EncodeToJPG()
		{
			MemoryStream stream = new MemoryStream();
			new ImageWriter().WriteJpg(pixels, width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, stream, 75);
			return stream.ToArray();
		}
	}

	public class Sprite : Object
	{
		public Rect rect { get; private set; }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			// The texture and pivot are dropped and only the rect is kept, unlike a Unity sprite,
			// which keeps both.
			return new Sprite { rect = rect };
		}
	}

	// Reads Assets/Resources/<path>.* beside the build, where the project copies them as Unity packs them.
	public static class Resources
	{
		public static T Load<T>(string path) where T : Object, new()
		{
			string folder = Path.Combine(AppContext.BaseDirectory, "Assets", "Resources", Path.GetDirectoryName(path));
			string[] files = Directory.Exists(folder) ? Directory.GetFiles(folder, Path.GetFileName(path) + ".*") : new string[0];
			if (files.Length == 0) return null;
			// Any asset but a sprite comes back as an empty object bearing only the file name,
			// unlike Unity, which loads its content.
			Object asset = new T();
			if (asset is Sprite)
			{
				Texture2D texture = new Texture2D(2, 2);
				texture.LoadImage(File.ReadAllBytes(files[0]));
				asset = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
			}
			asset.name = Path.GetFileNameWithoutExtension(files[0]);
			return (T)asset;
		}
	}

	// An HTTP GET in the background; HttpClient honours the standard http_proxy setting. A failed request
	// gives an empty text.
	public class WWW
	{
		private static readonly HttpClient client = new HttpClient();
		private readonly Task<byte[]> request;

		public WWW(string url)
		{
			request = client.GetByteArrayAsync(url);
		}

		public bool isDone { get { return request.IsCompleted; } }
		private byte[] bytes { get { return request.IsCompletedSuccessfully ? request.Result : new byte[0]; } }
		public string text { get { return Encoding.UTF8.GetString(bytes); } }

		public Texture2D texture
		{
			get
			{
				Texture2D texture = new Texture2D(2, 2);
				texture.LoadImage(bytes);
				return texture;
			}
		}
	}
}
