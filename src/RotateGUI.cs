/*
 * Draws a texture in the GUI, rotated about its own centre. Its size is a quarter of the screen
 * width. The transform's local x and y place it as screen fractions, and local z gives the angle
 * in degrees.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;

[Serializable]
public class RotateGUI : MonoBehaviour  {
	public Texture2D texture;
	public bool Show = true;
	public float angle;
	public Vector2 size = new Vector2(256,256);
	private Vector2 pos = new Vector2(0,0);
	public Rect rect;
	private Vector2 pivot;

	public virtual void Start () {
		UpdateSettings();
	}

	public virtual void UpdateSettings () {
		size.x = Screen.width * 0.25f;
		size.y = Screen.width * 0.25f;
		pos = new Vector2(transform.localPosition.x, transform.localPosition.y);
		// For example, on an 800x480 screen with pos at (0.5,0.5), the size is 200 and the rect
		// starts at (300,140).
		rect = new Rect(Screen.width*pos.x-size.x*0.5f, Screen.height*pos.y-size.y*0.5f, size.x, size.y);
		pivot = new Vector2(rect.xMin + rect.width * 0.5f, rect.yMin + rect.height * 0.5f);
	}

	public virtual void OnGUI () {
		// In the editor this is recomputed every frame, so a moved transform shows at once.
		if (Application.isEditor) {
			UpdateSettings();
		}
		if (Show) {
			Matrix4x4 svGUIMatrix = GUI.matrix;
			GUIUtility.RotateAroundPivot(transform.localPosition.z, pivot);
			GUI.DrawTexture(rect, texture);
			// Restoring the matrix keeps later GUI drawing from being rotated.
			GUI.matrix = svGUIMatrix;
		}
	}

	public virtual void Main () {
	}
}
