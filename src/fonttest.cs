/*
 * On each OnGUI pass, computes grid cells of one sixteenth of the screen and, while menu_id is 0,
 * replaces the skin's box style with style.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;

[Serializable]
public class fonttest : MonoBehaviour  {
	private int menu_id;
	private int ScreenGridX;
	private int ScreenGridY;
	public GUIStyle style;

	public virtual void Awake () {
	}

	public virtual void Start () {
	}

	public virtual void Update () {
	}

	public virtual void OnGUI () {
		ScreenGridX = Screen.width / 16;
		ScreenGridY = Screen.height / 16;
		if( menu_id==0 ) {
			GUI.skin.box = style;
		}
	}

	public virtual void Main () {
	}
}
