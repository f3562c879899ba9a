/*
 * Stores a rectangle as four public floats. CGRectMake fills a new instance, and
 * CGRectContainsPoint tests a point against it.
 */
using UnityEngine;

public class CGRect {
	public float x;
	public float y;
	public float width;
	public float height;

	public static CGRect CGRectMake(float x, float y, float width, float height) {
		CGRect rect = new CGRect();
		rect.x = x;
		rect.y = y;
		rect.width = width;
		rect.height = height;
		return rect;
	}

	//the rect covers [x, x + width) and [y, y + height)
	public static bool CGRectContainsPoint(CGRect rect, CGPoint point) {
		// For example, a rect at 0, 0 of size 10 by 10 contains 0, 0 but not 10, 5.
		return point.x >= rect.x && point.x < rect.x + rect.width
			&& point.y >= rect.y && point.y < rect.y + rect.height;
	}
}
