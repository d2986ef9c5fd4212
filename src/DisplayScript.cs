/*
 * Shows a number with digit sprites. Awake binds the child renderers named "0", "1" and so on,
 * plus the first ten "font" sprites. Print then sets one sprite per digit, least significant
 * first.
 */
using Boo.Lang;
using Boo.Lang.Runtime;
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class DisplayScript : MonoBehaviour
{
	private SpriteRenderer[] digit;

	private Sprite[] font;

	public int digits;

	public virtual void Awake()
	{
		digit = new SpriteRenderer[digits];
		int num = 0;
		while (num < digits)
		{
			digit[num] = (SpriteRenderer)transform.Find(RuntimeServices.op_Addition(string.Empty, num)).GetComponent(typeof(SpriteRenderer));
			num++;
		}
		UnityEngine.Object[] array = Resources.LoadAll("font", typeof(Sprite));
		font = new Sprite[10];
		num = 0;
		while (num < 10)
		{
			// The sprite's index equals the digit value it draws.
			font[num] = array[num] as Sprite;
			num++;
		}
	}

	public virtual void Show()
	{
		gameObject.SetActive(true);
	}

	public virtual void Hide()
	{
		gameObject.SetActive(false);
	}

	public virtual void Print(int n, bool zeros)
	{
		int value = n;
		for (int i = 0; i < digits; i++)
		{
			digit[i].gameObject.SetActive(true);
			digit[i].sprite = font[n % 10];
			n /= 10;
		}
		// With zeros, leading zeros stay visible and the display is not moved.
		if (zeros)
		{
			return;
		}
		// Otherwise unused leading digits are hidden and x shifts: 42 on four digits hides digits
		// 3 and 2, which leaves x at -1.2.
		float x = -0.6f;
		if (digits > 3 && value < 1000)
		{
			digit[3].gameObject.SetActive(false);
			x = -0.9f;
		}
		if (digits > 2 && value < 100)
		{
			digit[2].gameObject.SetActive(false);
			x = -1.2f;
		}
		if (digits > 1 && value < 10)
		{
			digit[1].gameObject.SetActive(false);
			x = -1.4f;
		}
		Vector3 position = gameObject.transform.position;
		position.x = x;
		gameObject.transform.position = position;
	}

	public DisplayScript()
	{
		digits = 4;
	}
}
