/*
 * Draws a ticket-to-token exchange screen with Unity's immediate-mode GUI while Config.ScreenMode
 * is ExChangeMode or ExChangeTipMode. Start calls InitRect once to fix the resting positions and
 * the per-step slide distances. OnGUI then runs on each GUI event in one of two states held by
 * isTip. In the selection state the player picks one of three bundles and confirms, which spends
 * tickets from VariableBank.Current when the balance suffices and opens a result panel. In the
 * result state the selection panel slides off and the result panel slides in, until its button or
 * IsKeyDownTip clears isTip and isYes.
 */
using UnityEngine;

public class ExChange : MonoBehaviour
{
	public GUIStyle scoreTextStyle;
	public GUIStyle btn_buttonStyle;
	public GUIStyle btn_okStyle;
	public GUIStyle btn_noStyle;
	public GUIStyle btn_yesStyle;
	public GUIStyle yes_textStyle;
	
	public Texture2D background;
	public Texture2D bg_exchange;
	public Texture2D bg_sorry;
	public Texture2D bg_yes;
	public Texture2D btn_button;
	public Texture2D btn_button_on;
	public Texture2D btn_no;
	public Texture2D btn_ok;
	public Texture2D btn_sorry;
	public Texture2D btn_yes;
	private Rect backgroundRect;
	private Rect bg_exchangeRect;
	private Rect bg_sorryRect;
	private Rect bg_yesRect;
	private Rect btn_button1Rect;
	private Rect btn_button2Rect;
	private Rect btn_button3Rect;
	private Rect btn_button_onRect;
	private Rect btn_noRect;
	private Rect btn_okRect;
	private Rect btn_sorryRect;
	private Rect btn_yesRect;
	private Rect scoreTextRect;
	private Rect yes_textRect;
	
	/// <summary>
	/// Tokens for the current choice, refreshed from selectIndex at the top of each OnGUI pass: 1,
	/// 4 or 10.
	/// </summary>
	private int changeTokens = 0;
	/// <summary>
	/// isTip selects the result state; isYes records whether the last confirmed exchange went
	/// through, which picks the success or sorry panel.
	/// </summary>
	private bool isTip = false;
	private bool isYes = false;
	
	/// <summary>
	/// Time.time of each slide group's last step; separate clocks let groups step independently.
	/// animTime, animTime2 and animTime5 drive sliding out; animTime3 and animTime4 drive sliding
	/// in.
	/// </summary>
	private float animTime = 0F;
	private float animTime2 = 0F;
	private float animTime3 = 0F;
	private float animTime4 = 0F;
	private float animTime5 = 0F;
	/// <summary>
	/// Pixels moved per step, set once in InitRect.
	/// </summary>
	private float offsetScoreX;
	private float offsetNoX;
	private float offsetBgX;
	private float offsetOkX;
	private float offsetBtnX;
	private float offsetBgYesX;
	private float offsetBtnYesX;
	/// <summary>
	/// Target x positions: oriScorePosition and oriOkPosition are the starting spots the slide-in
	/// returns to, and oriBgYesPosition and btnYesPosition are the centred x of the result panel
	/// and its button.
	/// </summary>
	private float oriScorePosition;
	private float oriOkPosition;
	private float oriBgYesPosition;
	private float btnYesPosition;
	
	/// <summary>
	/// Chosen bundle, 1 to 3, starting on the smallest.
	/// </summary>
	int selectIndex = 1;
	/// <summary>
	/// Divides each travel distance; at a frame factor of 1 a slide takes ten steps.
	/// </summary>
	float animFrequency = 10;
	
	void Start()
	{
		InitRect();
	}
	
	void OnGUI()
	{
		if (Config.ScreenMode == Config.ExChangeMode || Config.ScreenMode == Config.ExChangeTipMode) {
			
			// Recomputed every pass so the result label and the affordability check below use the
			// current choice.
			switch (this.selectIndex) {
				case 1:
					this.changeTokens = 1;
					break;
				case 2:
					this.changeTokens = 4;
					break;
				case 3:
					this.changeTokens = 10;
					break;
			}
			if (this.isTip) {
				this.OffsetOutAnimation();
				GUI.DrawTexture(this.backgroundRect, this.background);
				// isYes false means the last confirm found too few tickets, so the sorry texture
				// is drawn in the result panel's rect.
				if (this.isYes == false) {
					GUI.DrawTexture(this.bg_yesRect, this.bg_sorry);
					if (GUI.Button(this.btn_yesRect, string.Empty, this.btn_yesStyle)) {
						// Sound goes through SendMessage to the scene object named Audio, so that
						// object must exist or Find returns null.
						GameObject.Find("Audio").SendMessage("PlayAudio", AudioManager.audio_btn);
						this.isTip = false;
						this.isYes = false;
					}
				} else {
					GUI.DrawTexture(this.bg_yesRect, this.bg_yes);
					GUI.Label(this.yes_textRect, this.changeTokens.ToString(), this.yes_textStyle);
					if (GUI.Button(this.btn_yesRect, string.Empty, this.btn_yesStyle)) {
						GameObject.Find("Audio").SendMessage("PlayAudio", AudioManager.audio_btn);
						this.isTip = false;
						this.isYes = false;
					}
				}

				// The selection screen's confirm and cancel buttons are still drawn while they
				// slide out, but their clicks are ignored in this state.
				GUI.Button(this.btn_okRect, string.Empty, this.btn_yesStyle);
				GUI.Button(this.btn_noRect, string.Empty, this.btn_noStyle);
				// Shows the balance after any deduction just made.
				GUI.Label(scoreTextRect, VariableBank.Current.TotalTickets.ToString(), scoreTextStyle);
			} else {
				this.OffsetInAnimation();
				GUI.DrawTexture(this.backgroundRect, this.background);
				GUI.DrawTexture(this.bg_exchangeRect, this.bg_exchange);
				
				GUI.Label(scoreTextRect, VariableBank.Current.TotalTickets.ToString(), scoreTextStyle);
				// The choice buttons come before the highlight switch, so a click changes
				// selectIndex and the new highlight appears in the same pass.
				if (GUI.Button(btn_button1Rect, string.Empty, btn_buttonStyle)) {
					this.selectIndex = 1;
				}
				if (GUI.Button(btn_button2Rect, string.Empty, btn_buttonStyle)) {
					this.selectIndex = 2;
				}
				if (GUI.Button(btn_button3Rect, string.Empty, btn_buttonStyle)) {
					this.selectIndex = 3;
				}
				// The on texture is drawn over the selected button and the plain one over the
				// other two, on top of the button styles.
				switch (this.selectIndex) {
					case 1:
						GUI.DrawTexture(this.btn_button1Rect, this.btn_button_on);
						GUI.DrawTexture(this.btn_button2Rect, this.btn_button);
						GUI.DrawTexture(this.btn_button3Rect, this.btn_button);
						break;
					case 2:
						GUI.DrawTexture(this.btn_button1Rect, this.btn_button);
						GUI.DrawTexture(this.btn_button2Rect, this.btn_button_on);
						GUI.DrawTexture(this.btn_button3Rect, this.btn_button);
						break;
					case 3:
						GUI.DrawTexture(this.btn_button1Rect, this.btn_button);
						GUI.DrawTexture(this.btn_button2Rect, this.btn_button);
						GUI.DrawTexture(this.btn_button3Rect, this.btn_button_on);
						break;
				}
				if (GUI.Button(btn_okRect, string.Empty, btn_yesStyle)) {
					// Affordability is checked against changeTokens times Config.TicketToToken,
					// while the amounts taken below are fixed per bundle. On a shortfall nothing
					// changes and isYes stays false, so the sorry panel is shown.
					if (VariableBank.Current.TotalTickets >= (this.changeTokens * Config.TicketToToken)) {
						switch (this.selectIndex) {
							case 1:
								// Example: bundle 3 with 300 tickets leaves 50 tickets and adds 10
								// tokens, provided the check above passed.
								VariableBank.Current.TotalTickets -= 25;
								VariableBank.Current.TotalTokens += 1;
								break;
							case 2:
								VariableBank.Current.TotalTickets -= 100;
								VariableBank.Current.TotalTokens += 4;
								break;
							case 3:
								VariableBank.Current.TotalTickets -= 250;
								VariableBank.Current.TotalTokens += 10;
								break;
						}
						isYes = true;
					}
					// The mode is switched to ExChangeTipMode and the result panel opened on both
					// success and shortfall; only isYes tells them apart. The outer guard accepts
					// ExChangeTipMode as well as ExChangeMode, so the screen keeps drawing after this
					// change.
					Config.ScreenMode = Config.ExChangeTipMode;
					this.isTip = true;
					GameObject.Find("Audio").SendMessage("PlayAudio", AudioManager.audio_btn);
				}
				if (GUI.Button(btn_noRect, string.Empty, btn_noStyle)) {
					// HomePageMode, ExChangeMode and ExChangeTipMode all return home, so leaving after
					// one or more exchanges still lands there. Any other previous mode returns to the
					// menu.
					if (Config.PreviousMode == Config.HomePageMode || Config.PreviousMode == Config.ExChangeMode || Config.PreviousMode == Config.ExChangeTipMode) {
						Config.ScreenMode = Config.HomePageMode;
					}
					else {
						Config.ScreenMode = Config.MenuMode;
					}
					GameObject.Find("Audio").SendMessage("PlayAudio", AudioManager.audio_btn);
				}
			}
		}
	}
	/// <summary>
	/// Same reset as the result panel's button; Config.ScreenMode is left as it is.
	/// </summary>
	void IsKeyDownTip ()
	{
		this.isTip = false;
		this.isYes = false;
	}
	private void InitRect ()
	{
		// Sizes scale by ScreenConfig.proportionScreenX even for heights, keeping each texture's
		// aspect ratio; only scoreTextRect uses proportionScreenY for its height.
		ScreenConfig.getScreenScale();
		this.backgroundRect = new Rect(0f, 0f, Screen.width, Screen.height);
		// Centred on screen: a 1000 px wide screen and a 400 px scaled width give x = 300.
		this.bg_exchangeRect = new Rect((Screen.width - (this.bg_exchange.width* ScreenConfig.proportionScreenX))/2, (Screen.height - (this.bg_exchange.height * ScreenConfig.proportionScreenX))/2, this.bg_exchange.width * ScreenConfig.proportionScreenX, this.bg_exchange.height*ScreenConfig.proportionScreenX);
		scoreTextRect = new Rect(Screen.width * 0.6f, Screen.height * 0.445f, 150 * ScreenConfig.proportionScreenX, 50 * ScreenConfig.proportionScreenY);
        print("height,width==> " +Screen.height + ", "+ Screen.width);
        // Screens 640, 600 and 800 px wide get their own positions for the three choice buttons,
        // and 600 and 800 also move the score label. Any other width uses the default fractions.
        if (Screen.width == 640)
		{
			btn_button1Rect = new Rect(Screen.width * 0.19f, Screen.height * 0.515f, this.btn_button.width * ScreenConfig.proportionScreenX, this.btn_button.height * ScreenConfig.proportionScreenX);
			btn_button3Rect = new Rect(Screen.width * 0.19f, Screen.height * 0.673f, this.btn_button.width * ScreenConfig.proportionScreenX, this.btn_button.height * ScreenConfig.proportionScreenX);
			btn_button2Rect = new Rect(Screen.width * 0.19f, Screen.height * 0.594f, this.btn_button.width * ScreenConfig.proportionScreenX, this.btn_button.height * ScreenConfig.proportionScreenX);
		}
		else if (Screen.width == 600)
		{
			btn_button1Rect = new Rect(Screen.width * 0.17f, Screen.height * 0.515f, this.btn_button.width * ScreenConfig.proportionScreenX, this.btn_button.height * ScreenConfig.proportionScreenX);
			btn_button3Rect = new Rect(Screen.width * 0.17f, Screen.height * 0.66f, this.btn_button.width * ScreenConfig.proportionScreenX, this.btn_button.height * ScreenConfig.proportionScreenX);
			btn_button2Rect = new Rect(Screen.width * 0.17f, Screen.height * 0.585f, this.btn_button.width * ScreenConfig.proportionScreenX, this.btn_button.height * ScreenConfig.proportionScreenX);
			
			scoreTextRect = new Rect(Screen.width * 0.6f, Screen.height * 0.45f, 150 * ScreenConfig.proportionScreenX, 50 * ScreenConfig.proportionScreenY);
			
		}
		else if (Screen.width == 800)
		{
			btn_button1Rect = new Rect(Screen.width * 0.24f, Screen.height * 0.51f, this.btn_button.width * ScreenConfig.proportionScreenX, this.btn_button.height * ScreenConfig.proportionScreenX);
			btn_button3Rect = new Rect(Screen.width * 0.24f, Screen.height * 0.633f, this.btn_button.width * ScreenConfig.proportionScreenX, this.btn_button.height * ScreenConfig.proportionScreenX);
			btn_button2Rect = new Rect(Screen.width * 0.24f, Screen.height * 0.573f, this.btn_button.width * ScreenConfig.proportionScreenX, this.btn_button.height * ScreenConfig.proportionScreenX);
			scoreTextRect = new Rect(Screen.width * 0.6f, Screen.height * 0.46f, 150 * ScreenConfig.proportionScreenX, 50 * ScreenConfig.proportionScreenY);
		}
		else
		{
			btn_button1Rect = new Rect(Screen.width * 0.19f, Screen.height * 0.515f, this.btn_button.width * ScreenConfig.proportionScreenX, this.btn_button.height * ScreenConfig.proportionScreenX);
			btn_button3Rect = new Rect(Screen.width * 0.19f, Screen.height * 0.65f, this.btn_button.width * ScreenConfig.proportionScreenX, this.btn_button.height * ScreenConfig.proportionScreenX);
			btn_button2Rect = new Rect(Screen.width * 0.19f, Screen.height * 0.58f, this.btn_button.width * ScreenConfig.proportionScreenX, this.btn_button.height * ScreenConfig.proportionScreenX);
			
		}
		btn_okRect = new Rect(Screen.width * 0.18f, Screen.height * 0.8f, this.btn_ok.width * ScreenConfig.proportionScreenX, this.btn_ok.height * ScreenConfig.proportionScreenX);
		btn_noRect = new Rect(Screen.width * 0.82f - (this.btn_no.width * ScreenConfig.proportionScreenX), Screen.height * 0.8f, this.btn_no.width * ScreenConfig.proportionScreenX, this.btn_no.height * ScreenConfig.proportionScreenX);
		// The result panel and its button start at the left edge, x = 0; OffsetOutAnimation slides
		// them to the centred positions computed below.
		this.bg_yesRect = new Rect(0f, (Screen.height - (this.bg_yes.height * ScreenConfig.proportionScreenX))/2, this.bg_yes.width * ScreenConfig.proportionScreenX, this.bg_yes.height * ScreenConfig.proportionScreenX);
		this.btn_yesRect = new Rect(0f, Screen.height * 0.58f, this.btn_yes.width * ScreenConfig.proportionScreenX, this.btn_yes.height * ScreenConfig.proportionScreenX);
		this.yes_textRect = new Rect(Screen.width * 0.4f, Screen.height * 0.445f, 100 * ScreenConfig.proportionScreenX, 50 * ScreenConfig.proportionScreenX);
		oriScorePosition = scoreTextRect.x;
		oriOkPosition = btn_okRect.x;
		oriBgYesPosition = (Screen.width - (this.bg_yes.width * ScreenConfig.proportionScreenX))/2;
		btnYesPosition = (Screen.width - (this.btn_yes.width * ScreenConfig.proportionScreenX))/2;
		// Time.deltaTime is sampled only here, so step sizes stay fixed for the object's lifetime.
		// At 0.02 s the factor is 1 and a slide takes ten steps; at 0.04 s it is 2 and takes about
		// five.
		float frameFactor = Time.deltaTime * 50;
		// Score and cancel button travel from their position to the right edge; the rest travel
		// from the left edge to their position. Example: score at x = 600 on a 1000 px screen with
		// factor 1 moves 40 px per step.
		this.offsetScoreX = ((Screen.width - this.scoreTextRect.x)/this.animFrequency) * frameFactor;
		this.offsetNoX = ((Screen.width - this.btn_noRect.x)/this.animFrequency) * frameFactor;
		this.offsetOkX = (this.btn_okRect.x/this.animFrequency) * frameFactor;
		this.offsetBgX = (this.bg_exchangeRect.x/this.animFrequency) * frameFactor;
		this.offsetBtnX = (this.btn_button1Rect.x/this.animFrequency) * frameFactor;
		this.offsetBgYesX = (this.oriBgYesPosition/this.animFrequency) * frameFactor;
		this.offsetBtnYesX = (this.btnYesPosition/this.animFrequency) * frameFactor;
	}
	/// <summary>
	/// Slides score and cancel right, and the confirm button, panel and choice buttons left, while
	/// bringing the result panel to the centre. Each group steps at most once per
	/// Config.sliderAnimationTime and stops when it is off screen or centred.
	/// </summary>
	private void OffsetOutAnimation()
	{
		if (Time.time - animTime > Config.sliderAnimationTime && scoreTextRect.x <= Screen.width) {
			scoreTextRect.Set(scoreTextRect.x + offsetScoreX, scoreTextRect.y, scoreTextRect.width, scoreTextRect.height);
			btn_noRect.Set(btn_noRect.x + offsetNoX, btn_noRect.y, btn_noRect.width, btn_noRect.height);
			animTime = Time.time;
		}
		// The panel and choice buttons stop with the confirm button, once its right edge reaches
		// 0, not by their own positions.
		if (Time.time - animTime2 > Config.sliderAnimationTime && btn_okRect.x + btn_okRect.width > 0f) {
			btn_okRect.Set(btn_okRect.x - offsetOkX, btn_okRect.y, btn_okRect.width, btn_okRect.height);
			bg_exchangeRect.Set(bg_exchangeRect.x - offsetBgX, bg_exchangeRect.y, bg_exchangeRect.width, bg_exchangeRect.height);
			btn_button1Rect.Set(btn_button1Rect.x - offsetBtnX, btn_button1Rect.y, btn_button1Rect.width, btn_button1Rect.height);
			btn_button2Rect.Set(btn_button2Rect.x - offsetBtnX, btn_button2Rect.y, btn_button2Rect.width, btn_button2Rect.height);
			btn_button3Rect.Set(btn_button3Rect.x - offsetBtnX, btn_button3Rect.y, btn_button3Rect.width, btn_button3Rect.height);
			animTime2 = Time.time;
		}
		// The result button has no test of its own; it takes as many steps as the panel, and
		// because both offsets scale by the same factor it ends near its centre together with the
		// panel.
		if (Time.time - animTime5 > Config.sliderAnimationTime && this.bg_yesRect.x < this.oriBgYesPosition) {
			this.bg_yesRect.Set(this.bg_yesRect.x + this.offsetBgYesX, this.bg_yesRect.y, this.bg_yesRect.width, this.bg_yesRect.height);
			this.btn_yesRect.Set(this.btn_yesRect.x + this.offsetBtnYesX, this.btn_yesRect.y, this.btn_yesRect.width, this.btn_yesRect.height);
			this.animTime5 = Time.time;
		}
	}
	
	/// <summary>
	/// Runs every selection-state pass and moves groups back toward their resting positions.
	/// </summary>
	private void OffsetInAnimation()
	{
		// Resetting the result panel to x = 0 on every pass means it slides in again from the left
		// the next time.
		this.bg_yesRect.Set(0, this.bg_yesRect.y, this.bg_yesRect.width, this.bg_yesRect.height);
		this.btn_yesRect.Set(0, this.btn_yesRect.y, this.btn_yesRect.width, this.btn_yesRect.height);
		// This group steps at most once per 0.005 s rather than per Config.sliderAnimationTime.
		// Before any slide-out everything is already at rest, so neither branch moves.
		if (Time.time - animTime3 > 0.005F && scoreTextRect.x > oriScorePosition) {
			scoreTextRect.Set(scoreTextRect.x - offsetScoreX, scoreTextRect.y, scoreTextRect.width, scoreTextRect.height);
			btn_noRect.Set(btn_noRect.x - offsetNoX, btn_noRect.y, btn_noRect.width, btn_noRect.height);
			animTime3 = Time.time;
		}
		// Comparing whole pixels lets the slide stop even when float steps do not land exactly on
		// oriOkPosition.
		if (Time.time - animTime4 > Config.sliderAnimationTime && (int)btn_okRect.x < (int)oriOkPosition) {
			btn_okRect.Set(btn_okRect.x + offsetOkX, btn_okRect.y, btn_okRect.width, btn_okRect.height);
			bg_exchangeRect.Set(bg_exchangeRect.x + offsetBgX, bg_exchangeRect.y, bg_exchangeRect.width, bg_exchangeRect.height);
			btn_button1Rect.Set(btn_button1Rect.x + offsetBtnX, btn_button1Rect.y, btn_button1Rect.width, btn_button1Rect.height);
			btn_button2Rect.Set(btn_button2Rect.x + offsetBtnX, btn_button2Rect.y, btn_button2Rect.width, btn_button2Rect.height);
			btn_button3Rect.Set(btn_button3Rect.x + offsetBtnX, btn_button3Rect.y, btn_button3Rect.width, btn_button3Rect.height);
			animTime4 = Time.time;
		}
	}
}
