/*
 * Draws a settings overlay with Unity's immediate-mode GUI while Config.ScreenMode equals
 * SettingMode. The player can flip the particle, vibration and volume settings on
 * VariableBank.Current, and each change is saved through DataHandler. InitRect lays out the
 * rectangles from the screen size and the ScreenConfig scale, parking the toggles and the menu
 * button at the right edge and the resume button at the left. OffsetAnimation then slides them
 * toward their resting x positions. Update reruns InitRect on each entry into the mode, so the
 * slide replays, and a page opened from gameplay also offers resume and a return to the menu.
 */
using UnityEngine;

public class Setting : MonoBehaviour {

	public Texture2D background;
	public Texture2D bg_setting;
	public Texture2D button;
	public Texture2D btn_off;
	public Texture2D btn_on;
	public Texture2D btn_sound;
	public Texture2D btn_sound_on;
	public Texture2D resumeBtn;
	public Texture2D menuBtn;
	public Texture2D backTexture;

	private Rect backgroundRect;
	private Rect bg_settingRect;
	private Rect particle_btn_onRect;
	private Rect vibration_btn_onRect;
	private Rect scrollbarRect;
	private Rect resumeBtnRect;
	private Rect menuBtnRect;
	private Rect backBtnRect;

	public GUISkin settingGUISkin;
	public GUIStyle btn_style;
	public GUIStyle resumeStyle;
	public GUIStyle menuStyle;
	public GUIStyle scrollbarStyle;
	public GUIStyle backStyle;

	private float animTime;
	private float animFrequency = 30;//每次运动完成的时间
	private float oriPosition;
	private float oriResumePosition;
	private float oriMenuPosition;
	private float offsetX;
	private float offsetResumeX;
	private float offsetMenuX;

	/// <summary>
	/// Stays true until the first Update in SettingMode, and is set back to true on leaving the
	/// mode so the next entry lays out and animates again.
	/// </summary>
	private bool isFirst = true;

	void Start(){
		InitRect();
	}

	/// <summary>
	/// The first frame in SettingMode calls InitRect, which puts the sliding rectangles back at
	/// their start positions.
	/// </summary>
	void Update(){
		if (Config.ScreenMode == Config.SettingMode) {
			if (isFirst) {
				InitRect();
				isFirst = false;
			}
		} else {
			isFirst = true;
		}
	}

	void OnGUI () {
		// OnGUI runs several times per frame, so everything here is drawn and handled only while
		// ScreenMode is SettingMode.
		if (Config.ScreenMode == Config.SettingMode) {	// setting page
			//动画
			OffsetAnimation();

			GUI.skin = settingGUISkin;
			GUI.DrawTexture(backgroundRect, background);
			GUI.DrawTexture(bg_settingRect, bg_setting);

			//particle
			if (VariableBank.Current.IsParticle == true) {
				// Each toggle draws the texture for its current state. A click plays the button
				// sound through the Audio object, flips the flag and saves the whole
				// VariableBank.Current.
				if (GUI.Button(particle_btn_onRect, btn_on, btn_style)) {
					GameObject.Find("Audio").SendMessage("PlayAudio", AudioManager.audio_btn);
					VariableBank.Current.IsParticle = false;
					//存储数据
					DataHandler.Current.SaveData(VariableBank.Current);
				}
			} else {
				if (GUI.Button(particle_btn_onRect, btn_off, btn_style)) {
					GameObject.Find("Audio").SendMessage("PlayAudio", AudioManager.audio_btn);
					VariableBank.Current.IsParticle = true;
					//存储数据
					DataHandler.Current.SaveData(VariableBank.Current);
				}
			}

			//vibration
			if (VariableBank.Current.IsVibration == true) {
				if (GUI.Button(vibration_btn_onRect, btn_on, btn_style)) {
					GameObject.Find("Audio").SendMessage("PlayAudio", AudioManager.audio_btn);
					VariableBank.Current.IsVibration = false;
					//存储数据
					DataHandler.Current.SaveData(VariableBank.Current);
				}
			} else {
				if (GUI.Button(vibration_btn_onRect, btn_off, btn_style)) {
					GameObject.Find("Audio").SendMessage("PlayAudio", AudioManager.audio_btn);
					VariableBank.Current.IsVibration = true;
					//存储数据
					DataHandler.Current.SaveData(VariableBank.Current);
				}
			}
		
			//volume
			if (VariableBank.Current.volume > 0) {
				// Any volume above zero counts as on. Clicking sets it to 0, and clicking while
				// off sets 100, so an earlier level is not restored.
				if (GUI.Button(scrollbarRect, btn_on, scrollbarStyle)) {
					GameObject.Find("Audio").SendMessage("PlayAudio", AudioManager.audio_btn);
					VariableBank.Current.volume = 0;
					//存储数据
					DataHandler.Current.SaveData(VariableBank.Current);
				}
			} else {
				if (GUI.Button(scrollbarRect, btn_off, scrollbarStyle)) {
					GameObject.Find("Audio").SendMessage("PlayAudio", AudioManager.audio_btn);
					VariableBank.Current.volume = 100;
					//存储数据
					DataHandler.Current.SaveData(VariableBank.Current);
				}
 			}

			// Resume and menu appear only while this flag is set, and both buttons clear it.
			if (Config.isGamePlayToSetting == true) {
				if (GUI.Button(resumeBtnRect, "", resumeStyle)) {
					GameObject.Find("Audio").SendMessage("PlayAudio", AudioManager.audio_btn);
					// GamePlayMode returns to play without resetting anything.
					Config.ScreenMode = Config.GamePlayMode;
					Config.isGamePlayToSetting = false;
				}
				if (GUI.Button(menuBtnRect, "", menuStyle)) {
					GameObject.Find("Audio").SendMessage("PlayAudio", AudioManager.audio_btn);
					Config.ScreenMode = Config.MenuMode;
					// Removes every object tagged ball, then asks the GamePlay object to reset its
					// parameters.
					DestroyBall();
					Config.isGamePlayToSetting = false;
					GameObject.Find("GamePlay").SendMessage("InitParamGamePlay");
				}
			}
		}
	}

	private void InitRect(){
		ScreenConfig.getScreenScale();

		backgroundRect = new Rect (0, 0, Screen.width, Screen.height);

		backBtnRect = new Rect(Screen.width / 2 - backTexture.width * ScreenConfig.proportionScreenX * 2.8f, Screen.height - backTexture.height * ScreenConfig.proportionScreenX * 1.33f, backTexture.width * ScreenConfig.proportionScreenX, backTexture.height * ScreenConfig.proportionScreenX);
		// Centers the panel: for a 1080-wide screen and a scaled panel width of 800, x = (1080 -
		// 800) / 2 = 140.
		bg_settingRect = new Rect ((Screen.width - bg_setting.width * ScreenConfig.proportionScreenX) / 2, (Screen.height - bg_setting.height * ScreenConfig.proportionScreenX) / 2, bg_setting.width * ScreenConfig.proportionScreenX, bg_setting.height * ScreenConfig.proportionScreenX);
		// Screen widths of 720 and 800 use these vertical fractions; every other width uses the
		// ones in the else branch.
		if (Screen.width == 720 || Screen.width == 800) {
			// Toggles start at x = Screen.width, just past the right edge. Their y subtracts two
			// thirds of the scaled button height, and this stays in float because the int height
			// is multiplied by a float first.
			particle_btn_onRect = new Rect (Screen.width, Screen.height * 0.64f - btn_on.height * ScreenConfig.proportionScreenX * 2/3, btn_on.width * ScreenConfig.proportionScreenX, btn_on.height * ScreenConfig.proportionScreenX);
			vibration_btn_onRect = new Rect (Screen.width, Screen.height * 0.56f - btn_on.height * ScreenConfig.proportionScreenX * 2/3, btn_on.width * ScreenConfig.proportionScreenX, btn_on.height * ScreenConfig.proportionScreenX);
			scrollbarRect = new Rect (Screen.width, Screen.height * 0.44f, btn_on.width * ScreenConfig.proportionScreenX, btn_on.height * ScreenConfig.proportionScreenX);
		} else {
			particle_btn_onRect = new Rect (Screen.width, Screen.height * 0.663f - btn_on.height * ScreenConfig.proportionScreenX * 2/3, btn_on.width * ScreenConfig.proportionScreenX, btn_on.height * ScreenConfig.proportionScreenX);
			vibration_btn_onRect = new Rect (Screen.width, Screen.height * 0.57f - btn_on.height * ScreenConfig.proportionScreenX * 2/3, btn_on.width * ScreenConfig.proportionScreenX, btn_on.height * ScreenConfig.proportionScreenX);
			scrollbarRect = new Rect (Screen.width, Screen.height * 0.44f, btn_on.width * ScreenConfig.proportionScreenX, btn_on.height * ScreenConfig.proportionScreenX);
		}
		// Both buttons sit just under the centered panel: with a height of 1280 and a scaled panel
		// height of 800, y = (1280 + 800) / 2 = 1040.
		resumeBtnRect = new Rect (0, (Screen.height + bg_setting.height * ScreenConfig.proportionScreenX) / 2, resumeBtn.width * ScreenConfig.proportionScreenX, resumeBtn.height * ScreenConfig.proportionScreenX);
		menuBtnRect = new Rect (Screen.width, (Screen.height + bg_setting.height * ScreenConfig.proportionScreenX) / 2, menuBtn.width * ScreenConfig.proportionScreenX, menuBtn.height * ScreenConfig.proportionScreenX);

		//计算offset
		oriResumePosition = (Screen.width - bg_setting.width * ScreenConfig.proportionScreenX)/2 + 25*ScreenConfig.proportionScreenX;
		oriMenuPosition = (Screen.width - bg_setting.width * ScreenConfig.proportionScreenX)/2 + 25*ScreenConfig.proportionScreenX + bg_setting.width * ScreenConfig.proportionScreenX*0.7f;
		oriPosition = Screen.width * 0.5f + btn_on.width * ScreenConfig.proportionScreenX/5;

		// Each distance is covered in about animFrequency / 2 = 15 steps: for width 1000 and
		// oriPosition 560, offsetX = 440 / 30 * 2 ≈ 29.3 pixels.
		offsetX = (Screen.width - oriPosition) / animFrequency * 2;
		offsetResumeX = (oriResumePosition) / animFrequency * 2;
		offsetMenuX = (Screen.width - oriMenuPosition) / animFrequency * 2;
	}

	void OffsetAnimation(){
		// Time.time is fixed within a frame and animTime is updated after a step, so the repeated
		// OnGUI calls move the rectangles at most once per frame.
		if(Time.time - animTime > 0.005f){
			// The three toggles share offsetX and the same start and stop x, so the particle
			// rectangle alone gates them.
			if(particle_btn_onRect.x > oriPosition){
				particle_btn_onRect.Set(particle_btn_onRect.x - offsetX, particle_btn_onRect.y, particle_btn_onRect.width, particle_btn_onRect.height);
				vibration_btn_onRect.Set(vibration_btn_onRect.x - offsetX, vibration_btn_onRect.y, vibration_btn_onRect.width, vibration_btn_onRect.height);
				scrollbarRect.Set(scrollbarRect.x - offsetX, scrollbarRect.y, scrollbarRect.width, scrollbarRect.height);
			}
			if(resumeBtnRect.x < oriResumePosition){
				resumeBtnRect.Set(resumeBtnRect.x + offsetResumeX, resumeBtnRect.y, resumeBtnRect.width, resumeBtnRect.height);
			}
			if(menuBtnRect.x > oriMenuPosition){
				menuBtnRect.Set(menuBtnRect.x - offsetMenuX, menuBtnRect.y, menuBtnRect.width, menuBtnRect.height);
			}
			animTime = Time.time;
		}
	}

	void DestroyBall(){
		GameObject[] balls_left = GameObject.FindGameObjectsWithTag("ball");
		for (int i = 0; i < balls_left.Length; i++) {
			Destroy(balls_left [i]);
		}
	}
}
