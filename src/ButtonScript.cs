/*
 * A clickable button whose type picks a GameScript action: 0 restarts, 1 toggles sound, 2 undoes
 * and 3 tilts.
 */
using Boo.Lang;
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class ButtonScript : MonoBehaviour
{
	public int type;

	public float delay;

	private GameScript script;

	private float time;

	public virtual void Start()
	{
		script = (GameScript)GameObject.Find("GameScript").GetComponent(typeof(GameScript));
		time = Time.time;
	}

	public virtual void OnMouseDown()
	{
		// Presses closer together than delay seconds are ignored, and the first is also timed from
		// Start.
		if (Time.time - time > delay)
		{
			time = Time.time;
			switch (type)
			{
			case 0:
				script.Restart(true);
				break;
			case 1:
				script.SoundOnOff();
				break;
			case 2:
				script.Undo();
				break;
			case 3:
				script.Tilt();
				break;
			}
		}
	}

	public ButtonScript()
	{
		delay = 2f;
	}
}
