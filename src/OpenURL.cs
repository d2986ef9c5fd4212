/*
 * Opens the url field when the object is clicked.
 */
using Boo.Lang;
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class OpenURL : MonoBehaviour
{
	public string url;

	public virtual void OnMouseDown()
	{
		Application.OpenURL(url);
	}

	public OpenURL()
	{
	}
}
