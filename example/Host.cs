// The start: does the engine's part for the game's scripts. It builds the scenes in code, with the
// names and inspector values the scripts look up (the art is left blank), runs the stand-in's player
// loop and passes typed input in, one command a line: tap X Y, wait SECONDS, back, tilt X, show.
using System;
using System.Linq;
using System.Text;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Host
{
	public static void Main()
	{
		Begin();
		string line;
		while (!Application.quit && (line = Console.ReadLine()) != null)
		{
			Run(line);
		}
	}

	public static void Begin()
	{
		Resources.assets["Select"] = new Object[] { Prefab("Select") };
		Resources.assets["font"] = Enumerable.Range(0, 10).Select(i => new Sprite { name = "" + i }).ToArray<Object>();
		PlayerLoop.build = Build;
		PlayerLoop.Load(0);
	}

	public static void Run(string line)
	{
		string[] word = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		switch (word.FirstOrDefault())
		{
		case "tap":
			PlayerLoop.Tap(float.Parse(word[1]), float.Parse(word[2]));
			PlayerLoop.Frame();
			break;
		case "wait":
			for (float end = Time.time + float.Parse(word[1]); Time.time < end;)
			{
				PlayerLoop.Frame();
			}
			break;
		case "back":
			Input.key = KeyCode.Escape;
			PlayerLoop.Frame();
			// The release takes a frame too, so that the next back is a new press.
			Input.key = KeyCode.None;
			PlayerLoop.Frame();
			break;
		case "tilt":
			Input.acceleration = new Vector3(float.Parse(word[1]), 0, 0);
			PlayerLoop.Frame();
			break;
		case "show":
			Console.Write(Show());
			break;
		default:
			Console.WriteLine("commands: tap X Y, wait SECONDS, back, tilt X, show");
			break;
		}
	}

	// What the screen shows: displays, signs, the balls as colour letters and what a tap can reach.
	public static string Show()
	{
		StringBuilder text = new StringBuilder();
		GameObject[] live = PlayerLoop.scene.Where(o => o.activeSelf).ToArray();
		char[][] grid = Enumerable.Range(0, 10).Select(_ => "......".ToCharArray()).ToArray();
		foreach (GameObject o in live)
		{
			Vector3 p = o.transform.position;
			DisplayScript display = (DisplayScript)o.GetComponent(typeof(DisplayScript));
			if (display)
			{
				text.AppendLine(o.name + " " + string.Concat(Enumerable.Range(0, display.digits).Reverse().Select(i => o.transform.Find("" + i))
					.Where(t => t.gameObject.activeSelf).Select(t => ((SpriteRenderer)t.GetComponent(typeof(SpriteRenderer))).sprite.name)));
			}
			else if (o.GetComponent(typeof(BallScript)))
			{
				int column = (int)MathF.Round(p.x + 2.5f), row = 10 - (int)MathF.Round(p.y);
				if (column >= 0 && column < 6 && row >= 0 && row < 10)
				{
					grid[row][column] = o.tag[0];
				}
			}
			else if (o.name == "GameOver" || PlayerLoop.Has(o, "OnMouseDown"))
			{
				text.AppendLine(o.name + " " + p.x + " " + p.y);
			}
		}
		if (PlayerLoop.scene.Any(o => o.GetComponent(typeof(GameScript))))
		{
			text.AppendLine(string.Join(Environment.NewLine, grid.Select(r => new string(r))));
		}
		return text.AppendLine($"gravity {Physics2D.gravity.x:0.##} {Physics2D.gravity.y:0.##}").ToString();
	}

	private static GameObject Make(string name, float x, float y)
	{
		GameObject o = new GameObject(name);
		o.transform.position = new Vector3(x, y, 0);
		return o;
	}

	// Prefabs stay out of the scene until they are instantiated.
	private static GameObject Prefab(string name)
	{
		GameObject o = new GameObject(name);
		PlayerLoop.scene.Remove(o);
		return o;
	}

	private static void Build(int level)
	{
		if (level != 2)
		{
			foreach ((string name, int difficulty) in new[] { ("Easy", 0), ("Normal", 1), ("Hard", 2) })
			{
				Make(name, 0, 2 - difficulty).AddComponent<Start>().difficulty = difficulty;
			}
			Start exit = Make("Exit", 0, -1).AddComponent<Start>();
			exit.exitGame = exit.activateOnBack = true;
			Make("Link", 0, -2).AddComponent<OpenURL>().url = "https://example.com/";
			return;
		}
		// SFX first, so that its Start has run when the game's Start plays the restart sound.
		Make("SFX", 0, 0).AddComponent<SFXScript>().sound = new[] { "TiltSound", "RemoveSound", "SelectSound", "ClearedSound", "CollisionSound", "RestartSound" }
			.Select(name => Make(name, 0, 0).AddComponent<AudioSource>().gameObject).ToArray();
		foreach ((string name, int digits) in new[] { ("Display1", 4), ("Display2", 4), ("Display3", 4), ("Displayx2", 0), ("DisplayBonus", 0) })
		{
			DisplayScript display = Make(name, 0, 11).AddComponent<DisplayScript>();
			display.digits = digits;
			for (int i = 0; i < digits; i++)
			{
				Make("" + i, 0, 11).AddComponent<SpriteRenderer>().transform.parent = display.transform;
			}
		}
		foreach ((string name, int type, float x) in new[] { ("Restart", 0, -2.5f), ("SoundOn", 1, -1f), ("SoundOff", 1, -1f), ("Undo", 2, 1f), ("Tilt", 3, 2.5f) })
		{
			Make(name, x, -1).AddComponent<ButtonScript>().type = type;
		}
		GameScript game = Make("GameScript", 0, 0).AddComponent<GameScript>();
		game.pSOn = GameObject.Find("SoundOn");
		game.pSOff = GameObject.Find("SoundOff");
		game.gameOver = Make("GameOver", 0, 5);
		game.prefab = new[] { "Red", "Green", "Blue", "Yellow", "Purple" }.Select(colour =>
		{
			GameObject ball = Prefab(colour);
			ball.tag = colour;
			ball.AddComponent<BallScript>();
			ball.AddComponent<CollisionSoundScript>();
			ball.AddComponent<Rigidbody2D>();
			return ball;
		}).ToArray();
	}
}
