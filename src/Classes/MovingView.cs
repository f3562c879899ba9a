/*
 * Sprite state with two ways to move: updatePosition eases center 15% toward target_center per
 * call, while applyVelocity moves it by velocity per second, swaps frames 1 and 2 every sixth of a
 * second when vx is nonzero, and sets scale -1 when moving right.
 */
using UnityEngine;

//有速度和移動路線的遊戲物件
public class MovingView {
	public float rotation;
	public float scale;
	public float vx;
	public float vy;
	public float w;
	public float tp; //world time

	public bool isBomb;
	public bool isHit;

	public int frame;
	public object image;

	public Vector2 center;
	public Vector2 target_center;

	public int tag;

	public MovingView () {
		this.rotation = 0;
		this.scale = 1;
		this.vx = 0;
		this.vy = 0;
		this.w = 0;
		this.tp = 0;
		this.isBomb = false;
		this.isHit = false;
		this.center = Vector2.zero;
		this.target_center = Vector2.zero;
	}

	public void updatePosition () {
		this.center += (this.target_center - this.center) * 0.15f;
	}

	public void applyVelocity () {
		this.center.x += this.vx * Time.deltaTime;
		center.y += this.vy * Time.deltaTime;
		if (vx == 0) {
			frame = 2;
		} else {
			frame = ((int)(Time.time * 6)) % 2 + 1;
		}

		if (vx > 0) {
			scale = -1;
		} else if (vx < 0) {
			scale = 1;
		}
	}
}
