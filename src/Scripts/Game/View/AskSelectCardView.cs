/*
 * Shows a card picker over the play screen for one character's turn. create reuses or attaches a
 * single component and expireView loads the cards, the acting character and the mode, then
 * drawView lays the cards out in a centered row. Picking a card either answers a hit-back request
 * or stores the card on the current character and starts a board event. Only hit-back mode offers
 * a close button, which answers -1, and every choice ends with exitView.
 */
using UnityEngine;
using System.Collections.Generic;

public class AskSelectCardView : BasicView
{
	private float scale;
	private List<int> cards;
	private int fromCharid;
	private ASK_SELECT_CARD ask_mode;
	private int play_selectchar_title_ypos = 40; //標題y軸的位置
	private int play_selectchar_charb_xspc = 188; //角色中間間隔的距離
	private Vector2 play_selectchar_charb_pos = new Vector2(38, 124); //角色圖片選擇框置中的位置

	static private AskSelectCardView _AskSelectCardView = null;
	static public AskSelectCardView delegates()
	{
		return _AskSelectCardView;
	}
	static public void create(List<int> cards, int fromCharid, ASK_SELECT_CARD mode)
	{
		// AddComponent runs Awake, which stores the instance, so delegates() is already set when
		// the next line uses it.
		if (delegates() == null) {
			ViewPlay.delegates.gameObject.AddComponent<AskSelectCardView>();
		}
		delegates().expireView(cards, fromCharid, mode);
	}
	public void expireView(List<int> _cards,int _fromCharid, ASK_SELECT_CARD mode)
	{
		SYSTEM_MSG.mylog("AskSelectCardView expireView [" + _fromCharid + "]");
		
		cards = _cards;
		fromCharid = _fromCharid;
		ask_mode = mode;
		// Each card past three shrinks the cards by 0.1, down to half size: 5 cards give 0.8, 3 or
		// fewer give 1, 8 or more give 0.5.
		scale = 1 - Mathf.Clamp(0.1f * (cards.Count - 3), 0f, 0.5f);
		enabled = true;
	}

	void Awake()
	{
		
		defaultTransition = Transition.zoomOut;
		_AskSelectCardView = this;
	}

	protected override void OnDestroy()
	{
		exitViewWithAnimation(Transition.zoomOut);
		// Clearing the static handle makes the next create attach a fresh component.
		_AskSelectCardView = null;
	}
	
	public override void drawView()
	{
		Rect titleRect = drawImage(screenWidth / 2,screenHeight / 2,(object)"board_c1",TextAnchor.MiddleCenter);
		Rect nameRect = drawImage(screenWidth / 2,titleRect.y,(object)"board_c_selectcard",TextAnchor.MiddleCenter);

		int face_mood = 1;
		if(ask_mode == ASK_SELECT_CARD._ASK_ROB_CARD_) {
			face_mood = 3;
		}
		drawImage(nameRect.x - 10,titleRect.y,loadImage("player"+(fromCharid+1)+"_"+face_mood,"charface"),0, 0.8f, TextAnchor.MiddleRight);
		
		int cardWidth = (int) (150 * scale);
		// Starts the row so the scaled cards are centered inside the board image, with a small
		// scaled inset.
		float x = titleRect.x + (titleRect.width - cards.Count * cardWidth) / 2 + 12 * scale;
		for (int i = 0; i < cards.Count; i ++) {
			int j = cards[i];
			if (Button(x + i * cardWidth, titleRect.y + 40, loadImage("card_"+(j+1),"card"))) {
				pressCard(j);
			}
		}
		if(ask_mode == ASK_SELECT_CARD._ASK_HITBACK_CARD_)
		{
			if (Button(titleRect.xMax + 10, titleRect.y - 10,(object)"exit", TextAnchor.UpperRight)) {
				pressX();
			}
		}
	}
	
	private void pressX()
	{
		ViewPlay.delegates.hitBack(-1);
		exitView();
	}
	
	private void pressCard(int cardid)
	{
		switch (ask_mode) {
		case ASK_SELECT_CARD._ASK_HITBACK_CARD_:
			ViewPlay.delegates.hitBack(cardid);
			break;
		case ASK_SELECT_CARD._ASK_ROB_CARD_:
			ViewPlay.delegates.getCurrChar().bufferEvent = cardid;
			ViewPlay.delegates.startSystemBoardEvent(36, ViewPlay.delegates.getCurrChar()._id * 100 + 47, ViewPlay.delegates.getCurrChar()._id, null);
			break;
		}
		exitView();
	}
}
