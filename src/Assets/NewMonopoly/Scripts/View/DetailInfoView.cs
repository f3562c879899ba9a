/*
 * Draws a tabbed information board for the players. create() attaches the component once and calls
 * expireView(), which selects the current character, resets to the first tab and caches the date
 * and property text. Each frame, drawView() draws the row of player portraits with status
 * overlays, the four tab buttons, and the page for the current tab. Tab 0 shows property and date,
 * tab 1 shows lands with a filter, tab 2 shows stocks, and tab 3 shows the lottery. Choosing
 * another player or tab reloads that tab's string lists. The text is therefore rebuilt only on a
 * change, while the lottery tab reads its values live.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Detail info view.
/// </summary>

public class DetailInfoView : BasicView {
	
	/// <summary>
	/// state is the tab index, 0 to 3. estate is the land filter: 0 shows all lands, 1 skips buType
	/// 1, and 2 skips buType 0.
	/// </summary>
	int		state;
	int 	estate;
	
	#region DRAW_LABEL
	/// <summary>
	/// Scratch layout values shared by the scroll views on tabs 1 and 2, which overwrite them on
	/// every draw.
	/// </summary>
	Rect labelFrame = new Rect(200,165,80,80);
	Vector2 labelContent = new Vector2(100,60);
	Vector2 labelSize = new Vector2(100,60);
	#endregion
	
	#region DRAW_DATE_LABEL
	string gametime = string.Empty;	
	Rect countDownFrame = new Rect( 780, 216, 80, 34 );
	
	string month = string.Empty;
	string day = string.Empty;
	bool isHoliday = false;
	Rect calendarFrame = new Rect( 736, 378, 142, 34 );
	Rect dateFrame = new Rect( 754, 420, 110, 80 );
	
	string weekday = string.Empty;
	Rect weekdayFrame = new Rect( 736, 500, 142, 34 );
	
	string holiday = string.Empty;
	Rect holidayFrame = new Rect( 732, 540, 188, 34 );
	#endregion
	
	#region DRAW_PROPERY_PAGE_LABEL
	/// <summary>
	/// selectedIndex is a position in playTurnIds, used to highlight a portrait; selectedPlayerId
	/// is the character id the loaders read.
	/// </summary>
	int selectedIndex;
	int selectedPlayerId;
	/// <summary>
	/// Ten slots filled in a fixed order by loadPropertyDetail() and drawn as two columns of five
	/// on tab 0.
	/// </summary>
	string[] propertyInfo = new string[10];
	#endregion
	
	#region DRAW_LANDS_PAGE_LABEL
	/// <summary>
	/// Parallel lists: the same index in each list forms one row of the land table.
	/// </summary>
	List<string> landName = new List<string>();
	List<string> landBuild = new List<string>();
	List<string> landPrice = new List<string>();
	List<string> landFee = new List<string>();
	#endregion
	
	#region DRAW_STOCKS_PAGE_LABEL
	List<string> stockName = new List<string>();	
	List<string> stockCost = new List<string>();
	List<string> stockPrice = new List<string>();
	#endregion
	
	#region DRAW_LOTTERY_PAGE_LABEL
	/// <summary>
	/// Scratch rectangle reused for the tab buttons, the filter buttons and the table cells.
	/// </summary>
	Rect btnRect = new Rect();
	#endregion
	
	private static DetailInfoView _staticView = null;
	
	public static DetailInfoView delegates(){
		return _staticView;
	}
	
	public static void create(){
		if( delegates() == null ){
			ViewPlay.delegates.gameObject.AddComponent<DetailInfoView>();
		}
		
		delegates().expireView();
	}
	
	public void expireView(){
		// If the current character is not in playTurnIds, IndexOf returns −1 and no portrait is
		// highlighted.
		selectedIndex = RootViewController.shareDelegate.gamedata.playTurnIds.IndexOf( ViewPlay.delegates.getCurrChar()._id );
		selectedPlayerId = ViewPlay.delegates.getCurrChar()._id;
		// Resets to the property tab and the "all" land filter. Only the property and date data
		// are reloaded here; land and stock lists load when their tab is chosen.
		state = 0;
		estate = 0;
		
		isHoliday = RootViewController.shareDelegate.gamedata.isHoliday();
		
		loadDateDetail();
		loadPropertyDetail();
		
		enabled = true;
	}
	
	protected override void OnDestroy(){
		_staticView = null;
	}
	
	public void Awake(){
		image_folder = "info";
		
		defaultTransition = Transition.vertical;
		_staticView = this;
	}
	
	public override void OnPressKeyBack(){
		playSound( "Effect 00003" );
		exitView();
	}
	
	public override void drawView(){
		drawImage( 0 , 0 , "info_board" );
		if( Button( 960 , 0 , loadImage( "exit" , null ) , TextAnchor.UpperRight ) ){
			OnPressKeyBack();
		}
		
		// Draw Player.
		for( int t=0 ; t< RootViewController.shareDelegate.gamedata.playTurnIds.Count ; ++t ){
			// Portraits are 186 px apart: t=0 at x 152, t=1 at 338, t=2 at 524.
			float _x = 152 + t * 93 * 2;	//  <---- offset
			float y = 27;
			
			if( t == selectedIndex ){
				drawImage( _x , y , "info_board1" );
			}
			
			Char ch = ViewPlay.delegates.getChar( t );
			Rect imageRect = drawImage( _x , y , loadImage( "player" + ( ch._id + 1 ) + "_1" , "charface" ) , 0 , 0.8f );
			// Pressing the portrait that is already selected does nothing. Any other press reloads
			// the data for the open tab; tab 3 has no cached data to reload.
			if( Button( imageRect ) && (t != selectedIndex) ){
				selectedIndex = t;
				selectedPlayerId = ch._id;
				
				switch( state )
				{
					case 0 : loadPropertyDetail(); break;
					case 1 : loadLandDetail(); break;
					case 2 : loadStocksDetail(); break;
				}
			}
			
			// A stickState() of −1 means no sprite overlay; any other value n draws "info_npc"
			// followed by n+1. Without a sprite, the statuses are checked in order: died,
			// hospital, jail, disappear, sleep. A character with none of them gets no overlay.
			int cur_drawingImageNum = ch.stickState();
			int cur_day = 0;
			if( cur_drawingImageNum == - 1 ){
				// char sprite.
				if( ch.char_state == CHAR_STATE_ID.DIED ){
					cur_drawingImageNum = 15;
				}else if( ch.inHospitalDays() > 0 ){
					// hospital.
					cur_drawingImageNum = 14;
					cur_day = ch.inHospitalDays();
				}else if( ch.inJailDays() > 0 ){
					// jail.
					cur_drawingImageNum = 12;
					cur_day = ch.inJailDays();
				}else if( ch.inDisapperDays() > 0 ){
					// disappear.
					cur_drawingImageNum = 13;
					cur_day = ch.inDisapperDays();
				}else if( !ch.isAwake() ){
					// sleep.
					cur_drawingImageNum = 16;
					// Sleep uses whichever is larger of the sleeping days and the dreaming days.
					cur_day = Mathf.Max( ch.inSleepingDays() , ch.inDreamingDays() );
				}else{
					// non.
					continue;
				}
			}else{
				// sprite.
				cur_drawingImageNum = cur_drawingImageNum +1;
			}
			drawImage( _x , y , "info_npc" + cur_drawingImageNum );
		}
		
		// Four tab buttons stacked 99 px apart. Frame t of the 4×2 sheet marks the active tab and
		// frame t+4 the others; only inactive tabs respond to presses.
		for( int t=0 ; t<4 ; ++t ){
			float _x = 42;	//  <---- offset
			float y = 200 + t * 99;
			
			if( state == t ){
				btnRect = drawFrameImage( _x , y , "info_btn" , t , 4 , 2 );
			}else{
				btnRect = drawFrameImage( _x , y , "info_btn" , t+4 , 4 , 2 );
				if( Button( btnRect ) ){
					state = t;
					playSound( "Effect 00002" );
					
					switch( state )
					{
						case 0 : loadPropertyDetail(); break;
						case 1 : loadLandDetail(); break;
						case 2 : loadStocksDetail(); break;
					}
				}
			}
		}
		// The board image follows the tab: state 0 uses "info_w1_board" and state 3 uses
		// "info_w4_board".
		drawImage( 198 , 178 , "info_w"+ (state+1) +"_board" );
		float x = 0, _y = 0;
		
		switch( state )
		{
		case 0:
			drawImage( 696 , 194 , "info_w1_btn1" );
			drawImage( 712 , 330 , "info_w1_btn2" );
			
			Label( countDownFrame , gametime ,  Color.white , 50 );
			
			Color _color = Color.black;
			// On a holiday, all four date labels are drawn in red.
			if( isHoliday ) 
				_color = Color.red;
			
			Label( calendarFrame , month ,  _color , TextAnchor.MiddleCenter );
			Label( dateFrame , day , _color , 80 );
			Label( weekdayFrame , weekday ,  _color , TextAnchor.MiddleCenter );
			Label( holidayFrame , holiday , _color , 26 , TextAnchor.MiddleCenter );
			
			x = 342;
			_y = 194;
			InfoLabel(x , _y , propertyInfo[0] );
			InfoLabel(x , _y + 80 , propertyInfo[1] );
			InfoLabel(x , _y + 160 , propertyInfo[2] );
			InfoLabel(x , _y + 240 , propertyInfo[3] );
			InfoLabel(x , _y + 320 , propertyInfo[4] );
			
			// The right column starts at x 612, with small per-row shifts added to some rows.
			x += 270;
			InfoLabel(x + 30, _y , propertyInfo[5] );
			InfoLabel(x , _y + 80 , propertyInfo[6] );
			InfoLabel(x + 50, _y + 160 , propertyInfo[7] );
			InfoLabel(x , _y + 240 , propertyInfo[8] );
			InfoLabel(x + 50, _y + 320 , propertyInfo[9] );
			break;
		case 1:
			// Three filter buttons. The active one uses the "btn1" image and ignores presses;
			// choosing another rebuilds the land lists.
			btnRect = drawFrameImage( 382 , 180 , estate == 0 ? "info_w2_btn1" : "info_w2_btn2" , 0 , 3 , 1 );
			if( estate != 0 && Button( btnRect ) ){
				estate = 0;
				loadLandDetail();
			}
			btnRect = drawFrameImage( 560 , 180 , estate == 1 ? "info_w2_btn1" : "info_w2_btn2" , 1 , 3 , 1 );
			if( estate != 1 && Button( btnRect ) ){
				estate = 1;
				loadLandDetail();
			}
			btnRect = drawFrameImage( 738 , 180 , estate == 2 ? "info_w2_btn1" : "info_w2_btn2" , 2 , 3 , 1 );
			if( estate != 2 && Button( btnRect ) ){
				estate = 2;
				loadLandDetail();
			}
			
			labelSize.x = 180;
			labelSize.y = 66;
			labelFrame.x = 194;
			labelFrame.y = 314;
			// Shows four 180×66 columns and four rows; the content height grows with the row
			// count. For example, 7 lands give 462 px.
			labelFrame.width = labelSize.x * 4;
			labelFrame.height = labelSize.y * 4;
			labelContent.x = labelSize.x * 4;
			labelContent.y = labelSize.y * landName.Count;
			
			BeginScrollView( labelFrame , labelContent , labelSize );
			
			btnRect.width = labelSize.x;
			btnRect.height = labelSize.y;
			
			// Rows sit at y = 66·t in scroll-content coordinates, and each cell moves 180 px to
			// the right.
			for( int t=0 ; t<landName.Count ; ++t ){
				btnRect.x = 0;
				btnRect.y = labelSize.y * t;
				InfoLabel( btnRect , landName[t] );
				btnRect.x += labelSize.x;
				InfoLabel( btnRect , landBuild[t] );
				btnRect.x += labelSize.x;
				InfoLabel( btnRect , landPrice[t] );
				btnRect.x += labelSize.x;
				InfoLabel( btnRect , landFee[t] );
			}
			
			EndScrollView();
			
			break;
		case 2:
			labelSize.x = 236;
			labelSize.y = 66;
			labelFrame.x = 200;
			labelFrame.y = 248;
			labelFrame.width = labelSize.x * 3;
			labelFrame.height = labelSize.y * 5;
			labelContent.x = labelSize.x * 3;
			// The content height is fixed at ten rows (660 px) whatever the number of stocks.
			labelContent.y = labelSize.y * 10;
			
			BeginScrollView( labelFrame , labelContent , labelSize );
			
			btnRect.width = labelSize.x;
			btnRect.height = labelSize.y;
			
			for( int t=0 ; t<stockName.Count ; ++t ){
				btnRect.x = 0;
				btnRect.y = labelSize.y * t;
				InfoLabel( btnRect , stockName[t] );
				btnRect.x += labelSize.x;
				// The middle column draws stockPrice, which loadStocksDetail() fills with the
				// number of shares owned.
				InfoLabel( btnRect , stockPrice[t] );
				btnRect.x += labelSize.x;
				InfoLabel( btnRect , stockCost[t] );
			}
			
			EndScrollView();
			break;
		case 3:
			// Tab 3 formats the lottery values on every draw rather than caching them.
			InfoLabel( 588 , 198 , "$"+Game.numberCommaFormat( RootViewController.shareDelegate.gamedata.lottery ) );
			InfoLabel( 488 , 283 , ""+ViewPlay.delegates.getIdChar( selectedPlayerId ).lotteries + "" );
			break;
		default:
			break;
		}
	}
	
	private void InfoLabel( float x , float y  , string text ){
		Label( x , y , text , Color.black );
	}
	
	private void InfoLabel( Rect rect , string text ){
		// Text of 12 characters or more is drawn with the extra size argument 28.
		if( text.Length < 12 ){
			Label( rect , text , Color.black , TextAnchor.MiddleCenter );
		}else{
			Label( rect , text , Color.black , 28 , TextAnchor.MiddleCenter );
		}
	}
	
	private void loadDateDetail(){
		if( RootViewController.shareDelegate.gamedata.gameTime <= 0 ){
			gametime = "---";
		}else{
			gametime = Game.numberCommaFormat( RootViewController.shareDelegate.gamedata.gameTime - RootViewController.shareDelegate.gamedata.roundCount );
		}
		
		// Splits the date text on '/' and uses three parts: "x/y/z" gives month "x/y" and day "z".
		string[] monthAndday = RootViewController.shareDelegate.gamedata.getGameDateInfo().Split(new char[]{'/'});
		month = string.Format("{0}/{1}", monthAndday[0] , monthAndday[1] );
		day = monthAndday[2];
		
		weekday = RootViewController.shareDelegate.gamedata.getWeekdayName();
		holiday = RootViewController.shareDelegate.gamedata.getHolidayName();
	}
	
	private void loadPropertyDetail(){
		Char ch = ViewPlay.delegates.getIdChar( selectedPlayerId );
		List<BuildData> lands = ViewPlay.imgBG.searchLandsForOwner( ch._id );
		
		int numOfLand = 0;
		int numOfHouse = 0;
		int numOfHilton = 0;
		int stockProperty = ch.getTotalStockProperty();
		int totalProperty = ch.getTotalProperty();
		
		foreach(BuildData d in lands){
			++numOfLand;
			// Every owned land counts toward numOfLand. A land with floors is also counted by
			// buType, where 0 and 1 go to separate counters; a land with no floors goes only into
			// numOfLand.
			if( d.buFloor > 0 && d.buType == 0 ){
				++numOfHouse;
			}else if( d.buFloor > 0 && d.buType == 1 ){
				++numOfHilton;
			}
		}
		
		// Each slot is written once, in the order the tab draws them. Slot 7 shows "--" when
		// creditDeadline is 0.
		for( int t=0 ; t<10 ; ++t ){
			switch (t) {
			case 0:
				propertyInfo[t] = Game.numberCommaFormat( ch.money );
				break;
			case 1:
				propertyInfo[t] = Game.numberCommaFormat( ch.bank );
				break;
			case 2:
				propertyInfo[t] = Game.numberCommaFormat( ch.credit );
				break;
			case 3:
				propertyInfo[t] = Game.numberCommaFormat( stockProperty );
				break;
			case 4:
				propertyInfo[t] = Game.numberCommaFormat( totalProperty );
				break;
			case 5:
				propertyInfo[t] = Game.numberCommaFormat( ch.cardPoint );
				break;
			case 6:
				propertyInfo[t] = Game.numberCommaFormat( ch.allCards.Count );
				break;
			case 7:
				if( ch.creditDeadline == 0 ){
					propertyInfo[t] = "--";
				}else{
					propertyInfo[t] = Game.numberCommaFormat( ch.creditDeadline );
				}
				break;
			case 8:
				propertyInfo[t] = Game.numberCommaFormat( numOfLand );
				break;
			case 9 :
				propertyInfo[t] = Game.numberCommaFormat( numOfHilton );
				break;
			default:
				break;
			}
		}
	}
	
	private void loadStocksDetail(){
		Char ch = ViewPlay.delegates.getIdChar( selectedPlayerId );
		
		stockName.Clear();
		stockPrice.Clear();
		stockCost.Clear();
		
		// The inner loop adds exactly one entry to each of the three lists, so one owned stock
		// always forms one aligned row.
		foreach( Owning ownStock in ch.ownStocks ){
			StockData stockData = StockSystem.sharedSystem().getStock( ownStock.stockId );
			
			for( int t=0 ; t<3 ; ++t ){
				
				// Rounds the average cost to two decimals by formatting it and parsing it back;
				// for example, 3.14159 becomes 3.14 before comma formatting.
				string tmpAverageCost = string.Format("{0:0.00}",ownStock.averageCost);
				switch( t ){
				case 0:
					stockName.Add( stockData.stockName );
					break;
				case 1:
					stockPrice.Add( Game.numberCommaFormat( ownStock.ownedNum ) );
					break;
				case 2:
					stockCost.Add( Game.numberCommaFormat( float.Parse( tmpAverageCost ) ) );
					break;
				}
			}
		}
	}
	
	private void loadLandDetail(){
		Char ch = ViewPlay.delegates.getIdChar( selectedPlayerId );
		Debug.Log( "loadLandDetail" + ch.stringValue() );
		
		landName.Clear();
		landBuild.Clear();
		landPrice.Clear();
		landFee.Clear();
		
		List<BuildData> lands = ViewPlay.imgBG.searchLandsForOwner( ch._id );
		
		foreach( BuildData land in lands ){
			
			switch( estate ){
			case 0:
				break;
			case 1:
				if( land.buType == 1 ){
					continue;
				}
				break;
			case 2:
				if( land.buType == 0 ){
					continue;
				}
				break;
			}
			
			for( int t=0 ; t<4 ; ++t ){
				switch( t ){
				case 0:
					landName.Add( SYSTEM_MSG.msgType( 32 , land.buLandId ) );
					break;
				case 1:
					// The build label depends on the land: no floors gives message 5, buType 1
					// gives 6 + buBuildingId, and anything else gives floor − 1. For example, 3
					// floors gives message 2.
					if( land.buFloor == 0 ){
						landBuild.Add( SYSTEM_MSG.msgType( 27 , 5 ));
					} else if( land.buType == 1 ){
						landBuild.Add( SYSTEM_MSG.msgType( 27 , 6 + land.buBuildingId ));
					}else {
						landBuild.Add(SYSTEM_MSG.msgType( 27 , land.buFloor-1 ) );	
					}
					break;
				case 2:
					landPrice.Add( Game.numberCommaFormat( land.getTotalWorth() )  );
					break;
				case 3:
					landFee.Add( Game.numberCommaFormat( land.getLandFee() ) );
					break;
				}
			}
		}
	}
}
