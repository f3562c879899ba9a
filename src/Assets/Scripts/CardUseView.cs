/*
 * Shows the current character's cards for use, or, when the hand holds more than cardMax, makes
 * the player discard until it fits. create() attaches one instance to the ViewPlay object, and
 * expireView() takes the card list and selects its first card each time the view opens.
 * selectCard() fills the detail text and moves the map's select point to the building under the
 * character, or to the character itself. It also decides from that building whether the OK button
 * is enabled. exit() has ViewPlay run conti_go_state_check half a second later; choose() leaves
 * without it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CardUseView:BasicView
{
    private const int card_space = 120;
    public List<int> cards;

    int selectedIndex;
    public int selectedCard = (int)CARD_ID._CARD_TAIHO_;
    bool isDiscard;
    private bool usable;
    private bool usingcard;

    private string info = "May I help you?";
    private Rect infoFrame = new Rect(406, 144, 340, 216);

    private Color alphaTintColor = Color.white;
    private Rect cardsFrame = new Rect(50, 470, 840, 154);
    /// <summary>
    /// Initial width fits 12 cards; drawView recomputes it from cards.Count on every pass.
    /// </summary>
    private Vector2 cardContent = new Vector2(card_space * 12, 154);
    private Vector2 cardSize = new Vector2(card_space, 154);

    private Rect LeftArrBtnFrame = new Rect(40, 526, -30, 44);
    private int ani_count = 0;
    public CardUseView()
    {
    }
    
    private static CardUseView _CardUseView = null;
    public static CardUseView delegates()
    {
        return _CardUseView;
    }

    public static void create()
    {
        if (CardUseView.delegates() == null)
        {
            ViewPlay.delegates.gameObject.AddComponent<CardUseView>();
        }
        CardUseView.delegates().expireView();
    }

    public void expireView()
    {
        cards = ViewPlay.delegates.getCurrChar().allCards;
        // Having more cards than cardMax switches the screen into discard mode, which hides the
        // OK, exit and store buttons.
        isDiscard = cards.Count > RootViewController.shareDelegate.gamedata.cardMax;
        selectCard(0);
        this.enabled = true;
    }

    void Awake()
    {
        image_folder = "cardstore";
        defaultTransition = Transition.Slide2;
        backgroundSrc = "00";
        _CardUseView = this;
    }

    protected override void OnDestroy()
    {
        _CardUseView = null;
    }

    protected override void OnDisable()
    {
    }

    /// <summary>
    /// Points the view at the character's current card list again and does nothing when no view
    /// exists.
    /// </summary>
    public static void reloadCards()
    {
        if (CardUseView.delegates() != null)
        {
            CardUseView.delegates().cards = ViewPlay.delegates.getCurrChar().allCards;
        }
    }

    private void exit()
    {
        exitView();
        ViewPlay.delegates.Invoke("conti_go_state_check", 0.5f);
    }

    /// <summary>
    /// Closes with the Slide3 transition and has the character announce the chosen card; it does
    /// not call exit(), so conti_go_state_check is not scheduled here.
    /// </summary>
    private void choose()
    {
        exitViewWithAnimation(Transition.Slide3);
        ViewPlay.delegates.getCurrChar().sayUseCardName(selectedCard);
    }

    private void selectCard(int i)
    {
        selectedIndex = i;
        selectedCard = cards[i];
        info = SYSTEM_MSG.msgType((int)MSG_TYPE.MSG_CARD_INFO, selectedCard + 1);
        
        // usingcard is true when the selected hyping card matches the character's state
        // (isDriveMoto with HYPING_2, isDriveCar with HYPING_1, isOneStep with HYPING); drawView
        // then overlays card_use_tx.
        usingcard = ((ViewPlay.delegates.getCurrChar().isDriveMoto()&&selectedCard==(int)CARD_ID._CARD_HYPING_2_) 
            || (ViewPlay.delegates.getCurrChar().isDriveCar()&&selectedCard==(int)CARD_ID._CARD_HYPING_1_ ) 
            || (ViewPlay.delegates.getCurrChar().isOneStep() && selectedCard == (int)CARD_ID._CARD_HYPING_));

        // The building at the character's position drives both the map highlight and the usability
        // rules below; null means there is no building there.
        BuildData buildData = ViewPlay.imgBG.getBuildData(ViewPlay.delegates.getCurrChar().currPos);
        if (buildData == null)
        {
            ViewPlay.imgBG.selectPoint.x = ViewPlay.delegates.getCurrChar().currPos.x;
            ViewPlay.imgBG.selectPoint.y = ViewPlay.delegates.getCurrChar().currPos.y;
        }
        else
        {
            ViewPlay.imgBG.selectPoint.x = buildData.buPos.x;
            ViewPlay.imgBG.selectPoint.y = buildData.buPos.y;

        }
        // Cards start usable and each case below can only clear the flag, so cards not listed stay
        // usable.
        usable = true;
        switch ((CARD_ID)selectedCard)
        {
            case CARD_ID._CARD_RELEASE_ :
                // RELEASE needs a stickState other than -1 or a carried bomb.
                if (ViewPlay.delegates.getCurrChar().stickState() == -1&&!ViewPlay.delegates.getCurrChar().withBomb)
                {
                    usable = false;
                }
                break;
            // CHANGE_BUILD needs an owned building whose buType and floor are both nonzero.
            case CARD_ID._CARD_CHANGE_BUILD_: if (buildData == null || buildData.buOwner == -1 || buildData.buType == 0 || buildData.buFloor == 0)
                {
                    usable = false;
                }
                break;
            case CARD_ID._CARD_BUY_LAND_:
                // BUY_LAND needs a building owned by another player whose total worth the
                // character's money covers; e.g. a worth of 5000 against 4000 money disables it.
                if (buildData == null || buildData.buOwner == -1 || buildData.buOwner == ViewPlay.delegates.getCurrChar()._id || buildData.getTotalWorth() > ViewPlay.delegates.getCurrChar().money)
                {
                    usable = false;
                }
                break;
            case CARD_ID._CARD_SALE_:
                // SALE needs another player's building whose buType is not 1.
                if (buildData == null || buildData.buOwner == -1 || buildData.buOwner == ViewPlay.delegates.getCurrChar()._id || buildData.buType == 1)
                {
                    usable = false;
                }
                break;
            case CARD_ID._CARD_T_SALE_:
                if (buildData == null || buildData.buOwner == -1)
                {
                    usable = false;
                }
                break;
            case CARD_ID._CARD_SWITCH_LAND_:
			case CARD_ID._CARD_SWITCH_BUILD_:
                // Both switch cards need a building owned by the current character.
                if (buildData == null || buildData.buOwner == -1 || buildData.buOwner != ViewPlay.delegates.getCurrChar()._id)
                {
                    usable = false;
                }
                break;
            case CARD_ID._CARD_HYPING_:
                if (buildData == null)
                {
                    usable = false;
                }
                break;
            case CARD_ID._CARD_REVENGE_:
            case CARD_ID._CARD_IMPUTE_:
            case CARD_ID._CARD_GUILTY_FREE_:
            case CARD_ID._CARD_FREE_:
			case CARD_ID._CARD_INSURANCE_:
                // These cards are never usable from this screen, so OK stays disabled for them.
                usable = false;
                break;
        }
    }

    public override void drawView()
    {
        float sinVal = Mathf.Cos(Time.timeSinceLevelLoad * 10);
        float cosVal = Mathf.Cos(Time.timeSinceLevelLoad * 40) * 2;

        this.cardContent.x = this.cardSize.x * this.cards.Count;
        
        Rect bdFrame=drawImage(480, 320, "card_use_board", TextAnchor.MiddleCenter);
        // Frame 1 of the two-frame title is shown in discard mode, frame 0 otherwise.
        drawFrameImage(480, 60, loadImage("card_use_word"), isDiscard ? 1 : 0, 1, 2);
        drawImage(240, 166, loadImage("card_" + (selectedCard + 1), "card"), sinVal * 10, 1.1f);
        
        drawFrameImage(194, 354, loadImage("card_txt"), selectedCard, 4, (int)Mathf.Ceil((float)Constants._USEFUL_CARD_.Length / 4));
        Label(this.infoFrame, info, Color.black, 28);
        if (isDiscard)
        {
            if (Button(502, 370, "discard"))
            {
                playSound("Effect 00013");
                cards.RemoveAt(selectedIndex);
                // Removing the last card steps the index back; selectCard runs only while an index
                // remains.
                if (cards.Count <= selectedIndex)
                {
                    selectedIndex--;
                }
                if (selectedIndex >= 0)
                {
                    selectCard(selectedIndex);
                }
                // If the remaining row no longer reaches the right edge of the visible area, the
                // row scrolls back by one card so that no empty gap shows.
                if (cards.Count * cardSize.x < Mathf.Abs(this.scrollPosition.x) + this.cardsFrame.width)
                {
                    this.scrollPosition.x += this.cardSize.x;
                }
                // Then the row scrolls left until the selected card's right edge is inside the
                // frame; e.g. index 7 ends at 960 px, beyond an unscrolled 840 px frame, so one
                // 120 px step is taken.
                while ((selectedIndex + 1) * cardSize.x > Mathf.Abs(this.scrollPosition.x) + this.cardsFrame.width)
                {
                    this.scrollPosition.x -= this.cardSize.x;
                }
                // Discarding ends once the hand fits; e.g. 12 cards with a cardMax of 10 need two
                // discards.
                if (cards.Count <= RootViewController.shareDelegate.gamedata.cardMax)
                {
                    exit();
                }
            }
        }
        else
        {
			switch (MySettings.APP_SALE_MODE) {
				case SALE_MODE.NORMAL_MODE:
				case SALE_MODE.NOAD:
				case SALE_MODE.JMODE1:
				case SALE_MODE.JMODE2:
				case SALE_MODE.JMODE3:
				case SALE_MODE.JMODE4:
				case SALE_MODE.JMODE5:
				case SALE_MODE.JMODE6:
				case SALE_MODE.CHINESE:
				case SALE_MODE.UMODE:
				// ani_count counts passes from 0 to 300 and then wraps; passes 250-260 and 290-300
				// scale the store button to 1.1, giving two short pulses per cycle.
				ani_count++;
				if (ani_count > 300) {
					ani_count = 0;
				}
				float scl = 1;
				if ((ani_count >= 250 && ani_count <= 260)
					|| (ani_count >= 290 && ani_count <= 300)) {
					scl = 1.1f;
				}
				if (Button (bdFrame.xMax - 90, bdFrame.y + 390, loadImage ("scard_btn3", "store"), TextAnchor.MiddleCenter, scl)) {
					playSound ("Effect 00003");
					ConsumeCardStoreView.create ();
				}
				break;
			}
            if (Button(960, 0, "exit", TextAnchor.UpperRight))
            {
                OnPressKeyBack();
            }
            if (Button(502, 370, "ok", usable))
            {
                choose();
            }
        }
        if (this.scrollPosition.x < 0 && Button(10 + cosVal, 526, "shop_arr2"))
        {
            playSound("Effect 00001");
            this.scrollPosition.x += this.cardSize.x;
        }
        // The right arrow sits at x 916 because this frame is 840 px wide.
        if (this.scrollPosition.x > this.cardsFrame.width - this.cardContent.x && Button(916 - cosVal, 526, "shop_arr"))
        {
            playSound("Effect 00001");
            this.scrollPosition.x -= this.cardSize.x;
        }

        if(usingcard){
            drawImage(101,203,"card_use_tx");
        }

        
       
        BeginScrollView(this.cardsFrame, this.cardContent, this.cardSize);

        for (int cnt = 0; cnt < cards.Count; cnt++)
        {
            float px = cnt * this.cardSize.x;
            if (selectedIndex == cnt)
            {
                alphaTintColor.a = 0.5f + sinVal * 0.5f;
                drawTintImage(px, 0, "shop_card_s2", alphaTintColor);
            }
            Rect rt = drawImage(px + 10, 10, loadImage("card_" + (cards[cnt] + 1), "card"), 0, 0.85f);
            // The selected card gets no button, so clicking it again does nothing.
            if (selectedIndex != cnt && Button(rt))
            {
                selectCard(cnt);
                playSound("Effect 00002");
            }
        }
        EndScrollView();
    }
    
    public override void OnPressKeyBack()
    {
        playSound("Effect 00003");
        exit();
    }
}
