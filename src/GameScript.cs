/*
 * Runs the ball-clearing game. It spawns a grid of coloured balls and selects the same-tag group
 * around a clicked ball. A second click removes that group for a squared score. It also keeps undo
 * snapshots, high scores per colour count and the game-over test. bReady blocks clicks, undo and
 * tilt while the restart coroutine is still spawning balls, and selected with sNum holds the group
 * shared by the select, delete and deselect methods.
 */
using Boo.Lang;
using Boo.Lang.Runtime;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class GameScript : MonoBehaviour
{
	public GameObject pSOn;

	public GameObject pSOff;

	public GameObject[] prefab;

	private SFXScript SFX;

	private DisplayScript Display1;

	private DisplayScript Display2;

	private DisplayScript Display3;

	private DisplayScript Displayx2;

	private DisplayScript DisplayBonus;

	public GameObject gameOver;

	/// <summary>
	/// Only the first sNum entries hold the current group.
	/// </summary>
	private GameObject[] selected;

	private GameObject[] arrBall;

	/// <summary>
	/// Balls nearer than this are neighbours: on the starting grid spacing of 1, side and vertical
	/// neighbours count but diagonals at about 1.41 do not.
	/// </summary>
	private float ballDistance;

	private int sNum;

	private int colorNum;

	private int ballNum;

	private int ballAlive;

	private int score;

	private int hiScore;

	private bool bAllColor;

	/// <summary>
	/// Undo stack holding ballNum entries per snapshot, where z is 1 for an active ball and 0
	/// otherwise; arrUndoScore holds one score per snapshot.
	/// </summary>
	private UnityScript.Lang.Array arrUndo;

	private UnityScript.Lang.Array arrUndoScore;

	private bool bAudio;

	private bool bReady;

	/// <summary>
	/// Update runs the game-over check one second after this time; clicks and restarts push it
	/// forward.
	/// </summary>
	private float sTime;

	private float tiltTime;

	private float oldx;

	public virtual void Start()
	{
		SFX = (SFXScript)GameObject.Find("SFX").GetComponent(typeof(SFXScript));
		Display1 = (DisplayScript)GameObject.Find("Display1").GetComponent(typeof(DisplayScript));
		Display2 = (DisplayScript)GameObject.Find("Display2").GetComponent(typeof(DisplayScript));
		Display3 = (DisplayScript)GameObject.Find("Display3").GetComponent(typeof(DisplayScript));
		Displayx2 = (DisplayScript)GameObject.Find("Displayx2").GetComponent(typeof(DisplayScript));
		DisplayBonus = (DisplayScript)GameObject.Find("DisplayBonus").GetComponent(typeof(DisplayScript));
		bReady = true;
		if (PlayerPrefs.HasKey("Difficulty"))
		{
			// Difficulty 0 gives three colours; this replaces the constructor's default of 5.
			colorNum = PlayerPrefs.GetInt("Difficulty") + 3;
		}
		else
		{
			colorNum = 3;
		}
		Restart(false);
		pSOn.SetActive(false);
	}

	public virtual void Restart(bool doDelete)
	{
		StartCoroutine_Auto(RestartC(doDelete));
	}

	public virtual IEnumerator RestartC(bool doDelete)
	{
		UnityEngine.Debug.Log(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Restart ", bReady), ballNum));
		// Postpones the game-over check until about six seconds after a restart.
		sTime = Time.time + 5;
		// A restart requested while another is still spawning is ignored.
		if (bReady)
		{
			gameOver.SetActive(false);
			Display3.Hide();
			Displayx2.Hide();
			DisplayBonus.Hide();
			bReady = false;
			SFX.Play(5, 5, 0.8f, 0.7f);
			hiScore = 0;
			// High scores are kept separately for each colour count, under keys such as hiScore3.
			if (PlayerPrefs.HasKey(RuntimeServices.op_Addition("hiScore", colorNum)))
			{
				hiScore = PlayerPrefs.GetInt(RuntimeServices.op_Addition("hiScore", colorNum));
			}
			if (score > hiScore)
			{
				hiScore = score;
				PlayerPrefs.SetInt(RuntimeServices.op_Addition("hiScore", colorNum), hiScore);
				PlayerPrefs.Save();
			}
			ClearUndo();
			score = 0;
			PrintScore();
			if (doDelete)
			{
				DeleteAll();
			}
			UnityEngine.Debug.Log(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Restart2 ", bReady), ballNum));
			Display3.Hide();
			selected = new GameObject[ballNum];
			arrBall = new GameObject[ballNum];
			ballAlive = ballNum;
			// Picks a block of five consecutive prefabs, then gives each ball a colour among the
			// first colorNum of that block, wrapping past the end of the array.
			int colorStart = UnityEngine.Random.Range(0, prefab.Length / 5) * 5;
			int i = 0;
			while (i < ballNum)
			{
				// Six balls per row: ball 13 goes to x -1.5, y 3, and sixty balls fill rows 1 to
				// 10.
				double x = -2.5 + i % 6.0;
				int y = 1 + i / 6;
				int color = (colorStart + UnityEngine.Random.Range(0, colorNum)) % prefab.Length;
				arrBall[i] = (GameObject)Instantiate(prefab[color], new Vector3((float)x, y, 0f), Quaternion.identity);
				// One ball spawns per frame.
				yield return null;
				i++;
			}
			bReady = true;
		}
	}

	public virtual void PrintScore()
	{
		Display1.Print(hiScore, true);
		Display2.Print(score, true);
	}

	public virtual void SetDisplaysY(float y)
	{
		Vector3 val = Display1.transform.position;
		val.y = y;
		Display1.transform.position = val;
		val = Display2.transform.position;
		val.y = y;
		Display2.transform.position = val;
	}

	public virtual void Undo()
	{
		if (!bReady)
		{
			return;
		}
		gameOver.SetActive(false);
		DisplayBonus.Hide();
		Deselect();
		// Each undo restores the latest saved score and the last ballNum positions, then drops
		// them from the stack.
		if (arrUndoScore.length >= 1)
		{
			score = RuntimeServices.UnboxInt32(arrUndoScore.Pop());
			PrintScore();
			int start = arrUndo.length - ballNum;
			ballAlive = 0;
			for (int i = 0; i < ballNum; i++)
			{
				Vector3 saved = (Vector3)arrUndo[start + i];
				Vector3 pos = arrBall[i].transform.position;
				pos.x = saved.x;
				arrBall[i].transform.position = pos;
				pos = arrBall[i].transform.position;
				pos.y = saved.y;
				arrBall[i].transform.position = pos;
				// Only balls that were active get Activate, which stops their flight; the others
				// stay hidden.
				bool alive = saved.z > 0.1f;
				arrBall[i].SetActive(alive);
				if (alive)
				{
					arrBall[i].SendMessage("Activate");
					ballAlive++;
				}
			}
			arrUndo.length -= ballNum;
		}
	}

	public virtual void PrepareUndo()
	{
		// Called before a removal, so undo returns the board to how it was before that click.
		arrUndoScore.Push(score);
		for (int i = 0; i < ballNum; i++)
		{
			float num = 0f;
			if (arrBall[i].activeSelf)
			{
				num = 1f;
			}
			arrUndo.Push(new Vector3(arrBall[i].transform.position.x, arrBall[i].transform.position.y, num));
		}
	}

	public virtual void ClearUndo()
	{
		arrUndo.length = 0;
		arrUndoScore.length = 0;
	}

	public virtual void SoundOnOff()
	{
		if (pSOn.activeSelf)
		{
			SFX.Enable();
			pSOn.SetActive(false);
			pSOff.SetActive(true);
		}
		else
		{
			SFX.Disable();
			pSOn.SetActive(true);
			pSOff.SetActive(false);
		}
	}

	public virtual void clicked(GameObject ball)
	{
		if (!bReady)
		{
			return;
		}
		if (!gameOver.activeSelf)
		{
			// A second click inside the current group removes it; any other click selects a new
			// group.
			if (IsSelected(ball))
			{
				DeleteSelected();
				return;
			}
			Deselect();
			SelectConnected(ball);
			sTime = Time.time;
		}
	}

	public virtual void Tilt()
	{
		if (!bReady)
		{
			return;
		}
		if (gameOver.activeSelf)
		{
			return;
		}
		if (Time.time - tiltTime < 2)
		{
			return;
		}
		tiltTime = Time.time;
		SFX.Play(0, 0, 0.7f, 1.3f);
		Deselect();
		for (int i = 0; i < ballNum; i++)
		{
			if (arrBall[i].activeSelf)
			{
				// Pushes balls toward the centre and upward: a ball at x 2, y 3 gets the force
				// (-50, 345).
				float forceX = arrBall[i].transform.position.x * -25;
				float forceY = 300 + arrBall[i].transform.position.y * 15;
				arrBall[i].rigidbody2D.AddForce(new Vector2(forceX, forceY));
			}
		}
	}

	public virtual bool IsSelected(GameObject ball)
	{
		for (int num = 0; num < sNum; num++)
		{
			if (selected[num] == ball)
			{
				return true;
			}
		}
		return false;
	}

	public virtual void SelectConnected(GameObject ball1)
	{
		string tag = ball1.tag;
		selected[0] = ball1;
		sNum = 1;
		// FindGameObjectsWithTag returns only active objects, so balls that have been deactivated
		// are not collected.
		GameObject[] balls = GameObject.FindGameObjectsWithTag(tag);
		// Each pass adds the same-tag balls within ballDistance of any ball already selected.
		// Repeating ballAlive times lets the group grow through chains of newly added balls.
		for (int i = 0; i < ballAlive; i++)
		{
			foreach (GameObject ball in balls)
			{
				if (!IsSelected(ball) && IsNearSelected(ball))
				{
					selected[sNum] = ball;
					ball.SendMessage("Select");
					sNum++;
				}
			}
		}
		// A lone ball is not a group, so the selection is dropped and nothing is marked.
		if (sNum == 1)
		{
			sNum = 0;
			return;
		}
		ball1.SendMessage("Select");
		// Six balls give a pitch of 0.8, and ten or more reach the cap of 1.
		float pitch = Mathf.Min(1f, 0.5f + (float)sNum / 20);
		SFX.Play(2, 2, 1f, pitch);
		CheckAllColorSelected();
		if (bAllColor)
		{
			Displayx2.Show();
		}
		Display3.Show();
		Display3.Print(sNum * sNum, false);
	}

	public virtual void CheckAllColorSelected()
	{
		bAllColor = false;
		if (sNum >= 2)
		{
			string tag = selected[0].tag;
			GameObject[] balls = GameObject.FindGameObjectsWithTag(tag);
			for (int i = 0; i < balls.Length; i++)
			{
				if (!IsSelected(balls[i]))
				{
					return;
				}
			}
			bAllColor = true;
		}
	}

	public virtual bool IsNearSelected(GameObject ball1)
	{
		string tag = ball1.tag;
		for (int num = 0; num < sNum; num++)
		{
			GameObject ball2 = selected[num];
			if (ball2 != ball1 && tag == ball2.tag && Vector3.Distance(ball2.transform.position, ball1.transform.position) < ballDistance)
			{
				return true;
			}
		}
		return false;
	}

	public virtual void DeleteSelected()
	{
		PrepareUndo();
		ballAlive -= sNum;
		// Clearing every ball adds a bonus of 200.
		if (ballAlive < 1)
		{
			DisplayBonus.Show();
			score += 200;
		}
		Display3.Hide();
		Displayx2.Hide();
		// Five balls score 25, or 50 when they were every ball of that colour.
		if (bAllColor)
		{
			score += sNum * sNum * 2;
		}
		else
		{
			score += sNum * sNum;
		}
		PrintScore();
		SFX.Play(1, 1, 0.5f, 0.9f);
		if (ballAlive < 1)
		{
			SFX.Play(3, 3, 1f, 1f);
		}
		for (int i = 0; i < sNum; i++)
		{
			selected[i].SendMessage("FlyAway");
		}
		sNum = 0;
	}

	public virtual void DeleteAll()
	{
		for (int i = 0; i < ballNum; i++)
		{
			if (arrBall[i])
			{
				UnityEngine.Object.Destroy(arrBall[i]);
			}
		}
		sNum = 0;
	}

	public virtual void Deselect()
	{
		Display3.Hide();
		Displayx2.Hide();
		for (int i = 0; i < sNum; i++)
		{
			selected[i].SendMessage("Deselect");
		}
		sNum = 0;
	}

	public virtual void Update()
	{
		// The game-over check runs at most once a second, and only after sTime.
		if (Time.time > sTime + 1)
		{
			sTime = Time.time;
			if (ballAlive > 0)
			{
				GameOverCheck();
			}
		}
		float x = Input.acceleration.x;
		// Gravity follows the device's sideways tilt and is recomputed only on changes over 0.1: x
		// 0.6 gives a direction of about (0.83, -0.55), scaled to 9.81.
		if (Mathf.Abs(x - oldx) > 0.1f)
		{
			oldx = x;
			float y = 1 - Mathf.Abs(x);
			Vector2 gravity = new Vector2(x, -y);
			gravity = Vector3.Normalize(gravity);
			Physics2D.gravity = gravity * 9.81f;
		}
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			// A higher score is saved before the game is left, as on a restart.
			if (score > hiScore)
			{
				PlayerPrefs.SetInt(RuntimeServices.op_Addition("hiScore", colorNum), score);
				PlayerPrefs.Save();
			}
			Application.LoadLevel(0);
		}
	}

	public virtual void GameOverCheck()
	{
		// The game is over when no two active balls share a tag, since then no group can form.
		for (int i = 0; i < ballNum; i++)
		{
			GameObject ball1 = arrBall[i];
			if (ball1 && ball1.activeSelf)
			{
				for (int j = i + 1; j < ballNum; j++)
				{
					GameObject ball2 = arrBall[j];
					if (ball2 && ball2.activeSelf && ball1.tag == ball2.tag)
					{
						return;
					}
				}
			}
		}
		gameOver.SetActive(true);
	}

	public GameScript()
	{
		ballDistance = 1.15f;
		colorNum = 5;
		ballNum = 60;
		arrUndo = new UnityScript.Lang.Array(new object[1] { typeof(Vector3) });
		arrUndoScore = new UnityScript.Lang.Array(new object[1] { typeof(int) });
		bAudio = true;
	}
}
