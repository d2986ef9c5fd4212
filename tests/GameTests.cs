/*
 * Drives the example host command by command, as typed input would, and checks the game through
 * the scene, the text of Host.Show, the captured console output and the saved preferences file.
 * The constructor runs before every test and reloads the menu scene, because PlayerPrefs.Load
 * clears the scene and its coroutines. Time.time, Input, Application.quit and the cached
 * preferences dictionary are static, so they carry over from test to test; tests that read a high
 * score set it first, and the exit test resets quit by hand.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The tests share the engine's one static scene.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test plays the scenes as the example builds them, from the menu on.
public class GameTests
{
	private readonly StringWriter output = new StringWriter();

	static GameTests()
	{
		// Set before anything reads the preferences; GetTempFileName creates an empty file, so the
		// first read gives an empty dictionary.
		PlayerPrefs.file = Path.GetTempFileName();
	}

	public GameTests()
	{
		// Every Debug.Log line lands in this test's writer, which Said reads.
		Console.SetOut(output);
		Host.Begin();
	}

	private static void Run(params string[] lines)
	{
		foreach (string line in lines)
		{
			Host.Run(line);
		}
	}

	// Picks the difficulty in the menu and waits until the board is full and the buttons take taps.
	private static void Play(int difficulty) => Run("tap 0 " + (2 - difficulty), "wait 2.1");

	private static GameObject[] Balls() => PlayerLoop.scene.Where(o => o.activeSelf && o.GetComponent(typeof(BallScript))).ToArray();

	/// <summary>
	/// On the spawn grid, neighbours in a row or column are 1 apart and diagonal ones about 1.41,
	/// so the 1.1 limit counts only neighbours in a row or column.
	/// </summary>
	private static bool Near(GameObject a, GameObject b) => a != b && a.tag == b.tag && Vector3.Distance(a.transform.position, b.transform.position) < 1.1f;

	/// <summary>
	/// Deterministic: the same first ball is picked again while the board is unchanged, so a second
	/// call taps the group that the first call marked; it throws if no group is left.
	/// </summary>
	private static GameObject Grouped() => Balls().First(a => Balls().Any(b => Near(a, b)));

	/// <summary>
	/// A ball with no Select child gives null through ?., and comparing with true turns that into
	/// false.
	/// </summary>
	private static GameObject[] Marked() => Balls().Where(b => b.transform.Find("Select(Clone)")?.gameObject.activeSelf == true).ToArray();

	private static void Tap(GameObject o) => Run($"tap {o.transform.position.x} {o.transform.position.y}");

	/// <summary>
	/// Show ends its lines with Environment.NewLine, so Trim drops a carriage return left by
	/// splitting on '\n'.
	/// </summary>
	private static string Line(string name) => Host.Show().Split('\n').First(l => l.StartsWith(name + " ")).Trim();

	/// <summary>
	/// Clears the buffer, so the next call sees only what was printed after this one.
	/// </summary>
	private string Said()
	{
		string said = output.ToString();
		output.GetStringBuilder().Clear();
		return said;
	}

	[Fact]
	public void DifficultyButtonSavesItAndLoadsABoardOfThatManyColours()
	{
		Play(1);
		Assert.Equal(1, PlayerPrefs.GetInt("Difficulty"));
		Assert.Contains("load level 2", Said());
		Assert.Equal(4, Balls().Select(b => b.tag).Distinct().Count());
	}

	[Fact]
	public void ExitOrBackInTheMenuQuitsAndBackInTheGameKeepsTheHighScoreAndReturnsToTheMenu()
	{
		// Resets the cached value, so the new score counts as higher whatever an earlier test
		// left.
		PlayerPrefs.SetInt("hiScore3", 0);
		Run("tap 0 -1");
		Assert.True(Application.quit);
		Application.quit = false;
		Run("back");
		Assert.True(Application.quit);
		Application.quit = false;
		Play(0);
		Tap(Grouped());
		int score = Marked().Length * Marked().Length;
		Tap(Grouped());
		// Back held for several frames acts once.
		Input.key = KeyCode.Escape;
		// Five frames at 0.02 with Escape held; GetKeyDown is true only on the first, because
		// lastKey holds Escape from then on.
		Run("wait 0.1");
		Input.key = KeyCode.None;
		Assert.False(Application.quit);
		Assert.Null(GameObject.Find("GameScript"));
		Assert.NotNull(GameObject.Find("Exit"));
		// Read from the file, which proves the high score was written to disk, not only to the
		// cached dictionary.
		Assert.Contains("hiScore3=" + score, File.ReadAllLines(PlayerPrefs.file));
	}

	[Fact]
	public void NewBoardSpawnsSixtyBallsOneAFrameInSixColumns()
	{
		PlayerPrefs.SetInt("hiScore3", 77);
		// After 0.1 the board is still filling, so five more frames add exactly five balls.
		Run("tap 0 2", "wait 0.1");
		int early = Balls().Length;
		for (int i = 0; i < 5; i++)
		{
			PlayerLoop.Frame();
		}
		Assert.Equal(early + 5, Balls().Length);
		Run("wait 1.2");
		// Ball i sits in column i % 6 and row i / 6; for example i = 7 gives (-1.5, 2); both lists
		// are sorted, so the order in which the balls spawned does not matter.
		var places = Enumerable.Range(0, 60).Select(i => (-2.5f + i % 6, 1f + i / 6)).OrderBy(p => p);
		Assert.Equal(places, Balls().Select(b => (b.transform.position.x, b.transform.position.y)).OrderBy(p => p));
		// The best score is padded to four digits: 77 shows as 0077.
		Assert.Equal("Display1 0077", Line("Display1"));
		Assert.Equal("Display2 0000", Line("Display2"));
	}

	[Fact]
	public void TappingABallMarksItsGroupAndShowsItsValueButALoneBallMarksNothing()
	{
		Play(0);
		Tap(Grouped());
		int n = Marked().Length;
		Assert.True(n > 1);
		// The group's value is not padded: a group of 3 shows as Display3 9.
		Assert.Equal("Display3 " + n * n, Line("Display3"));
		Assert.DoesNotContain("Displayx2", Host.Show());
		Tap(Balls().First(a => !Balls().Any(b => Near(a, b))));
		Assert.Empty(Marked());
		Assert.DoesNotContain("Display3", Host.Show());
	}

	[Fact]
	public void TappingAMarkedBallScoresTheGroupAndItsBallsLeavePlay()
	{
		Play(0);
		Tap(Grouped());
		GameObject[] group = Marked();
		Tap(group[0]);
		Assert.Equal($"Display2 {group.Length * group.Length:D4}", Line("Display2"));
		Run("wait 1");
		Assert.All(group, b => Assert.False(b.activeSelf));
		Assert.Equal(60 - group.Length, Balls().Length);
	}

	[Fact]
	public void ClearingTheWholeBoardDoublesTheLastGroupOfAColourAndAddsTheBonus()
	{
		Play(0);
		foreach (GameObject ball in Balls())
		{
			ball.tag = "Red";
		}
		Tap(Balls()[0]);
		Assert.Contains("Displayx2", Host.Show());
		Assert.Equal("Display3 3600", Line("Display3"));
		Tap(Balls()[0]);
		// 3600 doubled is 7200, so the other 200 is the bonus for clearing the board.
		Assert.Equal("Display2 7400", Line("Display2"));
		Assert.Contains("DisplayBonus", Host.Show());
		Assert.Contains("play ClearedSound", Said());
	}

	[Fact]
	public void UndoRestoresTheScoreAndTheBallsOfTheLastRemoval()
	{
		Play(0);
		GameObject[] balls = Balls();
		Tap(Grouped());
		GameObject[] first = Marked();
		Vector3[] places = balls.Except(first).Select(b => b.transform.position).ToArray();
		Tap(Grouped());
		Run("wait 1");
		string score = Line("Display2");
		Tap(Grouped());
		Tap(Grouped());
		// Undo at (1, -1) reverts only the second removal: the score and the live balls are again
		// those from after the first.
		Run("wait 1", "tap 1 -1", "wait 1");
		Assert.Equal(score, Line("Display2"));
		Assert.Equal(balls.Except(first), Balls());
		Assert.Equal(places, Balls().Select(b => b.transform.position));
	}

	[Fact]
	public void RestartSavesAHigherScoreForItsColourCountAndDealsANewBoard()
	{
		PlayerPrefs.SetInt("hiScore3", 0);
		Play(0);
		Tap(Grouped());
		int score = Marked().Length * Marked().Length;
		Tap(Grouped());
		Run("tap -2.5 -1", "wait 1.5");
		Assert.Equal(60, Balls().Length);
		Assert.Equal($"Display1 {score:D4}", Line("Display1"));
		Assert.Equal("Display2 0000", Line("Display2"));
		Assert.Contains("hiScore3=" + score, File.ReadAllText(PlayerPrefs.file));
		// A restart with a score of 0 leaves the saved best unchanged.
		Run("wait 1", "tap -2.5 -1", "wait 1.5");
		Assert.Equal($"Display1 {score:D4}", Line("Display1"));
	}

	[Fact]
	public void SoundButtonSilencesTheEffectsAndTurnsThemBackOn()
	{
		Play(0);
		// SoundOn and SoundOff sit at the same point; Tap hits only the active one, and the two
		// swap as the sound is switched.
		Run("tap -1 -1");
		Assert.Contains("SoundOn -1 -1", Host.Show());
		Said();
		Tap(Grouped());
		Assert.DoesNotContain("play", Said());
		Run("wait 2", "tap -1 -1");
		Assert.Contains("SoundOff -1 -1", Host.Show());
		Tap(Grouped());
		Assert.Contains("play RemoveSound", Said());
	}

	[Fact]
	public void TiltPushesEveryBallTowardTheCentreAndUpAtMostOnceInTwoSeconds()
	{
		Play(0);
		Said();
		Run("tap 2.5 -1");
		string said = Said();
		// One force for each of the 60 balls.
		Assert.Equal(60, said.Split('\n').Count(l => l.StartsWith("force ")));
		Assert.Matches(@"force \w+\(Clone\) 62\.5 315\n", said);
		Assert.Matches(@"force \w+\(Clone\) -62\.5 450\n", said);
		Assert.Contains("play TiltSound", said);
		// Within two seconds of the first tilt, neither the button nor a direct call to Tilt
		// pushes anything.
		Run("wait 1", "tap 2.5 -1");
		((GameScript)GameObject.Find("GameScript").GetComponent(typeof(GameScript))).Tilt();
		Assert.DoesNotContain("force", Said());
	}

	[Fact]
	public void DeviceTiltLeansGravityWhenItMovesByMoreThanATenth()
	{
		Play(0);
		Run("tilt 0.5");
		// 6.94² + 6.94² ≈ 96.3 ≈ 9.81², so gravity keeps its length and only leans.
		Assert.Contains("gravity 6.94 -6.94", Host.Show());
		Run("tilt 0.55");
		// 0.55 is only 0.05 away from 0.5, under the tenth, so gravity stays as it was.
		Assert.Contains("gravity 6.94 -6.94", Host.Show());
		Run("tilt 0");
		Assert.Contains("gravity 0 -9.81", Host.Show());
	}

	[Fact]
	public void GameIsOverWhenNoTwoLiveBallsShareAColourAndBallsThenIgnoreTaps()
	{
		Play(0);
		Run("wait 4");
		GameObject[] balls = Balls();
		foreach (GameObject ball in balls.Skip(1))
		{
			// One live ball left means no two live balls share a colour.
			ball.SetActive(false);
		}
		Run("wait 1.1");
		Assert.Contains("GameOver", Host.Show());
		foreach (GameObject ball in balls)
		{
			ball.SetActive(true);
		}
		Tap(Grouped());
		Assert.Empty(Marked());
	}

	[Fact]
	public void ContactPlaysTheCollisionSoundBySpeedButNotWhenSlowOrJustPlayed()
	{
		Play(0);
		CollisionSoundScript ball = (CollisionSoundScript)Balls()[0].GetComponent(typeof(CollisionSoundScript));
		Said();
		ball.OnCollisionEnter2D(new Collision2D { relativeVelocity = new Vector2(0, 0.1f) });
		Assert.Equal("", Said());
		// At 1.2 the sound plays with volume 0.1 and pitch 1.4; the second contact right after it
		// stays silent.
		ball.OnCollisionEnter2D(new Collision2D { relativeVelocity = new Vector2(0, 1.2f) });
		ball.OnCollisionEnter2D(new Collision2D { relativeVelocity = new Vector2(0, 1.2f) });
		Assert.Equal("play CollisionSound volume 0.1 pitch 1.4\n", Said());
	}

	[Fact]
	public void LinkButtonOpensItsAddress()
	{
		// Taps the Link at (0, -2) in the menu built by the constructor.
		Run("tap 0 -2");
		Assert.Contains("open https://example.com/", Said());
	}
}
