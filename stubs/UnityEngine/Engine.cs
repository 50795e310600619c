// Stands in for the Unity engine, which these machines lack: the device (screen, input, time,
// speaker), the assets in Resources and drawing, with only the members that src/ and the example call.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	[System.AttributeUsage(System.AttributeTargets.Field)]
	public sealed class SerializeField : System.Attribute
	{
	}

	public static class Debug
	{
		public static void Log(object message) => System.Console.WriteLine(message);
	}

	/// <summary>Set by the host.</summary>
	public static class Screen
	{
		public static int width { get; set; }
		public static int height { get; set; }
		public static bool fullScreen { get; set; }
	}

	public static class Application
	{
		public static int targetFrameRate { get; set; }
	}

	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
	}

	/// <summary>Set by the host; the pointer is in pixels, origin at the bottom left.</summary>
	public static class Input
	{
		public static Vector3 acceleration { get; set; }
		public static Vector3 mousePosition { get; set; }
		/// <summary>Whether the finger is on the screen.</summary>
		public static bool touching { get; set; }
		internal static bool wentDown, wentUp, wasTouching;

		public static bool GetMouseButtonDown(int button) => wentDown;
		public static bool GetMouseButton(int button) => touching;
	}

	public sealed class Sprite : Object
	{
		internal Vector2 pixelSize;

		/// <summary>Centred, 100 pixels to a unit.</summary>
		public Bounds bounds => new Bounds(Vector3.zero, pixelSize / 100);
	}

	/// <summary>Reads the PNG files of the Resources folder beside the running program.</summary>
	public static class Resources
	{
		static readonly Dictionary<string, Sprite> loaded = new Dictionary<string, Sprite>();
		static string folder => Path.Combine(System.AppContext.BaseDirectory, "Resources");

		public static T Load<T>(string path) where T : Object => (T) Load(path, typeof(T));

		public static Object Load(string path, System.Type systemTypeInstance)
		{
			string file = Path.Combine(folder, path + ".png");
			if (!File.Exists(file))
				return null;
			if (!loaded.TryGetValue(file, out Sprite sprite))
			{
				byte[] header = new byte[24];
				using (FileStream stream = File.OpenRead(file))
					stream.ReadExactly(header);
				sprite = new Sprite
				{
					name = Path.GetFileNameWithoutExtension(file),
					pixelSize = new Vector2(BinaryPrimitives.ReadInt32BigEndian(header.AsSpan(16)), BinaryPrimitives.ReadInt32BigEndian(header.AsSpan(20)))
				};
				loaded[file] = sprite;
			}
			return sprite;
		}

		/// <summary>The folder's sprites in name order.</summary>
		public static T[] LoadAll<T>(string path) where T : Object =>
			Directory.GetFiles(Path.Combine(folder, path), "*.png").Order(System.StringComparer.Ordinal)
				.Select(file => Load<T>(Path.Combine(path, Path.GetFileNameWithoutExtension(file)))).ToArray();
	}

	public class Renderer : Behaviour
	{
		public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);

		/// <summary>Drawn with some size inside the main camera's view.</summary>
		public bool isVisible => enabled && gameObject.activeInHierarchy && bounds is Bounds drawn && drawn.size.x * drawn.size.y != 0
			&& Camera.main is Camera camera && camera.view.Intersects(drawn);
	}

	public sealed class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = new Color(1, 1, 1, 1);

		/// <summary>The sprite's size times the scales of the object and its parents, at its world position.</summary>
		public override Bounds bounds => new Bounds(transform.position, sprite == null ? Vector3.zero : Vector3.Scale(sprite.bounds.size, transform.lossyScale));
	}

	/// <summary>Orthographic, looking along +z.</summary>
	public sealed class Camera : Behaviour
	{
		public float orthographicSize = 5;

		public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.tag == "MainCamera");

		internal Bounds view => new Bounds(transform.position, new Vector3(2 * orthographicSize * Screen.width / Screen.height, 2 * orthographicSize, 0));

		public Ray ScreenPointToRay(Vector3 pixel)
		{
			Bounds v = view;
			var origin = new Vector3(v.min.x + pixel.x / Screen.width * v.size.x, v.min.y + pixel.y / Screen.height * v.size.y, transform.position.z);
			return new Ray(origin, new Vector3(0, 0, 1));
		}
	}

	public sealed class AudioClip : Object
	{
		/// <summary>In seconds.</summary>
		public float length;

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
			new AudioClip { name = name, length = (float) lengthSamples / frequency };
	}

	/// <summary>The device's speaker: a sound is a line "sound NAME" on standard output.</summary>
	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip;
		float playingUntil;

		public bool isPlaying => Time.time < playingUntil;

		public void PlayOneShot(AudioClip clip, float volumeScale) => System.Console.WriteLine("sound " + clip.name);

		public void Play()
		{
			System.Console.WriteLine("sound " + clip.name);
			playingUntil = Time.time + clip.length;
		}
	}
}
