/*
 * Stores screen size as ratios to 480x800 and to 640x960; screens taller than 960 keep the second
 * pair at 1.
 */
using UnityEngine;

public class ScreenConfig {

	public static float proportionX;
	public static float proportionY;
	
	public static float proportionScreenX;
	public static float proportionScreenY;

	public static void getScreenScale(){
		proportionX = (float)Screen.width / 480;
		proportionY = (float)Screen.height / 800;
		if(Screen.height > 960){
			proportionScreenX = 1;
			proportionScreenY = 1;
		}else{
			proportionScreenX = (float)Screen.width / 640;
			proportionScreenY = (float)Screen.height / 960;
		}
	}
}
