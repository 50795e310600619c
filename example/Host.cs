// Stands in for the Android app that hosts the Unity player: it builds the scene in code, as the
// editor's scene would hold it, and turns lines on standard input into the device's screen,
// tilts, touches and time, and into the app's UnitySendMessage.
using System;
using System.Globalization;
using System.Reflection;
using de.welvalia.smoothiesice.model;
using UnityEngine;
using UnityStandardAssets.Utility;
using Object = UnityEngine.Object;

public static class Host
{
	public static void Main()
	{
		BuildScene();
		for (string line; (line = Console.ReadLine()) != null;)
			Run(line);
	}

	/// <summary>Empties the scene and makes it afresh; the scripts start in the order their objects are made.</summary>
	public static void BuildScene()
	{
		PlayerLoop.Clear();
		Screen.width = 1080;
		Screen.height = 1920;
		Constants.statusBarHeight = 0;
		Input.acceleration = new Vector3(0, -1, 0);

		GameObject camera = Make("Main Camera", null, new Vector3(0, 0, -10));
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>().orthographicSize = 5;
		camera.AddComponent<DragIceCubes>();

		GameObject background = Make("Background", "background");
		background.AddComponent<BackgroundResizer>();

		GameObject pushButton = Make("PushButton", "push_button");
		PushButton press = pushButton.AddComponent<PushButton>();
		ColliderOfSpriteSize(pushButton);
		pushButton.AddComponent<AudioSource>();
		GameObject glow = Make("Glow", "push_button_glow", default, pushButton.transform);

		GameObject drinkButton = Make("DrinkButton", "Buttons/drinkbutton_en");
		DrinkButton drink = drinkButton.AddComponent<DrinkButton>();
		ColliderOfSpriteSize(drinkButton);

		// A new big cube overlaps Top, then falls clear of it; Top is not over the point half a
		// unit below the spawn point, where the dispenser looks for a cube.
		GameObject spawnPoint = Make("SpawnPoint", null, new Vector3(0, 3.5f, 0));
		Make("Top", null, new Vector3(0, 4, 0)).AddComponent<BoxCollider2D>().size = new Vector2(3, 0.5f);
		Make("Ground", null, new Vector3(0, -5, 0)).AddComponent<BoxCollider2D>().size = new Vector2(20, 0.5f);

		GameObject manager = Make("GameManager");
		GameManager game = manager.AddComponent<GameManager>();
		manager.AddComponent<AudioSource>();

		// Under an inactive holder, so that the prefabs never run themselves.
		GameObject prefabs = Make("Prefabs");
		prefabs.SetActive(false);
		Sprite[] bigIceCubes = Resources.LoadAll<Sprite>("IceCubes/Big");
		GameObject iceCube = Make("IceCube", "IceCubes/Big/" + bigIceCubes[0].name, default, prefabs.transform);
		iceCube.AddComponent<Rigidbody2D>();
		iceCube.AddComponent<IceCube>();
		// One collider for each big sprite, which SetColliderForIndex enables.
		foreach (Sprite sprite in bigIceCubes)
			iceCube.AddComponent<PolygonCollider2D>().enabled = false;
		GameObject smoothie = Make("Smoothie", "Glasses/glas_0", default, prefabs.transform);

		Set(press, ("pressClip", Clip("press")), ("releaseClip", Clip("release")), ("gameManager", game), ("glowBackground", glow));
		Set(drink, ("gameManager", game));
		Set(game, ("blinkSounds", Clips("blink")), ("shakeSoundsBig", Clips("shakeBig")), ("shakeSoundsSmall", Clips("shakeSmall")),
			("leaveSounds", Clips("leave")), ("IceCubePrefab", iceCube), ("spawnPoint", spawnPoint.transform), ("smoothiePrefab", smoothie),
			("drinkButton", drinkButton), ("background", background), ("pushButton", pushButton));
	}

	static GameObject Make(string name, string sprite = null, Vector3 position = default, Transform parent = null)
	{
		var gameObject = new GameObject(name);
		gameObject.transform.parent = parent;
		gameObject.transform.position = position;
		if (sprite != null)
			gameObject.AddComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>(sprite);
		return gameObject;
	}

	static void ColliderOfSpriteSize(GameObject gameObject) =>
		gameObject.AddComponent<BoxCollider2D>().size = gameObject.GetComponent<SpriteRenderer>().sprite.bounds.size;

	static AudioClip Clip(string name) => AudioClip.Create(name, 22050, 1, 44100, false);

	static AudioClip[] Clips(string name) => new[] { Clip(name + 0), Clip(name + 1) };

	/// <summary>Sets serialized fields, private ones too, as Unity's scene loader does.</summary>
	static void Set(Component component, params (string field, object value)[] fields)
	{
		foreach ((string field, object value) in fields)
			component.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(component, value);
	}

	/// <summary>Carries out one line of the device's input; see the README's table.</summary>
	public static void Run(string line)
	{
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		float Number(int i) => float.Parse(words[i], CultureInfo.InvariantCulture);
		switch (words.Length > 0 ? words[0] : "")
		{
			case "screen":
				Screen.width = (int) Number(1);
				Screen.height = (int) Number(2);
				Constants.statusBarHeight = Number(3);
				break;
			case "send":
				GameObject target = GameObject.Find(words[1]);
				if (target)
					target.SendMessage(words[2], string.Join(' ', words[3..]));
				else
					Console.WriteLine("SendMessage: object " + words[1] + " not found");
				break;
			case "tilt":
				Input.acceleration = new Vector3(Number(1), Number(2), Number(3));
				break;
			case "touch":
				Input.mousePosition = new Vector3(Number(1), Number(2), 0);
				Input.touching = true;
				break;
			case "release":
				Input.touching = false;
				break;
			case "wait":
				for (int frames = (int) Math.Round(Number(1) * 60); frames > 0; frames--)
					PlayerLoop.Frame();
				break;
			case "show":
				Show();
				break;
			default:
				Console.WriteLine("unknown command: " + line);
				break;
		}
	}

	static void Show()
	{
		Console.WriteLine($"gravity {Text(Physics2D.gravity.x)} {Text(Physics2D.gravity.y)}");
		foreach (SpriteRenderer renderer in Object.FindObjectsOfType<SpriteRenderer>())
		{
			if (renderer.sprite == null)
				continue;
			Vector3 position = renderer.transform.position, scale = renderer.transform.localScale;
			Console.WriteLine($"{renderer.gameObject.name} {renderer.sprite.name} pos {Text(position.x)} {Text(position.y)} scale {Text(scale.x)} {Text(scale.y)} alpha {Text(renderer.color.a)}");
		}
	}

	static string Text(float number) => number.ToString("F2", CultureInfo.InvariantCulture);
}
