/*
 * Shared base for the mini-games: create opens a game view by name and stores it in staticView,
 * init picks the player and opponents, resets the score and calls the subclass's initGame, and
 * drawView draws the subclass's game under the common ready and start banners. initReady and
 * initStart move the state to READY and then to PLAY once the ready banner reaches the center.
 * Disabling the view during play hands the result to RootViewController.
 */
using UnityEngine;

/// <summary>
/// 所有小遊戲的最上層類別
/// </summary>
public abstract class LittleGameBase : BasicView {
	/// <summary>
	/// Seconds a subclass keeps its time-up screen, counted from tp.
	/// </summary>
	protected const float LEAVING_DELAY = 3;
	private const float READY_TIME = 1; //準備畫面的秒數

	/// <summary>
	/// Subclasses clear it just before exitView so a finished round leaves once.
	/// </summary>
	protected bool isPlaying; //避免重複進入RootView
	
	public int score;//分數
	public GAME_STATE state;
	public int playerId; //對戰玩家
	public System.Collections.Generic.List<int> playerIds;

	protected int gameId; //對應RootViewController.PLAY_GAME
	protected int fc;
	protected float tp;
	protected float beginTime; //[GAME_STATE.READY] 開始時使用

	protected int timeStamp;
	protected int timeLimit; //勇士紀錄時間

	protected float nextTime;
	protected float adheight;

	public bool isPractice = true;
	protected float redLightTime; //scoreRedLightBlinkRepeat

	protected Color startAlpha = Color.white;
	protected Color redLightTint = Color.white;
	protected Vector2 readyPos = new Vector2(480, 320);
	protected Vector2 centerPos = new Vector2(480, 320);

	abstract protected void initGame();
	public abstract void drawGame();

	/// <summary>
	/// Latest game to wake or be created; PLAYER_PLAY methods cast it to read their result.
	/// </summary>
	public static LittleGameBase staticView = null;
	public static LittleGameBase delegates(){
		return staticView;
	}

	/// <summary>
	/// An unknown id returns null and leaves staticView unchanged.
	/// </summary>
	public static LittleGameBase create(GAME_ID gameid){
		switch (gameid) {
		case GAME_ID.GAME_ANGELCOIN:
			staticView = (AngelCoinGame)RootViewController.shareDelegate.basic ().openView ("AngelCoinGame");
			break;
		case GAME_ID.GAME_SHOOTGOD:
			staticView = (ShootGodGame)RootViewController.shareDelegate.basic ().openView ("ShootGodGame");
			break;
		case GAME_ID.GAME_GUESSRABBIT:
			staticView = (GuessRabbitGame)RootViewController.shareDelegate.basic ().openView ("GuessRabbitGame");
			break;
		case GAME_ID.GAME_MATCH_CARD:
			staticView = (MatchCardGame)RootViewController.shareDelegate.basic ().openView ("MatchCardGame");

			break;
		case GAME_ID.GAME_ROULETTE:
			staticView = (RouletteGame)RootViewController.shareDelegate.basic ().openView ("RouletteGame");

			break;
		default:
			return null;
		}
		BasicView.gc ();
		return staticView;
	}
	
	//======================AI===================
	public static object AI_PLAY(GAME_ID gameid){
		switch (gameid) {
		case GAME_ID.GAME_ANGELCOIN:
			return AngelCoinGame.AI_PLAY ();
		case GAME_ID.GAME_SHOOTGOD:
			return ShootGodGame.AI_PLAY ();
		case GAME_ID.GAME_GUESSRABBIT:
			return GuessRabbitGame.AI_PLAY ();
		case GAME_ID.GAME_MATCH_CARD:
			return MatchCardGame.AI_PLAY ();
		case GAME_ID.GAME_ROULETTE:
			return RouletteGame.AI_PLAY ();
		default:
			break;
		}
		return null;		
	}
	
	
	
	void Awake() {
		staticView = this;
		isPlaying = true;
	}
	
	protected override void OnDestroy() {
		staticView = null;
	}
	
	protected override void OnDisable() { //不論如何關閉都會OnDisable, 純切換目的, 非恢復其不可見狀態
		// Disabling reports a result only in the PLAY state: the score as text for three games,
		// the subclass's PLAYER_PLAY result for the other two.
		if(RootViewController.shareDelegate != null && RootViewController.shareDelegate.nowState == STATE_ID.PLAY){
			switch ((GAME_ID)gameId){
			case GAME_ID.GAME_ANGELCOIN:
				RootViewController.shareDelegate.exitGame((GAME_ID)gameId, "" + score);
				break;
			case GAME_ID.GAME_SHOOTGOD:
				RootViewController.shareDelegate.exitGame((GAME_ID)gameId, "" + score);
				break;
			case GAME_ID.GAME_GUESSRABBIT:
				RootViewController.shareDelegate.exitGame((GAME_ID)gameId, "" + score);
				break;
			case GAME_ID.GAME_MATCH_CARD:
				RootViewController.shareDelegate.exitGame((GAME_ID)gameId, MatchCardGame.PLAYER_PLAY());
				break;
			case GAME_ID.GAME_ROULETTE:
				RootViewController.shareDelegate.exitGame((GAME_ID)gameId, RouletteGame.PLAYER_PLAY());
				break;
			default:
				break;
			}
		}else if(RootViewController.shareDelegate != null){
			RootViewController.shareDelegate.admobWithSmart("bc");
		}
		BasicView.gc();
	}
	
	int randomPlayerId(){
		System.Collections.Generic.List<int> enablelist = RootViewController.shareDelegate.gamedata.getEnablePlayChars ();
		int need_temp_index = BasicView.rand () % (enablelist.Count);
		return enablelist [need_temp_index];
	}
	
	System.Collections.Generic.List<int> randomPlayerIds(){
		System.Collections.Generic.List<int> enablelist = RootViewController.shareDelegate.gamedata.getEnablePlayChars ();
		int num = enablelist.Count;
		// Swaps each slot with a random one, reordering the returned list itself, then keeps at
		// most four ids.
		for (int r=0; r < num; r++) {
			int rand_num = BasicView.rand () % num;
			int temp_num = enablelist[r];
			enablelist[r] = enablelist[rand_num];
			enablelist[rand_num] = temp_num;
		}
		return enablelist.GetRange(0, Mathf.Min (4, enablelist.Count));
	}
	
	public void init(){
		init (randomPlayerId (), randomPlayerIds (), true);
	}
	
	//練習遊戲
	public void init(int _player, bool _practice){
		init (_player, randomPlayerIds (), _practice);
	}
	
	//正式出發
	public void init(int _player, System.Collections.Generic.List<int> _players, bool _practice) {
		playerId = _player;
		playerIds = _players;
		// playerIds is this same list, so the removal applies to it too; the break avoids changing
		// a List mid-foreach, which would throw.
		foreach (int pid in _players) {
			if(pid == playerId){
				_players.Remove(pid);
				break;
			}
		}
		isPractice = _practice;
		isPlaying = true;
		state = GAME_STATE.STATE_HINT;
		score = 0;
		initGame ();
	}
	
	protected void initReady() {
		state = GAME_STATE.STATE_READY;
		// Starts the ready banner above the top edge; drawView slides it down to centerPos.
		readyPos.y = -100;
	}
	
	protected void initStart() {
		state = GAME_STATE.STATE_PLAY;
		// The play timer begins half a second after the start banner appears.
		beginTime = time (0) + 0.5f;
		startAlpha.a = 1;
		timeStamp = timeLimit;
	}
	
	public override void drawView() {
		drawGame ();
		switch (state) {
		case GAME_STATE.STATE_READY:
			// Each frame closes 8% of the gap until it is under about 1.7 pixels: the 420-pixel
			// gap from y -100 shrinks as 420×0.92^n and passes that bound after 66 frames.
			if((readyPos - centerPos).sqrMagnitude > 3){
				drawImage(readyPos, "lg_ready", TextAnchor.MiddleCenter);
				readyPos += (centerPos - readyPos) * 0.08f;
			}else{
				initStart();
			}
			break;
		case GAME_STATE.STATE_PLAY:
			if(startAlpha.a > 0){
				GUI.color = startAlpha;
				drawImage(centerPos, "lg_start", TextAnchor.MiddleCenter);
				// The start banner fades out over 100 frames.
				startAlpha.a -= 0.01f;
			}
			break;
		case GAME_STATE.STATE_TIMEUP:
			break;
		default:
			break;
		}
	}
	
	protected float time(int n){
		// Seconds since the scene loaded, so timings restart with each scene load.
		return UnityEngine.Time.timeSinceLevelLoad;
	}
	
	protected void scoreRedLightBlinkRepeat(float sec){
		redLightTime = sec;
	}
}
