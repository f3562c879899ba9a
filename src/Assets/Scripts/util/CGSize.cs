/*
 * Holds a width and a height, both set by the constructor.
 */
using UnityEngine;

public class CGSize {
	public float width;
	public float height;

	public CGSize(float _width, float _height) {
		width = _width;
		height = _height;
	}
}
