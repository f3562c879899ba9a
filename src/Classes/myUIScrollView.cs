using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The map's sprite container (after iOS's UIScrollView): it holds the map sprites and moves them about.
/// contentOffset / targetOffset / contentSize are read and written by BackGroundView, which moves the camera by them.
/// </summary>
public class myUIScrollView : MonoBehaviour {
	public Vector2 contentOffset = Vector2.zero;
	public Vector2 targetOffset = Vector2.zero;
	public CGSize contentSize = new CGSize(0, 0);
	public float width;
	public float height;

	class Move {
		public exSpriteBase child;
		public Vector3 from, to;
		public float time, duration;
	}

	List<exSpriteBase> children = new List<exSpriteBase>();
	List<Move> moves = new List<Move>();

	public void addChild(exSpriteBase child) {
		if (!children.Contains(child)) children.Add(child);
	}

	//the child is destroyed
	public void removeChild(exSpriteBase child) {
		children.Remove(child);
		stopMove(child);
		if (child != null) Destroy(child.gameObject);
	}

	public void cleanChild() {
		foreach (exSpriteBase child in children) {
			if (child != null) Destroy(child.gameObject);
		}
		children.Clear();
		moves.Clear();
	}

	//slides the child to the position `to` in `time` seconds
	public void moveChild(exSpriteBase child, Vector3 to, float time) {
		stopMove(child);
		Move move = new Move();
		move.child = child;
		move.from = child.transform.localPosition;
		move.to = to;
		move.duration = time;
		moves.Add(move);
	}

	public void setChildrenPosition(exSpriteBase child, Vector3 pos) {
		stopMove(child);
		child.transform.localPosition = pos;
	}

	void stopMove(exSpriteBase child) {
		moves.RemoveAll(m => m.child == child);
	}

	void Update() {
		foreach (Move move in moves.ToArray()) {
			if (move.child == null) {
				moves.Remove(move);
				continue;
			}
			move.time += Time.deltaTime;
			float t = move.duration > 0 ? Mathf.Clamp01(move.time / move.duration) : 1;
			move.child.transform.localPosition = move.from + (move.to - move.from) * t;
			if (t >= 1) moves.Remove(move);
		}
	}
}
