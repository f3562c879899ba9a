/*
 * Debug overlay that draws a grid of labelled buttons for changing the running game. It can toggle
 * AI for the current character, advance the day, give any useful card, and add or remove cash or
 * bank money. Every button after the first gets its position from a running index that fills
 * columns top to bottom. Changes go straight to the current Char or the shared gamedata, and
 * MainInfoView is then told to refresh.
 */
using UnityEngine;
using ex2D;

public class DebugView : BasicView {
	private static DebugView _DebugView = null;
	public static DebugView delegates() { return _DebugView; }
	public static void create() {
		if (delegates() == null) ViewPlay.delegates.gameObject.AddComponent<DebugView>();
		delegates().expireView();
	}

	Rect labelRect = new Rect(0, 0, 110, 50);
	int font = 22;

	public void expireView() {
		enabled = true;
	}
	
	protected override void OnDestroy() {
		_DebugView = null;
	}

	void Awake () {
		backgroundSrc = "00";
		defaultTransition = Transition.FADE_OUT;
		_DebugView = this;
	}

	public override void drawView() {
		int index = 0;

		Rect frame = labelRect;
		int step = (int)labelRect.height + 5;
		// step is 50 + 5 = 55, so COLUMN is 640 / 55 = 11 rows per column.
		int COLUMN = 640 / step;

		BorderLabel(frame, "use AI", TextAnchor.MiddleLeft, Color.white, Color.black);
		if (Button(frame)) {
			Char pc = ViewPlay.delegates.getCurrChar();
			if (pc != null) { 
				// Turning AI off clears both flags. Turning it on is refused for a character where
				// isRealAI() is true.
				if (pc.useAI) { 
					pc.isAI = false;
					pc.useAI = false;
				} else { 
					if (!pc.isRealAI()) {
						pc.isAI = true;
						pc.useAI = true;
					} 
				}
			}
		}
		index ++;
		frame.x = labelRect.x + (labelRect.width + 2) * (index / COLUMN);
		// The column is index/11 and the row is index%11. For example, index 12 is placed at (112,
		// 52).
		frame.y = labelRect.y + (labelRect.height + 2) * (index % COLUMN);
		BorderLabel(frame, "Add day", TextAnchor.MiddleLeft, Color.white, Color.black);
		if (Button(frame)) { 
			// Adds one step for every id in playTurnIds, so round moves forward one full cycle of
			// turns.
			RootViewController.shareDelegate.gamedata.round += RootViewController.shareDelegate.gamedata.playTurnIds.Count;
			RootViewController.shareDelegate.gamedata.roundCount ++;
			MainInfoView.delegates().updateRound();
		}

		index ++;

		// draw cards
		for (int i=0;i<Constants._USEFUL_CARD_.Length;i++) {
			int cardid = Constants._USEFUL_CARD_[i];
			frame.x = labelRect.x + (labelRect.width + 2) * (index / COLUMN);
			frame.y = labelRect.y + (labelRect.height + 2) * (index % COLUMN);
			string title = SYSTEM_MSG.msgType(23, cardid);
			BorderLabel(frame, title, TextAnchor.MiddleLeft, Color.white, Color.black);

			if (Button(frame)) {
				Char pc = ViewPlay.delegates.getCurrChar();
				if (pc != null) {
					// Cards are only given while the hand is below cardMax. The card is then taken
					// out of the buffer and the card button is updated.
					if (pc.allCards.Count < RootViewController.shareDelegate.gamedata.cardMax) {
						pc.buyCard(cardid);
						Game.removeBufferCard(cardid);
						MainInfoView.delegates().enableCard = ViewPlay.delegates.getCurrChar().allCards.Count > 0;
					}
				}
			}
			index ++;
		}

		string[] titles_charinfo = new string[] { "cash+1W", "cash-1W", "bank+1W", "bank-1W", "cash+100W", "bank+100W" };
		for (int i=0;i<titles_charinfo.Length;i++) {
			frame.x = labelRect.x + (labelRect.width + 2) * (index / COLUMN);
			frame.y = labelRect.y + (labelRect.height + 2) * (index % COLUMN);
			BorderLabel(frame, titles_charinfo[i], TextAnchor.MiddleLeft, Color.white, Color.black);

			if (Button(frame)) {
				Char pc = ViewPlay.delegates.getCurrChar();
				if (pc != null) {
					switch (i) {
					case 0: pc.money = Game.plusInt(pc.money, 10000); break;
					// Subtractions are floored at 0 after Game.plusInt.
					case 1: pc.money = Game.plusInt(pc.money, -10000); if (pc.money < 0) pc.money = 0; break;
					case 2: pc.bank = Game.plusInt(pc.bank, 10000); break;
					case 3: pc.bank = Game.plusInt(pc.bank, -10000); if (pc.bank < 0) pc.bank = 0; break;
					case 4: pc.money = Game.plusInt(pc.money, 1000000); break;
					case 5: pc.bank = Game.plusInt(pc.bank, 1000000); break;
					}
					MainInfoView.delegates().updateCharInfo();
				}
			}
			index ++;
		}
	
		// back
		if (Button(960, 640, "exit", TextAnchor.LowerRight)) {
			exitView();
		}
	}
}
