/*
 * Plays AudioSources by index, skipping any sound replayed within delay seconds and every sound
 * while disabled.
 */
using Boo.Lang;
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class SFXScript : MonoBehaviour
{
	public GameObject[] sound;

	public float delay;

	private float[] time;

	private int di;

	private bool bAudio;

	public virtual void Start()
	{
		time = new float[sound.Length];
		int num = sound.Length;
		while (num-- > 0)
		{
			time[num] = 0f;
		}
	}

	public virtual void Enable()
	{
		bAudio = true;
	}

	public virtual void Disable()
	{
		bAudio = false;
	}

	public virtual void Play(int i1, int i2, float vol, float pitch)
	{
		if (!bAudio)
		{
			return;
		}
		// di rotates among the indexes i1 to i2: with i1 0, i2 2 and di 5, the sound played is 2.
		int num = i1 + di % (i2 - i1 + 1);
		di++;
		// Indexes outside the sound array are ignored.
		if (num >= 0 && num < sound.Length && Time.time - time[num] > delay)
		{
			AudioSource component = sound[num].GetComponent<AudioSource>();
			component.volume = vol;
			component.pitch = pitch;
			component.Play();
			time[num] = Time.time;
		}
	}

	public SFXScript()
	{
		delay = 0.2f;
		bAudio = true;
	}
}
