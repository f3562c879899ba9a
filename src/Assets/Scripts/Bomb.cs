/*
 * A countdown bomb sprite rides on one character's image and shows the rounds left in a font
 * sprite. create instantiates the prefab, and initRound sets the count to 38 and parents the bomb
 * to its holder. countDownBomb is called once per round and reports when the count reaches zero.
 * changeStick moves the bomb's image and flag between characters. fireBomb hurts the characters
 * around the holder and queues their events in ViewPlay's tempBufferArr, and then animationEnd
 * burns houses and resumes the buffered events.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Ex;

public class Bomb : exSprite {
	
	public exSpriteFont text;
	
	public int lastRound;
	public int stickPlayerId;
	
	
	void OnDestroy() {
		// The text is a separate game object, so it is destroyed here along with the bomb.
		if(text != null) {
			GameObject.Destroy(text.gameObject);
		}
		text = null;
	}
	
	static public Bomb create(int charId) {
		GameObject spriteObj = Instantiate(ViewBase.loadPrefab("bomb"), new Vector3(0,0,0), Quaternion.identity) as GameObject;
		spriteObj.name = "bomb";
		Bomb bomb = spriteObj.GetComponent<Bomb>();
	
		bomb.stickPlayerId = charId;
	
		bomb.initRound ();
		return bomb;
	}
	
	public void	initRound ()
	{
		lastRound = 38;
		
		updateLastRound();
		updateBombPoint ();
	}
	
	public void updateLastRound () {
		text.text = "" + lastRound;
	}
	
	public void updateBombPoint () {
		Char pchar = ViewPlay.delegates.getIdChar(stickPlayerId);
		
		// Without a character image there is nothing to attach to, so both the parent and the
		// position stay as they were.
		if(pchar.imgChar == null) {
			return ;
		}
		
		
		Vector3 scale = pchar.imgChar.transform.localScale;
		// Setting a Unity parent keeps the world scale. With the parent's scale at one, the bomb
		// keeps its own scale as its local scale, and restoring the parent's scale afterwards lets
		// the bomb scale with the character.
		pchar.imgChar.transform.localScale = Vector3.one;
		transform.parent = pchar.imgChar.transform;
		pchar.imgChar.transform.localScale = scale;
		
		
		transform.localPosition = new Vector3(0, ViewPlay.delegates.getIdChar(stickPlayerId).imgChar.height/2-height*0.4f, -0.0001f);
		
		// text position
		text.transform.localPosition = new Vector3(0, height/2, -0.0001f);
		// The text's x scale is the product of the bomb's and the parent's x scales: a bomb at 1
		// on a character mirrored to -1 gives -1.
		text.transform.localScale = new Vector3(transform.localScale.x * transform.parent.localScale.x, 
		                                                       1f, 1f);
		
	}
	
	public bool countDownBomb ()
	{
		updateBombPoint();
	
		lastRound --;
		updateLastRound ();
	
		SYSTEM_MSG.mylog("countDownBomb "+lastRound);
	
		// Starting from 38, the 38th call returns true; a call after that takes the count below
		// zero and returns false.
		return (lastRound == 0);
	}
	
	public void changeStick(int playerid)
	{
		SYSTEM_MSG.mylog("changeStick "+playerid);
		
		// The old id is kept so the image reference and the flag can be moved off it after
		// stickPlayerId changes.
		int origPlayerid = stickPlayerId;
		stickPlayerId = playerid;
		
		ViewPlay.delegates.getIdChar(stickPlayerId).imgBomb = ViewPlay.delegates.getIdChar(origPlayerid).imgBomb;
		ViewPlay.delegates.getIdChar(stickPlayerId).withBomb = true;
	
		ViewPlay.delegates.getIdChar(origPlayerid).imgBomb = null;
		ViewPlay.delegates.getIdChar(origPlayerid).withBomb = false;
	
		ViewPlay.delegates.getIdChar(stickPlayerId).updateStickPosition();
		ViewPlay.delegates.getIdChar(origPlayerid).updateStickPosition();
	}
	
	public void fireBomb ()
	{
		RootViewController.shareDelegate.playSound("Effect 00067");
		
		ViewPlay.imgBG.selectPoint.x = ViewPlay.delegates.getIdChar(stickPlayerId).currPos.x;
		ViewPlay.imgBG.selectPoint.y = ViewPlay.delegates.getIdChar(stickPlayerId).currPos.y;
		
		ViewPlay.delegates.tempBufferArr = new List<string>();

		// Each returned id is marked HURT and gets a usecard event string with event_id 25 in the
		// buffer.
		List<int> hurtarr =  ViewPlay.delegates.checkAnyOneHurt(ViewPlay.imgBG.selectPoint,3);
		foreach (int id in hurtarr)
		{
			ViewPlay.delegates.getIdChar(id).char_state = CHAR_STATE_ID.HURT;
			ViewPlay.delegates.getIdChar(id).zeroStateCount(14);
			ViewPlay.delegates.getIdChar(id).zeroStateCount(26);
			ViewPlay.delegates.getIdChar(id).updateStandImage();
			
			ViewPlay.delegates.tempBufferArr.Add(Game.hashWithObjects(id+"","toCharId",25+"","event_id","usecard","event").toJson());
		}

		string jsnstr = Game.hashWithObjects(ViewPlay.delegates.getCurrChar()._id+"","toCharId",25+"","event_id","usecard","event").toJson();
		// If the current character is among the hurt, its entry is moved to the end of the buffer
		// list.
		if (ViewPlay.delegates.tempBufferArr.Contains(jsnstr))
		{
			ViewPlay.delegates.tempBufferArr.Remove(jsnstr);
			ViewPlay.delegates.tempBufferArr.Add(jsnstr);
		}
		
		Invoke ("animationEnd" ,0.6f);
	}
	
	private void animationEnd()
	{
		ViewPlay.delegates.getCurrChar().clearBombImage();

		ArrayList firearr = ViewPlay.delegates.checkAnyHouseBurn(ViewPlay.imgBG.selectPoint,3);
		ViewPlay.delegates.startFireHouseEvent(firearr);
		// Runs on ViewPlay after 0.5 seconds, so the buffered events resume only after the
		// house-fire event has started.
		ViewPlay.delegates.Invoke("goOnBufferEvent",0.5f);
	}
}
