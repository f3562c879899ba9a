/*
 * Shows the daily login gift board as a BasicView component that lives on ViewPlay's game object,
 * with one static instance. create adds the component if it is missing and calls expireView, which
 * resets the animation state and starts a chain of timers. Each drawView draws one slot per
 * daily-activity day. When a gift is being awarded and today's slot is a random box, it also
 * layers effects by ani_state: the check mark shrinks, box frames step, a shine flickers, and the
 * box contents pop out. Disabling the component destroys it, and OnDestroy clears the static
 * reference.
 */
using UnityEngine;

public class GiftView : BasicView {
	
	private static System.DateTime Feb28 = new System.DateTime(2013,2, 18);  
	private static System.DateTime JanFirst1970 = new System.DateTime (1970, 1, 1);

	private static GiftView _staticView = null;

	// timestamp (milisecond) since jan 1 1970, local time, add +0.5 for creating integer
	public static long getTime(System.DateTime datetime) {
		// Adding 0.5 before the cast rounds to the nearest millisecond, e.g. 1.6 ms gives 2 rather
		// than 1.
		return (long)((datetime - JanFirst1970).TotalMilliseconds  + .5);
	}
	/// <summary>
	/// A DateTime tick is 100 ns, so each millisecond is 10,000 ticks from the 1970 base; values
	/// above 30,000,000,000,000 are reset to 0, which gives 1 Jan 1970.
	/// </summary>
	public static System.DateTime getDateTime(long milliseconds) {
		if(milliseconds >30000000000000L){
			EncryptedPlayerPrefs.GetString("giftDate","0");milliseconds=0;
		}
		return new System.DateTime (milliseconds*10000 + JanFirst1970.Ticks  );
	}

	/// <summary>
	/// LoginData.giftDate holds milliseconds since 1970, and the gift is available once today's
	/// midnight is later than that time; a non-numeric value makes long.Parse throw.
	/// </summary>
	public static bool isGiftAvailable() {
		long today = long.Parse(LoginData.giftDate);
		System.DateTime giftTime = getDateTime(today);
		return System.DateTime.Today > giftTime;
	}

	public static GiftView delegates() {
		return _staticView;
	}
	
	protected override void OnDestroy() {
		GiftView._staticView = null;
	}

	/// <summary>
	/// Disabling the view destroys the component, and that clears _staticView, so the next create
	/// builds a new instance.
	/// </summary>
	protected override void OnDisable() {
		Destroy(this);
	}

	public static void create(string giftid) {
		if (delegates() == null) {
			ViewPlay.delegates.gameObject.AddComponent<GiftView>();
		}
		delegates().expireView(giftid);
	}

	void Awake() {
		_staticView = this;
		image_folder = "daily";
		defaultTransition = Transition.ZoomInBackground;
	}

	string daily_giftid=null;
	public static long networkTime;
	void expireView(string giftid) {
		// An empty id becomes null, which turns off the award path: no box animation and a visible
		// close button.
		daily_giftid=(giftid==string.Empty)?null:giftid;
		ani_scale=3.0f;
		ani_state = -1;
		ani_shine = 0;
		ani_box=0;
		// A zero width makes drawView capture the awarded slot's rect again on its next pass.
		imgGiftBoard.width = 0;
		this.enabled = true;
		// After 0.5 s, timer_check runs every 0.05 s; each stage of the chain cancels itself and
		// schedules the next one.
		InvokeRepeating("timer_check", 0.5f, 0.05f);
	}

	private int ani_state = 0;
	private float ani_scale = 3.0f;
	private int ani_shine = 0;
	private int ani_box = 0;
	private string box_id = null;
	private Rect imgGiftBoard;
	private Rect wholeScreen=new Rect(0, 0, Screen.width, Screen.height);
	private Color color_mask = new Color(0.0f, 0.0f, 0.0f, 0.3f);
	public override void drawView() {
		wholeScreen.x = -frameAdjust.x;
		wholeScreen.y = -frameAdjust.y;
		Rect rectClose=drawImage(480, 320, "loginPrize_bg1",TextAnchor.MiddleCenter);
    	int i = 0,n;
		// Slots are laid out by column i/3 and row i%3, e.g. i=4 lands at x 90+398=488 and y
		// 120+144=264; keys are assumed to be "day0" to "day{n-1}".
		for(n = (int)Activity.dailyActivity.Keys.Count;i<n ;i++){
			string item=Activity.dailyActivity["day"+i]+"";
			Rect rect=drawItem(i, 90 + (i / 3) * (9+389),120+  (i%3)*144, item);
			// Only drawItem's rect for today's awarded random box is non-zero, so imgGiftBoard
			// anchors every animation stage.
			if (imgGiftBoard.width == 0 && rect.width!=0f) imgGiftBoard = rect;
		}
		if (imgGiftBoard.width != 0) {
		    // Stages add up, so each higher ani_state also draws the layers of the lower ones.
		    switch (ani_state) {
		    case 0:
		        animation_check();
		        break;
		    case 1:
		        animation_check();
		        animation_giftbox();
		        break;
		    case 2:
		        animation_check();
		        animation_giftbox();
		        animation_shine();
		        break;
		    case 3:
		        animation_check();
		        animation_giftbox();
		        animation_shine();
		        animation_pop_gift();
		        break;
		    }
		}
		if(daily_giftid==null && Button(rectClose.xMax+10,rectClose.y-10, loadImage("achievements_x","achievement"),TextAnchor.UpperRight)){
			playSound("Effect 00003");
			exitView();
		}
	}

    /// <summary>
    /// Maps a gift id to its picture name: "R-B" gives "loginPrize_gift_b", "R" gives the coin,
    /// "C-0" gives "card_1", "M-n" gives the mapStr name, and unknown kinds give null.
    /// </summary>
    string parseGiftPic(string item_name, string item_id) {
        string light_sfx = null;
        if (item_name.StartsWith("R-")) {
            var chars = item_id.ToCharArray();
            // Offsets the first code letter from 'A' to 'a'; the code must start with an uppercase
            // letter to get a letter back.
            var jj = ((int)'a' + ((int)chars[0] - ('A')));    // convert into lower-case
            light_sfx = "loginPrize_gift_" + (char)jj ;
        }
        else if(item_name=="R")
            light_sfx = "loginPrize_coin";
        else if (item_name.StartsWith("C-"))
            light_sfx = "card_" + (int.Parse(item_id) +1);
        else if (item_name.StartsWith("M-"))
            light_sfx = "loginPrize_" + Constants.mapStr[int.Parse(item_id)];
        else if (item_name.StartsWith("TL-")) {
            if (item_id == "DO")
                light_sfx = "loginPrize_dice_odd";
            if (item_id == "DE")
                light_sfx = "loginPrize_dice_double";
        }
        return light_sfx;
    }

    /// <summary>
    /// item has the form "&lt;id&gt;x&lt;amount&gt;", with an amount of 1 when none is given, and
    /// the id has the form "&lt;kind&gt;-&lt;code&gt;".
    /// </summary>
    Rect drawItem(int i,int x, int y, string item) {
        Rect rect = drawImage(x, y, "loginPrize_bg2");
        drawFrameImage(x + 126, y + 16, "loginPrize_days", i + 1, 1, 7);
        // get gift from dictionary
        string[] tokens = item.Split(new char[] { 'x' });
        string gift_id = tokens[0];
        string gift_amount = (tokens.Length == 2) ? tokens[1]: "1";
        // get gift light effect image
        string[] code = gift_id.Split(new char[] { '-' });
        string gift_item = code[0];
        string gift_code = (code.Length == 2) ? code[1] : null;

        string light_sfx = parseGiftPic(gift_id,gift_code);
        Texture2D picture=loadImage(light_sfx, image_folder);

        if (light_sfx != null && light_sfx.StartsWith("card_"))
            picture = loadImage(light_sfx, "card");
        drawImage(x + 24, y + 33, picture);


        // get gift amount
        Texture2D image_number = loadImage("loginPrize_num");
        drawText(new Vector2(x+127, y+ 88), new Vector2(11f, 1f), -4, ":" + gift_amount, image_number, 48);

        // While a gift is awarded, a random box today keeps the claim button hidden and hands its
        // lowercased code to the box animation; any other gift today gets a claim button that
        // closes the view.
        if (i == Activity.daily_day && daily_giftid!=null) {
            if (gift_id.StartsWith("R-")) {
                box_id = gift_code.ToLower();
                return rect;
            }
            if (Button(x + 245, y + 76, "loginPrize_btn1")) {
                playSound("Effect 00049");
                exitView();
            }
        }
        else if (i <= Activity.daily_day) {
            drawImage(x + 245, y + 76, "loginPrize_check");
        }
        else {
            drawImage(x + 245, y + 76, "loginPrize_btn2");
        }

		// All other slots return an empty rect, which drawView ignores.
		rect.width = rect.height = rect.x = rect.y = 0f;
        return rect;
    }

    /// <summary>
    /// ani_scale falls by 0.25 per tick from 3.0, reaching 1.0 after 8 ticks, and then the box
    /// stage starts every 0.2 s.
    /// </summary>
    void timer_check() {
        ani_state = 0;
        if (ani_scale > 1.0f)
            ani_scale -= 0.25f;
        if (ani_scale <= 1.0f) {
            ani_scale = 1.0f;

            CancelInvoke("timer_check");
            InvokeRepeating("timer_giftbox", 0.2f, 0.2f);
        }
    }

    /// <summary>
    /// ani_box counts frames 1 to 4; at 4 the shine repeats every 0.25 s after 0.3 s, and the
    /// contents pop once after 0.5 s.
    /// </summary>
    void timer_giftbox() {
        ani_state = 1;
        ani_box++;
        if (ani_box == 4) {
            CancelInvoke("timer_giftbox");
            InvokeRepeating("timer_shine", 0.3f, 0.25f);
            Invoke("timer_pop_gift", 0.5f);
        }
    }

    void timer_shine() {
        // Only state 1 moves up to 2, so a shine tick after the pop never lowers state 3;
        // ani_shine alternates between frames _1 and _2.
        if (ani_state == 1) ani_state = 2;
        ani_shine++;
        ani_shine %= 2;
    }

    void timer_pop_gift() {
        ani_state = 3;
    }

    void animation_check() {
        drawImage(imgGiftBoard.x + 245 + 56, imgGiftBoard.y + 76 + 26, "loginPrize_check", 0, ani_scale, TextAnchor.MiddleCenter);
    }
    void animation_giftbox() {
        fillRect(wholeScreen, color_mask);
        string image_id = string.Format("loginPrize_gift_{0}_{1}", box_id , ani_box);
        imggift = drawImage(480, 544, image_id, TextAnchor.LowerCenter);
    }
    void animation_shine() {
        drawImage(imggift.center.x, imggift.center.y + 40, "loginPrize_effect1_" + (ani_shine + 1), TextAnchor.LowerCenter);
    }

    Rect imggift;
    void animation_pop_gift() {
        drawImage(imggift.center.x, imggift.center.y - 63, "loginPrize_effect2", TextAnchor.LowerCenter);

        string[] gift_array = daily_giftid.Split(new char[] { ',' });
        int j = 0;
        // Gifts are spread around the box centre in steps of 160: three gifts land at 0, -160 and
        // +160, and two gifts at -80 and +80.
        float currentX = (gift_array.Length % 2 == 0) ? -0.5f : 0;
        foreach (string gift_component in gift_array) {
            // get gift from dictionary
            string[] tokens = gift_component.Split(new char[] { 'x' });
            string gift_id = tokens[0];
            string gift_amount = (tokens.Length == 2) ? tokens[1] : "1";

            // get gift light effect image
            string[] code = gift_id.Split(new char[] { '-' });
            string gift_code = (code.Length == 2) ? code[1] : null;

            string light_sfx = parseGiftPic(gift_id,gift_code);
            j++;

            // adjust light effect image location to new offset for draw
            const int GIFT_WIDTH = 160;
            var offset = currentX*GIFT_WIDTH;
            // The position still advances for a gift with no picture, so the spacing of the other
            // gifts does not change.
            if (currentX < 0) currentX += j; else currentX = -currentX - 1;
            if (light_sfx == null) continue;

            // draw light effect in the background
            Texture2D picture = loadImage(light_sfx, image_folder);
            if (light_sfx.StartsWith("card_"))
                picture = loadImage(light_sfx, "card");

            drawImage(imggift.center.x + offset, imggift.center.y - 100, picture, TextAnchor.MiddleCenter);
            // get gift amount
            if (gift_amount == "1") continue;
            Texture2D image_number = loadImage("loginPrize_num");
            drawText(new Vector2(imggift.center.x + offset + 40, imggift.center.y - 100), new Vector2(11f, 1f), -4, ":" + gift_amount, image_number, 48);
        }

        // While the contents are shown, tapping anywhere on the screen closes the view.
        if (Button(wholeScreen)) exitView();
    }
}
