/*
 * Scrolls the main texture vertically by 0.033 times scrollSpeed per fixed step, wrapping past 1.
 */
using UnityEngine;

public class waterfall : MonoBehaviour {
	public float scrollSpeed = 1.0f;

	private float offset = 0.0f;

	void FixedUpdate () {
		offset += 0.033f * scrollSpeed;
		if (offset > 1) offset -= 1;
		renderer.material.mainTextureOffset = new Vector2(0, offset);
	}
}
