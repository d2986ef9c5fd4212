/*
 * A ball that passes clicks to the game controller, shows or hides a selection marker and, once
 * removed, flies sideways until off screen, then deactivates itself. GameScript drives it through
 * SendMessage calls to Select, Deselect, FlyAway and Activate.
 */
using Boo.Lang;
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class BallScript : MonoBehaviour
{
	private GameScript script;

	private Vector2 speed;

	private bool bFly;

	public virtual void Start()
	{
		script = (GameScript)GameObject.Find("GameScript").GetComponent(typeof(GameScript));
	}

	public virtual void OnMouseDown()
	{
		// Clicks are passed on only once the ball's x scale has reached 1.
		if (transform.localScale.x >= 1)
		{
			script.clicked(gameObject);
		}
	}

	public virtual void Select()
	{
		bFly = false;
		// Instantiate names the copy "Select(Clone)", so the marker is created once and reused
		// after that.
		Transform marker = transform.Find("Select(Clone)");
		if (marker == null)
		{
			GameObject selectPrefab = Resources.Load("Select") as GameObject;
			marker = ((GameObject)Instantiate(selectPrefab, transform.position, Quaternion.identity)).transform;
			marker.parent = transform;
		}
		marker.gameObject.SetActive(true);
	}

	public virtual void Deselect()
	{
		Transform marker = transform.Find("Select(Clone)");
		if (marker)
		{
			marker.gameObject.SetActive(false);
		}
	}

	public virtual void FlyAway()
	{
		Deselect();
		// Integer Random.Range excludes its maximum, so the x speed is 8 to 11 and the y speed is
		// 5 to 7.
		speed = new Vector2(UnityEngine.Random.Range(8, 12), UnityEngine.Random.Range(5, 8));
		if (transform.position.x < 0)
		{
			// A ball left of centre flies off to the left.
			speed.x = speed.x * -1;
		}
		bFly = true;
	}

	public virtual void Update()
	{
		// A flying ball leaves play once it is off the screen sideways.
		if (bFly)
		{
			transform.position = transform.position + (Vector3)(speed * Time.deltaTime);
			if (Mathf.Abs(transform.position.x) > 4)
			{
				gameObject.SetActive(false);
			}
		}
	}

	// Undo puts the ball back in play where it was.
	public virtual void Activate()
	{
		bFly = false;
	}

	public BallScript()
	{
	}
}
