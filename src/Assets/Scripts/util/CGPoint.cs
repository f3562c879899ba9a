/*
 * A mutable pair of floats used as map coordinates, with conversions to and from Vector2 and an
 * "x,y" string.
 */
using UnityEngine;

public class CGPoint {
	public static CGPoint CGPointZero = new CGPoint();
	
	public float x;
	public float y;
	
	public CGPoint(){
		x = 0;
		y = 0;
	}
	
	public CGPoint(Vector2 point){
		x = point.x;
		y = point.y;
	}
	
	public CGPoint(float _x, float _y){
		x = _x;
		y = _y;
	}
	
	public CGPoint(string pointStr){
		// Expects "x,y" with integer parts; "3,5" gives (3,5), and a part that isn't an integer
		// throws.
		string[] posArr = pointStr.Split(","[0]);
		x = int.Parse(posArr[0]);
		y = int.Parse(posArr[1]);
	}
	
	public string ToString(){
		// Truncates both parts, so (3.7,5.2) becomes "3,5", the format the string constructor
		// reads back.
		return ((int)x).ToString()+","+((int)y).ToString();
	}
	
	public Vector2 toVector2(){
		return new Vector2(x,y);
	}
	
	public static CGPoint CGPointMake(float x,float y) {
	    CGPoint p;
	    p = new CGPoint(x, y);
	    return p;
	}
	
	public static bool CGPointEqualToPoint(CGPoint point1, CGPoint point2) {
	    // Compares the floats exactly, with no tolerance.
	    if (point1.x == point2.x &&
	        point1.y == point2.y) {
	        return true;
	    }
	    return false;
	}
}
