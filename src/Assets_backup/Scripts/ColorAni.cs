/*
 * Holds a color and fades its alpha toward a target in a coroutine the caller must run, optionally
 * back again, for a set number of repeats.
 */
using UnityEngine;
using System.Collections;

public class ColorAni
{
	public Color color;
	
	public ColorAni(Color c){
		color = c;
	}
	
	/// <summary>
	/// Steps are 1/4 of the alpha gap, or 1/10 when time exceeds 0.8. Each wait is time·frame,
	/// halved for PingPong. With time 2 and alpha 0→1 that is 0.1 per 0.2 s wait. Every repeat
	/// restarts from the original alpha, and repeatTimes ≤ 0 does nothing.
	/// </summary>
	public  IEnumerator fade(float time, float alpha, int repeatTimes,WrapMode wrapmode){
		float frame = 0.25f;
		if( time*frame > 0.2f){
			frame = 0.1f;
		}
		float t = time*frame;
		if( wrapmode == WrapMode.PingPong ){
			t *= 0.5f;
		}

		float delta = (alpha - color.a)*frame;
		float originalpha = color.a;
		while(repeatTimes > 0){
			color.a = originalpha;
			while(Mathf.Abs(alpha - color.a) > Mathf.Abs(delta)){
				color.a += delta;
				yield return new WaitForSeconds(t);
			}
			color.a = alpha;
			if( wrapmode == WrapMode.PingPong ){
				while(Mathf.Abs(originalpha - color.a) > Mathf.Abs(delta)){
					color.a -= delta;
					yield return new WaitForSeconds(t);
				}
				color.a = originalpha;
			}
			repeatTimes--;
		}
	}
}
