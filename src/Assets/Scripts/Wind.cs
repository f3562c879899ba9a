/*
 * Plays a wind animation that carries living characters on the street, then swaps their positions.
 * `expireView` spawns the wind sprite and attaches a face icon for each qualifying character.
 * `animation1` starts a loop in which `animation1s` and `animation2s` move the icons between two
 * offset tables every half animation length. After ten lengths, `animation2` stops the loop and
 * calls `endWind`. `endWind` destroys the sprites, shuffles positions so no character keeps its
 * own when there are two or more, moves everyone and resumes board movement 0.35 s later.
 */
using UnityEngine;
using System.Collections.Generic;


public class Wind : ViewBase {
	exSprite sprite;
	List<exSprite> spriteChar;
	/// <summary>
	/// Four offsets per table, so icon slots 0-3 are covered; the slot is the order in which icons
	/// were added.
	/// </summary>
	Vector2[] play_wind1_pos = new Vector2[4]{ new Vector2(-200f, 36f ),new Vector2(-104f, 160f) ,new Vector2(20f, 104f),new Vector2(-36f,-24f ) };
	Vector2[] play_wind2_pos = new Vector2[4]{ new Vector2(0f, -6f ),new Vector2(-24f, 160f) ,new Vector2(-160f, 62f),new Vector2(-116f,-66f ) };

	private static  Wind _Wind=null;
	public static Wind delegates()
	{
		return _Wind; 
	}

	public static void create() {

		if (delegates()==null)
		{
			ViewPlay.delegates.gameObject.AddComponent<Wind>(); 
		}
		delegates().expireView();
	}

	private void expireView()
	{

		string spriteName = "wind";

		var clone = Instantiate(loadPrefab(spriteName), new Vector3(0, 0, 0), Quaternion.identity) as GameObject;
		sprite = clone.GetComponent<exSprite>();
		sprite.name = spriteName;
		sprite.anchor = exSprite.Anchor.MidCenter;
		sprite.transform.parent= this.camera.transform ;
		sprite.transform.localPosition=v3(0,0,1f);

		spriteChar = new List<exSprite>();
	
		foreach (int playerId in RootViewController.shareDelegate.gamedata.playTurnIds) {
			Char pickChar =  ViewPlay.delegates.getIdChar(playerId);
			// Dead characters fall through the empty branch and characters off the street are
			// skipped, the same filter endWind uses.
			if (pickChar.char_state == CHAR_STATE_ID.DIED) {
			} else {
				if ( !pickChar.OnStreet()) {
					continue;
				}
				// Slot index sets both the icon name suffix and its offset.
				int spriteIdx = spriteChar.Count;
				exSprite charSprite =	ViewBase.createExSprite( "player"+(pickChar._id+1)+"_1" , "face"+spriteIdx, loadAtlas("map_charicon_Atlas"),exSprite.Anchor.TopLeft);
				charSprite.transform.parent = sprite.transform;
				charSprite.transform.localScale = v3(0.7f,0.7f,1);
				charSprite.transform.localPosition =v3(play_wind1_pos[spriteIdx].x,play_wind1_pos[spriteIdx].y,-0.001f);
				
				spriteChar.Add(charSprite);
			}
		}

		animation1();
		base.enabled =true;
	}


	void Awake () {
		_Wind=this;
	}
	
	void OnDestroy() {
		_Wind=null;
	}

	void animation2s()
	{
		foreach (exSprite item in spriteChar) {
			// IndexOf returns the creation slot because the list order never changes.
			int spriteIdx = spriteChar.IndexOf(item);
			item.transform.localPosition =v3(play_wind1_pos[spriteIdx].x,play_wind1_pos[spriteIdx].y,item.transform.localPosition.z);
		}
		Invoke("animation1s",sprite.spanim.defaultAnimation.length/2);	

	}

	void animation1s()
	{
		foreach (exSprite item in spriteChar) {
			int spriteIdx = spriteChar.IndexOf(item);
			item.transform.localPosition =v3(play_wind2_pos[spriteIdx].x,play_wind2_pos[spriteIdx].y,item.transform.localPosition.z);
		}
		Invoke("animation2s",sprite.spanim.defaultAnimation.length/2);
	}


	void animation1()
	{
		sprite.spanim.PlayDefault ();
		Invoke("animation1s",sprite.spanim.defaultAnimation.length/2);

		// After ten animation lengths the alternation is stopped and the positions are swapped.
		Invoke("animation2",sprite.spanim.defaultAnimation.length*10);
	}
	void animation2()
	{
		// Both pending callbacks are cancelled so neither runs after the sprites are destroyed.
		CancelInvoke ("animation1s");
		CancelInvoke ("animation2s");
	
	
		sprite.spanim.Stop ();
		endWind ();
		
	}

	void exitView()
	{
		Destroy(sprite.gameObject);
		if (spriteChar != null) {
			foreach (exSprite item in spriteChar) {
				Destroy (item.gameObject);
			}
			spriteChar.Clear ();
		}
		spriteChar = null;
		Destroy(this);
	}

	void endWind()
	{
		// Unity's Destroy takes effect at the end of the frame, so the rest of endWind still runs.
		exitView ();
		List<string> spriteChars_pos = new List<string>();
		List<int> charIds = new List<int> ();
		List<int> spriteChars_dir = new List<int>();


		foreach (int playerId in RootViewController.shareDelegate.gamedata.playTurnIds) {
			Char pickChar =  ViewPlay.delegates.getIdChar(playerId);
			if (pickChar.char_state == CHAR_STATE_ID.DIED) {
			} else {
				if ( !pickChar.OnStreet()) {
					continue;
				}
				charIds.Add(pickChar._id);
				// Position kept as "x,y" of truncated ints and parsed back below.
				spriteChars_pos.Add( string.Format ("{0},{1}",(int)pickChar.currPos.x,(int)pickChar.currPos.y) );
				spriteChars_dir.Add(pickChar.direction);
			}
			
		}
		
		List<int> rand =null;
		// Reshuffles until no index maps to itself when there are two or more characters; e.g. for
		// three, [1,2,0] is accepted and [0,2,1] rejected since rand[0] is 0. With one character
		// the first shuffle is accepted.
		while (rand == null) {
			rand =Game.randWash(charIds.Count);	            // 随机洗牌
			for (int i=0; i<rand.Count; i++)
			{
				if (charIds.Count > 1 && i == rand[i])
				{
					rand = null;
					break;
				}
			}
		}
		
		for (int i=0; i<charIds.Count; i++)
		{
			Char pickChar =  ViewPlay.delegates.getIdChar(charIds[i]);
			// Character i takes the position and facing of character rand[i].
			int idx = rand [i];
			string[] posStr = spriteChars_pos [idx].Split (',');
			CGPoint pos = CGPoint.CGPointMake(int.Parse (posStr [0]),int.Parse (posStr [1]));
			ViewPlay.imgBG.moveImageView(pickChar.imgChar, pos, 0.1f);
			pickChar.direction = spriteChars_dir [idx];
			
			pickChar.currPos.x = pos.x;
			pickChar.currPos.y = pos.y;
			pickChar.updateStandImage();
		}

		// Movement resumes 0.35 s later, after the 0.1 s moves above.
		ViewPlay.imgBG.Invoke("goOnMove",0.35f);
	}
}
