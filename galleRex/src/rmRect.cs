/*
 * Axis-aligned rectangle whose bounds are inclusive on both ends, in whole-pixel terms.
 */
using UnityEngine;

public class rmRect {

	public float x, y, w, h;

	public rmRect() {
	}
	public rmRect(float inx, float iny, float inw, float inh) {
		x = inx;
		y = iny;
		w = inw;
		h = inh;
	}

	/// <summary>
	/// Example: x=0, w=10 accepts inx from 0 to 9; 10 is outside.
	/// </summary>
	public bool PointInRect(float inx, float iny) {
		if (inx < x) return false;
		if (iny < y) return false;
		if (iny > h+y-1) return false;
		if (inx > w+x-1) return false;
		return true;
	}

	/// <summary>
	/// This is an overlap test, not a containment test: it is true when the inclusive extents share
	/// at least one point.
	/// </summary>
	public static bool RectInRect(rmRect rect1, rmRect rect2) {
		if (rect1.x > rect2.x+rect2.w-1) return false;
		if (rect1.x+rect1.w-1 < rect2.x) return false;
		if (rect1.y > rect2.y+rect2.h-1) return false;
		if (rect1.y+rect1.h-1 < rect2.y) return false;
		return true;
	}
}
