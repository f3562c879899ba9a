// Stand-in for the ex2D (v1) sprite animation: exSpriteAnimClip (frames of atlas elements, wrap mode, stop action),
// exSpriteAnimation (the clips of a sprite; plays one over simulated time in Update, setting the exSprite's frame)
// and exSpriteAnimState (a clip being played).
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays sprite clips over simulated time: Play or PlayDefault saves the sprite's atlas and index
/// when nothing is playing, starts a new state and shows frame 0. Each Update adds Time.deltaTime,
/// folds the time for Loop or PingPong, and shows the frame whose summed lengths first pass it. Any
/// other wrap mode ends on the last frame once the clip's length is reached, then applies the
/// clip's stop action.
/// </summary>
public class exSpriteAnimClip : ScriptableObject {
	public enum StopAction { DoNothing, DefaultSprite, Hide, Destroy }

	public class FrameInfo {
		public exAtlas atlas;
		public int index;
		public float length;    // seconds
	}

	public WrapMode wrapMode = WrapMode.Once;
	public StopAction stopAction = StopAction.DoNothing;
	public List<FrameInfo> frameInfos = new List<FrameInfo>();

	public float length {
		get {
			float total = 0;
			foreach (FrameInfo frame in frameInfos) total += frame.length;
			return total;
		}
	}
}

public class exSpriteAnimState {
	public exSpriteAnimClip clip;
	public string name;
	public float time;
	public int frame = -1;

	public exSpriteAnimState(exSpriteAnimClip clip) {
		this.clip = clip;
		name = clip.name;
	}
}

public class exSpriteAnimation : MonoBehaviour {
	public List<exSpriteAnimClip> animations = new List<exSpriteAnimClip>();

	exSpriteAnimClip _defaultAnimation;
	// a missing prefab's animation has a blank (empty) default clip named after its object
	public exSpriteAnimClip defaultAnimation {
		get {
			if (_defaultAnimation == null) {
				_defaultAnimation = new exSpriteAnimClip();
				_defaultAnimation.name = gameObject.name;
			}
			return _defaultAnimation;
		}
		set { _defaultAnimation = value; }
	}

	exSpriteAnimState playing;
	exAtlas defaultAtlas;
	int defaultIndex;

	exSpriteAnimClip find(string name) {
		foreach (exSpriteAnimClip clip in animations) {
			if (clip.name == name) return clip;
		}
		if (_defaultAnimation != null && _defaultAnimation.name == name) return _defaultAnimation;
		return null;
	}

	public exSpriteAnimState GetAnimation(string name) {
		exSpriteAnimClip clip = find(name);
		if (clip == null) return null;
		return (playing != null && playing.clip == clip) ? playing : new exSpriteAnimState(clip);
	}

	public void AddAnimation(exSpriteAnimClip clip) {
		if (!animations.Contains(clip)) animations.Add(clip);
	}

	public void RemoveAnimation(exSpriteAnimClip clip) {
		animations.Remove(clip);
		if (playing != null && playing.clip == clip) playing = null;
	}

	public void Play(string name) {
		exSpriteAnimClip clip = find(name);
		if (clip != null) play(clip);
	}

	public void PlayDefault() {
		play(defaultAnimation);
	}

	void play(exSpriteAnimClip clip) {
		exSprite sprite = GetComponent<exSprite>();
		if (playing == null && sprite != null) {
			defaultAtlas = sprite.atlas;
			defaultIndex = sprite.index;
		}
		playing = new exSpriteAnimState(clip);
		showFrame(0);
	}

	public void Stop() {
		playing = null;
	}

	public bool IsPlaying(string name = "") {
		return playing != null && (name == "" || playing.name == name);
	}

	void showFrame(int frame) {
		if (frame == playing.frame || frame >= playing.clip.frameInfos.Count) return;
		playing.frame = frame;
		exSpriteAnimClip.FrameInfo info = playing.clip.frameInfos[frame];
		exSprite sprite = GetComponent<exSprite>();
		if (sprite != null) sprite.SetSprite(info.atlas, info.index);
	}

	void Update() {
		if (playing == null) return;
		exSpriteAnimClip clip = playing.clip;
		playing.time += Time.deltaTime;
		float length = clip.length;
		float t = playing.time;
		if (clip.wrapMode == WrapMode.Loop || clip.wrapMode == WrapMode.PingPong) {
			if (length <= 0) return;
			t %= 2 * length;
			if (t >= length) t = clip.wrapMode == WrapMode.Loop ? t - length : 2 * length - t;
		} else if (t >= length) {
			showFrame(clip.frameInfos.Count - 1);
			playing = null;
			stopped(clip.stopAction);
			return;
		}
		int frame = 0;
		for (float end = 0; frame < clip.frameInfos.Count - 1; frame++) {
			end += clip.frameInfos[frame].length;
			if (t < end) break;
		}
		showFrame(frame);
	}

	void stopped(exSpriteAnimClip.StopAction action) {
		exSprite sprite = GetComponent<exSprite>();
		switch (action) {
			case exSpriteAnimClip.StopAction.DefaultSprite:
				if (sprite != null) sprite.SetSprite(defaultAtlas, defaultIndex);
				break;
			case exSpriteAnimClip.StopAction.Hide:
				if (sprite != null) sprite.enabled = false;
				break;
			case exSpriteAnimClip.StopAction.Destroy:
				Destroy(gameObject);
				break;
		}
	}
}
