/*
 * Shows one StockData as a full-screen panel. create adds the component to ViewPlay's object once,
 * Awake registers the static instance, and init loads the stock and paints its price history into
 * a shared static texture. drawView then runs on each GUI pass, reading labels live from the stock
 * but reusing the painted chart and label positions until the next init. OnDestroy clears the
 * static reference, so a later create adds a new component.
 */
using UnityEngine;
using System.Collections;

public class StockInfoView : BasicView {
	private static int text_width = 132;
	private static int text_height = 40;
	
	private static StockInfoView _StockInfoView = null;
	
	private StockData stock = null;
	
	/// <summary>
	/// Serves as both the on-screen rectangle and the texture size, so chart pixel coordinates
	/// match screen pixels.
	/// </summary>
	private static Rect chartFrame = new Rect(80, 240, 530, 350);
	
	private Rect nameFrame = new Rect(0, 27, 960, 50);

	private Rect labelFrame1 = new Rect(186, 100, text_width, text_height);
	private Rect labelFrame2 = new Rect(482, 100, text_width, text_height);
	private Rect labelFrame3 = new Rect(482, 162, text_width, text_height);
	private Rect labelFrame4 = new Rect(800, 100, text_width, text_height);
	private Rect labelFrame5 = new Rect(800, 162, text_width, text_height);
	private Rect labelFrame6 = new Rect(800, 246, text_width, text_height);
	private Rect labelFrame7 = new Rect(800, 310, text_width, text_height);
	private Rect labelFrame8 = new Rect(800, 374, text_width, text_height);
	
	private StockState stockState = StockState.UP;
	
	private int ownNum = 0;
	
	private float dx = 1, dy = 1;
	
	private ArrayList prices;
	private int highPos, lowPos;
	private int highPrice, lowPrice;
	
	/// <summary>
	/// bottom is never assigned in this class, so the chart's price axis starts at 0.
	/// </summary>
	private float top, bottom;
	
	private Vector2 posA = Vector2.zero, posB = Vector2.zero;
	
	private int unitWidth = 1;

	public Color unitLineColor = Color.gray;
	public Color chartLineColor = Color.yellow;
	
	// texture
	private static Texture2D chartCanvas;
		
	private static Color32[] texColors;
		
	public StockInfoView(){}
	
	
	public static StockInfoView delegates(){
		return _StockInfoView;
	}
	
	/// <summary>
	/// AddComponent runs Awake immediately, which sets the static instance before init is called.
	/// </summary>
	public static void create(StockData _stock){
		if(delegates()==null)
			ViewPlay.delegates.gameObject.AddComponent<StockInfoView>();
		delegates().init(_stock);
	}
	
	protected override void OnDestroy() {
		_StockInfoView = null;
	}
	
	// Use this for initialization
	public void Awake () {
		image_folder = "stock";
		backgroundSrc = "stock_bg";
		defaultTransition = Transition.POP_IN_OUT;
		
		_StockInfoView = this;
	}
	
	public override void OnPressKeyBack(){
		playSound(SoundID.sndSelect);
		exitView();
	}

	
	public override void drawView()
	{
		drawImage(0, 3, "stock_w2");

		if( Button(766, 484, "stock_back") ){
			OnPressKeyBack();
		}
		
		ShadowLabel( nameFrame, stock.stockName, TextAnchor.MiddleCenter );
		
		stockState = stock.getState();
		
		StockLabel(labelFrame1, "0" );
		StockLabel(labelFrame2, stock.formattedPrice() , stockState );
		StockLabel(labelFrame3, stock.formattedChange() , stockState );
		StockLabel(labelFrame4, Game.numberCommaFormat(stock.amount) );
		StockLabel(labelFrame5, stock.formattedWeekAvg() );
		StockLabel(labelFrame6, stock.formattedHigh() );
		StockLabel(labelFrame7, stock.formattedLow() );
		StockLabel(labelFrame8, Game.numberCommaFormat(ownNum) );
		
		// draw price
		GUI.DrawTexture( chartFrame, chartCanvas );
		
		Label( posA, stock.formattedHigh(), Color.white );
		
		// The low label is hidden when high and low share a whole-unit value; for example, 12300
		// and 12350 both give 123.
		if( stock.high / 100 != stock.low / 100)
			Label( posB, stock.formattedLow(), Color.white );
		
		
	}
	
	public void init(StockData _stock){
		stock = _stock;
		
		// draw chart
		initChart();
		
		// Requires StockSystem.staticSystem and its me to be set.
		ownNum = StockSystem.staticSystem.me.getOwnedNumWithStockId(stock.stockId);
		
		enabled = true;
	}

	private void initChart(){
		prices = stock.prices;
		
		int total = prices.Count;
		
		// Example: a high of 10000 makes top 12000, so dy is 350/12000, about 0.029 pixels per
		// hundredth.
		top = stock.high * 1.2f;
		
		// Samples are spread across the width at most 10 pixels apart: 144 prices give about 3.67,
		// while 20 prices are capped at 10.
		dx = (chartFrame.width-unitWidth) / (float)total;
		
		dx = Mathf.Min(dx, 10);
		
		dy = chartFrame.height / (top - bottom);
		
		GUI.color = Color.yellow;
		
		if(chartCanvas == null){
			chartCanvas = new Texture2D(
				(int)chartFrame.width,
				(int)chartFrame.height,
				TextureFormat.ARGB32,
				false
			);
			
			texColors = new Color32[(int)(chartFrame.width * chartFrame.height)];
			
			for(int i=0; i<texColors.Length; i++)
				texColors[i] = Color.clear;
		}
		
		chartCanvas.SetPixels32(texColors);
		
		drawChart();
		
		// posA and posB held line endpoints in drawChart and now become label positions. Texture y
		// grows upward while GUI y grows downward, so the frame height minus the scaled price
		// gives the screen y; the high label sits 40 pixels higher.
		posA.x = chartFrame.x + Mathf.Clamp(highPos * dx  - text_width / 2, 0, chartFrame.width - text_width);
		posA.y = chartFrame.y + chartFrame.height - (stock.high - bottom) * dy - 40;
		
		posB.x = chartFrame.x + Mathf.Clamp(lowPos * dx - text_width / 2, 0, chartFrame.width - text_width);
		posB.y = chartFrame.y + chartFrame.height - (stock.low - bottom) * dy;
		
		
	}

	
	/// <summary>
	/// Records the first positions of the highest and lowest prices and links consecutive samples;
	/// Apply then uploads the pixels.
	/// </summary>
	private void drawChart(){
		
		highPrice = 0;
		lowPrice = 100000000;
		
		for(int i=0; i<prices.Count; i++){
			int p = (int)prices[i];
			
			if(p > highPrice){
				highPos = i;
				highPrice = p;
			}
			
			if(p < lowPrice){
				lowPos = i;
				lowPrice = p;
			}
			
			posB.x = unitWidth + i * dx;
			posB.y = (p - bottom) * dy;
			
			if(i>0){
				
				drawStockLine(posA, posB);
				
			}

			
			
			posA = posB;
		}
		
		chartCanvas.Apply();
		
	}
	
	/// <summary>
	/// Steps once along x while moving y by the slope, then along y while moving x by the inverse
	/// slope, so both shallow and steep segments stay unbroken; each pixel is widened by its
	/// neighbours. The swap makes the second pass run upward, and because the Vector2 parameters
	/// are copies, the fields stay unchanged.
	/// </summary>
	private void drawStockLine (Vector2 posA, Vector2 posB){
		
		float x, y;
		
		float dx = posB.x - posA.x;
		float dy = posB.y - posA.y;
		
		float slope = dy / dx;
		float slope_inverse = dx / dy;
		
		x = posA.x;
		y = posA.y;
		
		while( x <= posB.x){
			chartCanvas.SetPixel( (int)x, (int)y+1, chartLineColor );
			chartCanvas.SetPixel( (int)x, (int)y-1, chartLineColor );
			chartCanvas.SetPixel( (int)x, (int)y, chartLineColor );
			x ++;	y += slope;
		}
		
		
		if(posA.y > posB.y){
			Vector2 temp = posA;
			posA = posB;
			posB = temp;
		}
		
		x = posA.x;
		y = posA.y;
		
		while( y <= posB.y){
			chartCanvas.SetPixel( (int)x+1, (int)y, chartLineColor );
			chartCanvas.SetPixel( (int)x-1, (int)y, chartLineColor );
			chartCanvas.SetPixel( (int)x, (int)y, chartLineColor );
			y ++;	x += slope_inverse;
		}
		
	}
	
}
