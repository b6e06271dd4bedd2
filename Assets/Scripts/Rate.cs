/*
 * Slides a rate prompt into view while Config.ScreenMode is RateMode. InitRect puts the background
 * and OK button past the left edge and the No button past the right edge, and computes each one's
 * target x and step size. Each OnGUI pass calls OffsetAnimation, which moves each piece by one
 * step at most once per Config.sliderAnimationTime until it reaches its target. A call to
 * IsRateFirst makes the next Update rerun InitRect, which puts the pieces back off screen.
 */
using UnityEngine;

public class Rate : MonoBehaviour {
	
	public Texture2D bg_rateusTexture;
	public Texture2D btn_noTexture;
	public Texture2D btn_okTexture;
	
	private Rect bg_rateusRect;
	private Rect btn_noRect;
	private Rect btn_okRect;
	
	public GUIStyle btn_noStyle;
	public GUIStyle btn_okStyle;
	
	
	/// <summary>
	/// Time of each piece's last step; these start at 0.
	/// </summary>
	float animTime ;
	
	float animTime2;
	
	float animTime3;
	
	float animFrequency = 10;
	
	float offsetBgrateusX;
	float offsetBtnOkX ;
	float offsetBtnNoX ;
	
	
	float oriPositionBgX;
	float oriPositionBtnOkX;
	float oriPositionBtnNoX;
	
	bool isFirst;
	// Use this for initialization
	void Start () {
		InitRect();
	}
	void Update(){
		if(isFirst){
			InitRect();
			isFirst = false;
		}
	}
	
	void OnGUI () {
		if(Config.ScreenMode == Config.RateMode){
			OffsetAnimation();
			GUI.DrawTexture(bg_rateusRect,bg_rateusTexture);
			
			if(GUI.Button(btn_okRect,string.Empty,btn_okStyle)){
				Application.OpenURL("market://details?id=com.melrarel.games.skeeball");
			}
			
			if(GUI.Button(btn_noRect,string.Empty,btn_noStyle)){
				Config.ScreenMode = Config.HomePageMode;
			}
		}
	}
	
	void	InitRect(){
		ScreenConfig.getScreenScale();
		
		// Both axes use proportionScreenX, so the textures keep their aspect ratio. The background
		// is centred vertically.
		bg_rateusRect = new Rect(-bg_rateusTexture.width * ScreenConfig.proportionScreenX,(Screen.height - bg_rateusTexture.height*ScreenConfig.proportionScreenX)/2,bg_rateusTexture.width*ScreenConfig.proportionScreenX,bg_rateusTexture.height*ScreenConfig.proportionScreenX);
		btn_okRect = new Rect(-bg_rateusTexture.width * ScreenConfig.proportionScreenX,Screen.height * 0.62f,btn_okTexture.width*ScreenConfig.proportionScreenX,btn_okTexture.height*ScreenConfig.proportionScreenX);
		btn_noRect = new Rect(Screen.width ,Screen.height * 0.62f,btn_noTexture.width*ScreenConfig.proportionScreenX,btn_noTexture.height*ScreenConfig.proportionScreenX);
		
		oriPositionBgX = (Screen.width - bg_rateusTexture.width*ScreenConfig.proportionScreenX)/2;
		oriPositionBtnOkX = Screen.width * 0.2f;
		oriPositionBtnNoX = Screen.width * 0.7f;
		
		// The background steps by half its target x, the OK button by three tenths of its target,
		// and the No button by four thirtieths of its distance to the right edge. At width 800
		// that gives OK steps of 48 toward 160 and No steps of 32 toward 560.
		offsetBgrateusX = oriPositionBgX/8 *4;
		offsetBtnOkX = oriPositionBtnOkX/animFrequency * 3;
		offsetBtnNoX = (Screen.width - oriPositionBtnNoX)/30 * 4;
	}
	
	void OffsetAnimation(){
		
		// The comparison truncates x, and the step is not clamped, so the last step can carry the
		// background past its target.
		if((Time.time - animTime)>Config.sliderAnimationTime && (int)bg_rateusRect.x <(int)oriPositionBgX){
			bg_rateusRect.Set(bg_rateusRect.x + offsetBgrateusX,bg_rateusRect.y,bg_rateusRect.width,bg_rateusRect.height);
			animTime = Time.time;
		}
		
		// At these two widths OK moves while its x is below the target. At other widths it moves
		// only while one more step stays below, so it stops short of the target.
		if(Screen.width == 800 || Screen.width == 720){
			if((Time.time - animTime2)>Config.sliderAnimationTime && (int)btn_okRect.x <(int)oriPositionBtnOkX){
				btn_okRect.Set(btn_okRect.x + offsetBtnOkX,btn_okRect.y,btn_okRect.width,btn_okRect.height);
				animTime2 = Time.time;
			}
		}else{
			if((Time.time - animTime2)>Config.sliderAnimationTime && (int)btn_okRect.x + offsetBtnOkX < (int)oriPositionBtnOkX){
				btn_okRect.Set(btn_okRect.x + offsetBtnOkX,btn_okRect.y,btn_okRect.width,btn_okRect.height);
				animTime2 = Time.time;
			}
		}
		// The No button moves left while it is still right of its target.
		if((Time.time - animTime3)>Config.sliderAnimationTime && (int)btn_noRect.x > (int)oriPositionBtnNoX){
			btn_noRect.Set(btn_noRect.x - offsetBtnNoX,btn_noRect.y,btn_noRect.width,btn_noRect.height);
			animTime3 = Time.time;
		}
	}
	
	void IsRateFirst(){
		isFirst = true;
	}
}
