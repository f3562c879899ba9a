/*
 * Animates one thrown die. expireView stores the die's id and value and places it at the centre of
 * PlayDiceView's screen. initDice randomizes its landing height and starting rotation, and
 * readyRollDice schedules rollDice 60 times a second. The die follows a parabolic arc that bounces
 * three times, then snaps upright at full size and notifies PlayDiceView. The file also holds
 * string constants for ad video types, upload data keys, request API names and login statuses,
 * plus a lazily loaded key=value string table.
 */
using UnityEngine;
using System.Collections;

public class Dice : MonoBehaviour {
	public int diceId;
	public int dice;
	int rollangle;
	int rollsp1;
	int rollsp2;
	int diceBump;
	CGPoint diceOrigin;
	float finalY;
	float diceV0;
	float g;
	float Vx;
	public CGPoint center;
	public float diceScale;
	public float diceAngle;

	/// <summary>
	/// Horizontal speed per diceId, indexed 0–4, so diceId must stay within that range or initDice
	/// throws.
	/// </summary>
	public static float[] play_dice_vx = new float[]{-12f, 9f, -3f, -12f, -45f};
	public static float play_dice_vy = 10f;
	public static float play_dice_g = 0.9f;
	public static float play_dice_final_dy = 20f;
	public static float play_dice_bomb_dy = 6f;
	public static float play_dice_xspc = 402f;

	public void expireView(int _diceId, int _dice){
		diceId = _diceId;
		dice = _dice;
		diceOrigin = CGPoint.CGPointMake(PlayDiceView.delegates().screenWidth/2, PlayDiceView.delegates().screenHeight/2);
		initDice();
	}

	public void initDice(){
		float diceHeight = 176f;
		// rand.Next(8)+7 gives 7..14, so the landing line sits 0.7 to 1.4 die heights (123.2 to
		// 246.4) above the bottom edge.
		finalY = PlayDiceView.delegates().screenHeight - diceHeight*(Constants.rand.Next(8)+7)*0.1f;
		diceBump = 0;
		rollsp1 = 0;
		rollsp2 = 0;
		// One of four starting orientations, a multiple of 90 negated through Constants.radians.
		rollangle = Constants.rand.Next(4);
		diceV0 = play_dice_vy;
		g = play_dice_g;
		Vx = play_dice_vx[diceId]*0.8f;
		float startAngle = -Constants.radians(90*rollangle);
		diceScale = 0.3f;
		diceAngle = startAngle;
		center = diceOrigin;
	}

	public void readyRollDice(){
		rollsp1 = 0;
		// First tick comes after 0.1, 0.12 or 0.14 s so dice start out of step; ticks then repeat
		// every 1/60 s until CancelInvoke.
		InvokeRepeating("rollDice", 0.1f + 0.02f*Constants.rand.Next(3), 1f/60f);
	}

	/// <summary>
	/// rollsp1 counts ticks and rollsp2 holds the tick of the last bounce, so dt is ticks since
	/// that bounce. Height above the base is v·dt − g·dt² with v = g·diceV0. The first arc uses
	/// 9·dt − 0.9·dt², peaking at 22.5 when dt is 5.
	/// </summary>
	public void rollDice(){
		if( center.y > finalY ){
			diceBump++;
			// Integer division: a bounce 20 ticks after the last one gives 20/2 = 10; a next one
			// after 13 ticks gives 13/4 = 3. Each rebound is therefore lower.
			diceV0 = (rollsp1 - rollsp2)/(2*diceBump);
			rollsp2 = rollsp1;
		}
		rollsp1++;
		// The third bounce ends the throw: the die rests 20 below finalY, at full scale and zero
		// angle, and the repeating calls stop.
		if( diceBump > 2 ){
			center.x += Vx/(diceBump+1);
			center.y = finalY + play_dice_final_dy;
			diceScale = 1f;
			diceAngle = 0f;
			PlayDiceView.delegates().endOfDice();
			CancelInvoke();
		}
		else{
			float baseY = diceBump == 0 ? diceOrigin.y : finalY;
			// Rotation slows after each bounce (−15 per tick, then about −11.5, then about −10),
			// cycling every 24 ticks; horizontal drift is likewise divided by bounces + 1.
			float rotateStep = -15f/(1f + 0.3f*diceBump);
			float v = g*diceV0;
			float dt = rollsp1 - rollsp2;
			center.x += Vx/(diceBump+1);
			center.y = baseY - (v*dt - g*dt*dt);
			// Scale grows 0.02 per tick from 0.3, reaching 1.0 at tick 35 and holding there.
			diceScale = rollsp1 > 35 ? 1f : 0.3f + 0.02f*rollsp1;
			diceAngle = rotateStep*(rollsp1 % 24);
		}
	}
}

public class ADVEDIO_TYPE {
	public const string ADVEDIO_TYPE_POPULAR = "popular";
	public const string ADVEDIO_TYPE_BROKEN = "broken";
	public const string ADVEDIO_TYPE_DESTINY = "destiny";
}
public class UPLOAD_DATA_INDEX {
	public const string TYPE_TOKEN = "token";
	public const string TYPE_COIN = "coin";
	public const string TYPE_TICKETS = "ticket";
	public const string TYPE_TOOLS = "tools";
	public const string TYPE_VEHICLE = "vehicle";
	public const string TYPE_CHARS = "unlockchar";
	public const string TYPE_CCARDS = "consumercard";
	public const string TYPE_GCARDS = "glorycard";
	public const string TYPE_SUITS = "suit";
	public const string TYPE_INAPP = "inapp";
	public const string TYPE_ACHIEVE = "achieve";
	public const string TYPE_LOG = "log";
	public const string TYPE_ALL = "all";
	public const string TITLE_IAP_CONSUME = "consume";
	public const string TITLE_IAP_NONCONSUME = "nonconsume";
}

public class REQUEST_API {
	public const string VEDIO = "getADViewCount";
	public const string PUSH = "addPushDevice";
	public const string SHOP_LIST = "getStoreList";
	public const string SHOP_BUY = "buyItem";
	public const string SHOP_USE = "consumeItem";
	
	public const string DAILY_CHECK = "getTicket";
	
	public const string GAMEACT_GET_LIST = "CollectEvent/getEventList";
	public const string GAMEACT_MONTH_AVAILABLE = "CollectEvent/getEvent";
	public const string GAMEACT_ADD_COLLECT = "CollectEvent/gainGoods";
	public const string GAMEACT_GET_REWARD = "CollectEvent/redeemGoods";
	public const string GAMEACT_ADD_COLLECT_CHAR = "SecretChar";
	
	public const string ACT_GET_LIST = "getActivityList";
	public const string ACTGIFT_GET_LIST = "getGiftList";
	public const string ACTGIFT_GET_GIFT = "getGift";
	
	public const string CHECK_LOGIN = "checkLogin";
	public const string CHECK_SAID = "checkSAID";
	public const string CHECK_SID = "checkSID";
	public const string GET_SID = "getSID";
	
	public const string RECORD_DOWNLOAD = "downloadRecord";
	public const string RECORD_UPLOAD = "uploadRecord";
	public const string GAME_DOWNLOAD = "downloadGame";
	public const string GAME_UPLOAD = "uploadGame";
	public const string IAP_LOST = "orderLost";
	public const string IAP_UPLOAD = "orderInsert";
	public const string IAP_CHECK = "orderCheck";
	
	public const string COIN_LOG = "passMapLog";
	
	public const string TAPJOY_LOG = "tapjoyLog";
	public const string METAPS_LOG = "metapsLog";
	public const string JSADWAY = "getPoint";
	public const string TAPJOY = "getCoin";
	
	public const string GET_VERSION = "getVersion";
	public const string GET_NOTICE = "getBoardNotice";
	public const string GET_SHOW_BUTTON = "getShowButton";
	
	static Hashtable myString = null;
	/// <summary>
	/// First call loads the "Login" text file and splits each line on '='. The key is the text
	/// before the first '=' and the value the text up to the next '='; a line with no '=' maps to
	/// "". Unknown keys return null.
	/// </summary>
	public static string getString(string type){
		if( myString == null){
			myString = new Hashtable();
			
			System.Collections.Generic.List<string> str1 = RootViewController.shareDelegate.loadTextfile ("Login");
			foreach(string str in str1){
				string[] str2 = str.Split("="[0]);
				if( str2.Length > 1){
					myString[str2[0]] = str2[1];
				}
				else{
					myString[str2[0]] = "";
				}
			}
		}
		return myString[type] as string;
	}

	/// <summary>
	/// Dropping the table makes the next getString reload the file.
	/// </summary>
	public static void deleteSelf(){
		myString = null;
	}
}

public class REQUEST_LOGIN_STATUS {
	public const string LOGOUT_OR_NEW = "LogoutOrNew";
	public const string NEW_N = "CreateNew_Normal";
	public const string NEW_UB = "CreateNew_UnBind";
	public const string LOGIN_NULLSID = "Login_NoClientSID";
	public const string LOGIN_DIFFSID = "Login_DifferentSID";
	public const string LOGIN_NORMAL = "Login_Normal";
}
