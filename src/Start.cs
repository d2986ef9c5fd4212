using Boo.Lang;
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class Start : MonoBehaviour
{
	public int levelToLoad;

	public bool activateOnBack;

	public bool exitGame;

	public int difficulty;

	public virtual void Work()
	{
		// A difficulty of -1 leaves the saved setting unchanged; quitting takes priority over
		// loading a level.
		if (difficulty > -1)
		{
			PlayerPrefs.SetInt("Difficulty", difficulty);
		}
		if (exitGame)
		{
			Application.Quit();
		}
		else if (levelToLoad > -1)
		{
			Application.LoadLevel(levelToLoad);
		}
	}

	public virtual void OnMouseDown()
	{
		Work();
	}

	public virtual void Update()
	{
		// Back on Android is read as Escape; the action runs once a press, on the frame it goes
		// down.
		if (activateOnBack && Input.GetKeyDown(KeyCode.Escape))
		{
			Work();
		}
	}

	public Start()
	{
		levelToLoad = 2;
		difficulty = -1;
	}
}
