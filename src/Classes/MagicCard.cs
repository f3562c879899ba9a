/*
 * Flippable card: tag holds the card id when face up and -id-1000 when face down, and update
 * animates the turn and eases origin toward target.
 */
using UnityEngine;

//翻牌用卡片
public class MagicCard
{
	public int tag = 0;
	public float alpha;
	public float scaleX;
	public Vector2 scale;
	public Vector2 origin;
	public Vector2 target;
	public string image;
	public string folder;
	
	public MagicCard ()
	{
		this.scale = new Vector2 (1, 1);
		this.origin = new Vector2(0, 0);
		this.scaleX = 0;
		this.folder = "littlegame";
		this.image = "lg4_card_0";
	}
	
	public void update ()
	{
		if (this.tag >= 0) {
			if(scaleX < 1){
				this.scaleX += Time.deltaTime * 2;
				if(scaleX >= 0.5f){
					image = "card_" + (tag + 1);
					folder = "card";
				}
			}else{
				this.scaleX = 1;
			}
		} else {
			if(scaleX > 0){
				this.scaleX -= Time.deltaTime * 2;
				if(scaleX <= 0.5f){
					image = "lg4_card_0";
					folder = "littlegame";
				}
			}else{
				this.scaleX = 0;
			}
		}
		// Width is 1-sin(π·scaleX) of the height, zero at scaleX 0.5, exactly when the image
		// swaps.
		this.scale.x = this.scale.y * (1 - Mathf.Sin(scaleX * Mathf.PI));
		this.origin += (this.target - this.origin) * 0.1f;
	}

	//翻轉
	public void flip ()
	{
		// Self-inverse: id 7 face down is -1007, flipping gives 7 and flipping again -1007.
		this.tag = -this.tag - 1000;
	}
	
	public void matchAt(Vector2 pos){
		this.target = pos;
		this.scale.x = 0.5f;
		this.scale.y = 0.5f;
	}
	
	public void fadeOut(){
		alpha = 0;
	}
}
