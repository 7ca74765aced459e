/*
 * Scrolls two texture layers of the object's material vertically, each at its own speed, once per
 * fixed step.
 */
using UnityEngine;

public class sea : MonoBehaviour {

	public float scrollSpeed1 = 1.0f;
	public float scrollSpeed2 = 1.0f;

	private Vector2 offset1 = Vector2.zero;
	private Vector2 offset2 = Vector2.zero;

	void FixedUpdate () {
		// Subtracting 1 past 1 wraps the offset, e.g. 0.99 + 0.033 = 1.023 becomes 0.023.
		offset1.y += 0.033f * scrollSpeed1;
		if (offset1.y > 1) offset1.y -= 1;
		offset2.y += 0.033f * scrollSpeed2;
		if (offset2.y > 1) offset2.y -= 1;
		
		renderer.material.mainTextureOffset = offset1;
		renderer.material.SetTextureOffset("_Detail", offset2);
	}
}
