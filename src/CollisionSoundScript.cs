/*
 * Plays sound 4 on each 2D collision faster than 0.1, louder and higher as the impact speed rises.
 */
using Boo.Lang;
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class CollisionSoundScript : MonoBehaviour
{
	private SFXScript SFX;

	public virtual void Start()
	{
		SFX = (SFXScript)GameObject.Find("SFX").GetComponent(typeof(SFXScript));
	}

	public virtual void OnCollisionEnter2D(Collision2D coll)
	{
		float speed = coll.relativeVelocity.magnitude;
		if (speed > 0.1f)
		{
			// At speed 1.2 the pitch is 1.4 and the volume 0.1.
			float pitch = Mathf.Min(1.8f, 0.8f + speed / 2);
			SFX.Play(4, 4, speed / 6 * 0.5f, pitch);
		}
	}
}
