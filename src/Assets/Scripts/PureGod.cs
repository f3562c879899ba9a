/*
 * Finds NPCs whose npcId is one of five listed values and handles them one per pass. On each match
 * it centres the view and plays a sprite on that NPC. 0.5 s later it plays a sound, calls
 * becomeGoodGod, and searches again after another 0.5 s. When a search finds no match, the sprite
 * is removed and the view returns to the current character. endPureGod then runs 0.5 s later and
 * starts the round. The single sprite is created once and reused across passes, and OnDestroy
 * removes it if it is still present.
 */
using UnityEngine;

public class PureGod : BasicView{
	
	NPC npc;
	exSprite sprite;

	static PureGod _PureGod = null;
	
	public static PureGod delegates(){
		return _PureGod;
	}

	public static void create(){
		if( delegates() == null ){
			ViewPlay.delegates.gameObject.AddComponent<PureGod>();
		}
		
		delegates().expireView();
	}
	
	public void expireView() {
		animation1();
		
		defaultTransition = Transition.FadeInOut;
		this.enabled = true;
	}

	void Awake() {
		_PureGod = this;
	}
	
	protected override void OnDestroy() {
		// Setting sprite to null wherever it is removed keeps OnDestroy from removing it a second
		// time.
		if( sprite != null ){
			sprite.spanim.Stop();
			ViewPlay.imgBG.imgBG.removeChild( sprite );
			sprite = null;
		}
		_PureGod = null;
	}
	
	protected override void OnDisable() {
		//empty
	}
	
	public override void drawView() {
		//empty
	}
	
	void animation1() {
		npc = null;
		bool exit = false;
		int i = 0;
		do{
			// The first matching NPC in list order is picked. The break leaves the foreach with
			// exit set, and the outer loop's npc == null test then ends the search.
			foreach( NPC n in ViewPlay.imgBG.npcData ){
				if( n.npcId == 814 || n.npcId == 815 || n.npcId == 816 || n.npcId == 817 || n.npcId == 819 ){
					npc = n;
					exit = true;
					break;
				}
				
				if( exit ){
					break;
				}
				
				++i;
			}
		}while( npc == null && i < ViewPlay.imgBG.npcData.Count );
		
		if( exit ){
			ViewPlay.imgBG.moveScreenToPoint( npc.npcPos );

			// The sprite is only created on the first match; later passes move the same sprite to
			// the new NPC.
			if( sprite == null ){
				string name = "puregod";
				sprite = ((GameObject)GameObject.Instantiate( ViewBase.loadPrefab(name), new Vector3( 0, 0, 0 ), Quaternion.identity)).GetComponent<exSprite>();
				sprite.name = name;
				sprite.anchor = exSprite.Anchor.MidCenter;
				ViewPlay.imgBG.imgBG.addChild( sprite ); 
			}
			
			Vector3 fix = npc.imgNPC.transform.localPosition;
			// The sprite takes the NPC image's x and y, with a z 0.001 less, so the two do not
			// share a depth.
			fix = ViewBase._v3 (fix.x, fix.y, npc.imgNPC.transform.localPosition.z-0.001f );
			ViewPlay.imgBG.imgBG.setChildrenPosition( sprite, fix );
		
			sprite.spanim.PlayDefault();
			Invoke("animation2",0.5f);
		}else{
			
			if( sprite != null ){
				sprite.spanim.Stop();
				ViewPlay.imgBG.imgBG.removeChild( sprite );
				sprite = null;
			}
			
			ViewPlay.imgBG.moveScreenToPoint( ViewPlay.delegates.getCurrChar().currPos );
			
			Invoke("endPureGod",0.5f);
		}
	}
	
	void animation2(){
		RootViewController.shareDelegate.playSound ("Effect 00019");
        npc.becomeGoodGod();
		// This loops back to the search rather than ending, so each pass handles one matching NPC
		// until none is found.
		Invoke("animation1",0.5f);
	}
	
	void endPureGod() {
		if( sprite != null ){
			sprite.spanim.Stop();
			ViewPlay.imgBG.imgBG.removeChild( sprite );
			sprite = null;
		}
	
		exitView();
        ViewPlay.delegates.startThisRound();
	}
}
