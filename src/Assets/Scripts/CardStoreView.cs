/*
 * Runs a card shop screen where the current character buys from a stock of twelve cards drawn
 * without repeats and sells owned cards back for half their price. create() attaches one instance
 * to the ViewPlay object on first use. It then calls expireView(), which restocks and resets the
 * selection each time the shop opens. drawView() runs every GUI pass, drawing the stock grid and
 * the scrollable row of owned cards. isBuy says which of the two lists selectedIndex points into,
 * and buy() and sell() repair that selection after changing a list. Leaving through pressX() hands
 * whatever remains in noUseCards back to the game's card buffer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CardStoreView:BasicView
{
    /// <summary>
    /// Each value is also the dialog message index that setSpeakIdx passes to SYSTEM_MSG.msgType,
    /// so the numbers pick the shopkeeper's line.
    /// </summary>
    enum SPEAK_INDEX
    {
        MAY_I_HELP_U = 0,
        CHOSE_CARD = 1,
        PRICE = 2,
        SORRY_NO_MONEY = 3,
        SORRY_NO_SPACE = 4,
        THANKS = 5
    }

    /// <summary>
    /// Width in pixels of one slot in the owned-card row; the stock grid also derives its column
    /// pitch from it: (118 / 2 - 8) * 2 = 102.
    /// </summary>
    private const int card_space = 118;
    /// <summary>
    /// Set in expireView from the current character's allCards; drawn as the scrollable row and
    /// indexed by selectedIndex when isBuy is false.
    /// </summary>
    public List<int> myCards = null;

    public int selectedCard = (int)CARD_ID._CARD_TAIHO_;
    /// <summary>
    /// storeCards is the shop stock; noUseCards comes from the same getNoRepeatCards call, and
    /// buy() removes the same index from both, treating them as parallel lists.
    /// </summary>
    public ArrayList storeCards=null;
    public ArrayList noUseCards=null;
    /// <summary>
    /// Index into storeCards when isBuy is true, otherwise into myCards.
    /// </summary>
    int selectedIndex = 0;
    /// <summary>
    /// isBuy enables the buy button and marks a stock selection; isSale enables the sell button and
    /// is true only when the selected card's price is above zero.
    /// </summary>
    private bool isBuy = true;
    private bool isSale = true;

    private string message = string.Empty;
    private string pointstr = string.Empty;
    private string notForSale = string.Empty;
    private string info = "Get one card from a designated opponent in sight.";
    private Rect dialogFrame = new Rect(24, 40, 190, 120);
    private Rect pointFrame = new Rect(744, 32, 120, 40);
    private Rect infoFrame = new Rect(690, 260, 254, 208);
    private Rect cardsFrame = new Rect(40, 470, 600, 154);
    private Vector2 cardContent = new Vector2(1426, 154);
    private Vector2 cardSize = new Vector2(card_space, 154);
    private Rect pointstrFrame = new Rect(820, 196, 150, 30);
    private int speakIndex=0;
    private Color alphaTintColor = Color.white;
    public CardStoreView()
    {
    }
  
    private static CardStoreView _CardStoreView = null;
    /// <summary>
    /// Returns the instance registered in Awake, or null before the first create() or after the
    /// component is destroyed.
    /// </summary>
    public static CardStoreView delegates()
    {
        return _CardStoreView;
    }

    public static void create()
    {
        if (CardStoreView.delegates() == null)
        {
            // AddComponent runs Awake at once, which sets _CardStoreView, so the delegates() call
            // below finds the new instance.
            ViewPlay.delegates.gameObject.AddComponent<CardStoreView>();
        }
        CardStoreView.delegates().expireView();
    }

    public void expireView()
    {
        // Element 0 of the result is the stock list and element 1 the companion noUseCards list.
        ArrayList tmp = Game.getNoRepeatCards(12, false);
        storeCards = (ArrayList)tmp[0];
        noUseCards = (ArrayList)tmp[1];
       
        myCards = ViewPlay.delegates.getCurrChar().allCards;
        
        selectedIndex = 0;
        // Selection restarts at the first stock card in buy mode; info text is keyed by card id
        // plus one, like the card_N image names.
        selectedCard = (int)storeCards[0];
        info = SYSTEM_MSG.msgType((int)MSG_TYPE.MSG_CARD_INFO, selectedCard + 1); 
        pointstr = SYSTEM_MSG.msgType(9, 9);
        notForSale = SYSTEM_MSG.msgType((int)MSG_TYPE.MSG_DIALOG, 6);
        isBuy = true;
        isSale = true;
        // Starts the greeting, which nextSpeak advances to CHOSE_CARD after 2.4 seconds.
        setSpeakIdx((int)SPEAK_INDEX.MAY_I_HELP_U);
        RootViewController.shareDelegate.admobHide();
        this.enabled = true;
    }

    void Awake()
    {
        image_folder = "cardstore";
        defaultTransition = Transition.Slide2;
        backgroundSrc = "00";
        _CardStoreView = this;
    }

    protected override void OnDestroy()
    {
        _CardStoreView = null;
    }

    /// <summary>
    /// Runs when the view is switched off: calls admobWithSmall, clears the pending board event and
    /// lets the background resume moving.
    /// </summary>
    protected override void OnDisable()
    {
        RootViewController.shareDelegate.admobWithSmall("tr");
        ViewPlay.delegates.happendEvent = EVENT_ID._EVENT_NON_;
        ViewPlay.imgBG.goOnMove();
    }

    public override void drawView()
    {
        // Both values oscillate with time; the first drives the highlight pulse and the card
        // wobble, the second makes the arrows bob by up to 2 pixels.
        float sinVal = Mathf.Cos(Time.timeSinceLevelLoad * 10);
        float cosVal = Mathf.Cos(Time.timeSinceLevelLoad * 40) * 2;

        drawImage(0, 0, "shop_bg");
        if (Button(960, 0, "exit", TextAnchor.UpperRight))
        {
            pressX();
        }

        Label(this.dialogFrame, this.message, Color.black, TextAnchor.MiddleLeft);
        Label(this.pointFrame, Game.numberCommaFormat(ViewPlay.delegates.getCurrChar().cardPoint), Color.black);

        Vector2 cardsPos;
        for (int cnt = 0; cnt < storeCards.Count; cnt++)
        {
            // Four columns 102 px apart and rows 130 px apart; for example cnt 5 lands at (332,
            // 210).
            cardsPos.x = 230 + cnt % 4 * (card_space / 2 - 8) * 2;
            cardsPos.y = 80 + cnt / 4 * 65 * 2;
            if (isBuy && selectedIndex == cnt)
            {
                // Alpha swings between 0 and 1 as the cosine runs from -1 to 1.
                alphaTintColor.a = 0.5f + sinVal * 0.5f;
                drawTintImage(cardsPos.x - 10, cardsPos.y - 10, "shop_card_s2", alphaTintColor);
            }
            Rect rt = drawImage(cardsPos.x, cardsPos.y, loadImage("card_" + ((int)storeCards[cnt] + 1), "card"), 0, 0.85f);
            if (Button(rt))
            {
                if (isBuy && selectedIndex == cnt)
                {
                    // Clicking the card that is already selected does nothing, so the sound and
                    // the info reload are not repeated.
                    continue;
                }

                isBuy = true;
                selectedIndex = cnt;
                selectedCard = (int)storeCards[cnt];
                isSale = ((int)Constants._CARD_PRICE_[selectedCard] > 0);
                info = SYSTEM_MSG.msgType((int)MSG_TYPE.MSG_CARD_INFO, selectedCard + 1);
                playSound("Effect 00002");
            }
        }
        // selectedCard is -1 only after buy() or sell() has emptied both lists, and then no detail
        // panel is drawn.
        if (selectedCard != -1)
        {
            drawImage(690, 116, loadImage("card_" + (selectedCard + 1), "card"), sinVal * 10, 1.0f, TextAnchor.UpperLeft);
            // Picks frame selectedCard from a sheet 4 frames wide with enough rows for every entry
            // of _USEFUL_CARD_; for example 30 entries give 8 rows.
            drawFrameImage(782, 144, loadImage("card_txt"), selectedCard, 4,(int) Mathf.Ceil((float)Constants._USEFUL_CARD_.Length/4));
            int currPoint = (int)Constants._CARD_PRICE_[selectedCard] ;
            if (!this.isBuy)
            {
                // Selling shows half the list price using integer division: a price of 151 shows
                // 75, the same amount sell() pays.
                currPoint /=2;                
            }
            // A zero price shows the not-for-sale text instead of a number.
            if (currPoint == 0)
            {
                Label(this.pointstrFrame, this.notForSale, Color.black, 26, TextAnchor.MiddleLeft);
            }
            else
            {
                Label(this.pointstrFrame, this.pointstr+currPoint, Color.black, 26, TextAnchor.MiddleLeft);
            }
            Label(infoFrame, info, Color.black, TextAnchor.MiddleLeft);
        }
        
        // Content width grows with the owned cards, 118 px each plus a 10 px margin, so the scroll
        // range follows the list.
        this.cardContent.x = this.cardSize.x * myCards.Count + 10;
        BeginScrollView(this.cardsFrame, this.cardContent, this.cardSize);

        for (int cnt = 0; cnt < myCards.Count; cnt++)
        {
            float px = cnt * this.cardSize.x;

            if (!isBuy && selectedIndex == cnt)
            {
                alphaTintColor.a = 0.5f + sinVal * 0.5f;
                drawTintImage(px, 0, "shop_card_s2", alphaTintColor);
            }
            Rect rt = drawImage(px + 10, 10, loadImage("card_" + (myCards[cnt] + 1), "card"), 0, 0.85f);

            if (Button(rt))
            {
                if (!isBuy && selectedIndex == cnt)
                {
                    continue;
                }

                isBuy = false;
                selectedIndex = cnt;
                selectedCard = myCards[cnt];
                isSale = ((int)Constants._CARD_PRICE_[selectedCard] > 0);
                info = SYSTEM_MSG.msgType((int)MSG_TYPE.MSG_CARD_INFO, selectedCard + 1);
                playSound("Effect 00002");
            }
        }
        EndScrollView();

        // scrollPosition.x is zero or negative; the left arrow appears only once the row has been
        // scrolled, and each press moves it back by one card width.
        if (this.scrollPosition.x < 0 && Button(10 + cosVal, 526, "shop_arr2"))
        {
            playSound("Effect 00001");
            this.scrollPosition.x += this.cardSize.x;
        }
        // The right arrow shows while cards lie beyond the frame: with 10 cards the content is
        // 1190 px wide, so it stays until the position reaches 600 - 1190 = -590.
        if (this.scrollPosition.x > this.cardsFrame.width - this.cardContent.x && Button(636 - cosVal, 526, "shop_arr"))
        {
            playSound("Effect 00001");
            this.scrollPosition.x -= this.cardSize.x;
        }
        bool canBuyOrSale = (myCards.Count + storeCards.Count > 0);
        // Sell needs an owned card selected with a nonzero price; buy needs a stock card selected.
        if (Button(680, 504, "shop_w2", canBuyOrSale && (!isBuy && isSale)))
        {
            sell();
        }
        if (Button(820, 504, "shop_w1", canBuyOrSale && isBuy))
        {
            buy();
        }
    }

    private void buy()
    {
        if (selectedCard == -1)
        {
            return;
        }
        // Capacity is checked before points, so a full hand reports no space even when points are
        // also short.
        if (ViewPlay.delegates.getCurrChar().allCards.Count >= RootViewController.shareDelegate.gamedata.cardMax)
        {
            setSpeakIdx((int)SPEAK_INDEX.SORRY_NO_SPACE);
            playSound("Effect 00003");
            return;
        }
        if (ViewPlay.delegates.getCurrChar().cardPoint < (int)Constants._CARD_PRICE_[selectedCard])
        {
            setSpeakIdx((int)SPEAK_INDEX.SORRY_NO_MONEY);
            playSound("Effect 00003");
            return;
        }
        playSound("pay");
        ViewPlay.delegates.getCurrChar().cardPoint -= (int)Constants._CARD_PRICE_[selectedCard];
        ViewPlay.delegates.getCurrChar().buyCard(selectedCard);
        // Both lists lose the same index so that they stay aligned.
        storeCards.RemoveAt(selectedIndex);
        noUseCards.RemoveAt(selectedIndex);
        // Once the stock is empty, the selection switches to the last owned card in sell mode, or
        // to nothing if the character owns no cards.
        if (storeCards.Count == 0)
        {
            isBuy = false;

            if (myCards.Count == 0)
            {
                selectedCard = -1;
                isSale = false;
                return;
            }

            selectedIndex = myCards.Count - 1;
            selectedCard = ViewPlay.delegates.getCurrChar().allCards[selectedIndex];
            isSale = ((int)Constants._CARD_PRICE_[selectedCard] > 0);
        }
        else
        {
            // If the bought card was the last one in the stock, the selection steps back; e.g.
            // buying index 2 of 3 leaves 2 cards and selects index 1. Otherwise the next card
            // slides into the same index.
            if (selectedIndex >= storeCards.Count)
            {
                selectedIndex = storeCards.Count - 1;
                selectedCard = (int)storeCards[selectedIndex];
            }
            else
            {
                selectedCard = (int)storeCards[selectedIndex];
            }
        }
        info = SYSTEM_MSG.msgType((int)MSG_TYPE.MSG_CARD_INFO, selectedCard + 1);
    }

    private void sell()
    {
        if (selectedCard == -1)
        {
            return;
        }
        if ((int)Constants._CARD_PRICE_[selectedCard] == 0)
        {
            return;
        }
        playSound("pay");
        // Pays half the price rounded down, matching the price shown in drawView.
        ViewPlay.delegates.getCurrChar().cardPoint += (int)Constants._CARD_PRICE_[selectedCard] / 2;
        // selectedIndex is an owned-card index here because the sell button is enabled only when
        // isBuy is false.
        ViewPlay.delegates.getCurrChar().throwCard(selectedIndex);
        if (ViewPlay.delegates.getCurrChar().allCards.Count == 0)
        {
            isBuy = false;
            selectedCard = -1;
            isSale = false;
            return;
        }

        // Clamps to the new last card; e.g. selling index 3 of 4 cards leaves 3 and selects index
        // 2, while a middle card is replaced by the one after it.
        if (selectedIndex >= ViewPlay.delegates.getCurrChar().allCards.Count - 1)
        {
            selectedIndex = ViewPlay.delegates.getCurrChar().allCards.Count - 1;
            selectedCard = ViewPlay.delegates.getCurrChar().allCards[selectedIndex];
        }
        else
        {
            selectedCard = ViewPlay.delegates.getCurrChar().allCards[selectedIndex];
        }
        info = SYSTEM_MSG.msgType((int)MSG_TYPE.MSG_CARD_INFO, selectedCard + 1);
    }

    private void pressX()
    {
        playSound("Effect 00003");
        // Inserting at position i keeps the order of noUseCards and places them ahead of the
        // buffer's existing entries.
        for (int i = 0; i < noUseCards.Count; i++)
        {
            int cd = (int)noUseCards[i];
            RootViewController.shareDelegate.gamedata.cardBufferArr.Insert(i, cd);
        }

        exitView();
    }

    private void nextSpeak()
    {
        setSpeakIdx(speakIndex + 1);
    }

    private void setSpeakIdx(int idx)
    {
        speakIndex = idx;
        message = SYSTEM_MSG.msgType((int)MSG_TYPE.MSG_DIALOG, speakIndex);
        // Clears any pending nextSpeak so that an older timer cannot overwrite the new line.
        CancelInvoke();
        switch ((SPEAK_INDEX)idx)
        {
            case SPEAK_INDEX.MAY_I_HELP_U:
                Invoke("nextSpeak", 2.4f);
                break;
            case SPEAK_INDEX.SORRY_NO_MONEY :
            case SPEAK_INDEX.SORRY_NO_SPACE:
                // The sorry lines reset the counter to the greeting index, so the timed nextSpeak
                // moves on to CHOSE_CARD. Lines with no case here get no timer and stay until the
                // next call.
                speakIndex = (int)SPEAK_INDEX.MAY_I_HELP_U;
                Invoke("nextSpeak", 2.4f);
                break;

        }

    }
}
