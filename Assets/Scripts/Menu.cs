/*
 * Draws the main menu and the out-of-tokens screen with immediate-mode GUI. It picks what to draw
 * from the shared Config.ScreenMode and eases the menu camera toward a fixed pose while the menu
 * is up. Start builds every button Rect once from the screen size and texture sizes. OnGUI reads
 * and writes Config.ScreenMode and Config.PreviousMode, so the other screen scripts react to the
 * switches made here. The store, cart and ranking buttons set Config.isToAndroid and then hand off
 * to the Android activity. Opening settings from the menu slides six buttons off screen step by
 * step, and returning slides them back, by moving the same Rect fields the buttons are drawn at.
 */
using UnityEngine;

public class Menu : MonoBehaviour
{
    public Camera menuCamera;
    public Texture2D playBtn;			//开始游戏按钮图片
    public Texture2D buyBtn;			//购买按钮图片
    public Texture2D exchangeBtn;		//兑奖按钮图片
    public Texture2D settingBtn;		//设置按钮图片
    public Texture2D highSocreBtn;	    //排行榜按钮图片
    public Texture2D shoppingCart;	    //购物车图片
    public Texture2D backgourdTexture;

    public Texture2D brokeTexture;
    public Texture2D btn_melrarelTexture;     //进到官网
    public Texture2D btn_buytokensTexture;     //进入商店按钮
    public Texture2D btn_ticketsexchangeTexture;
    public Texture2D number_giftTexture;

    public Texture2D backTexture;       //返回按钮

    public GUIStyle playStyle;			//开始游戏按钮风格
    public GUIStyle buyStyle;			//购买游戏按钮风格
    public GUIStyle exchangeStyle;		//兑奖按钮风格
    public GUIStyle settingStyle;		//设置按钮风格
    public GUIStyle highScoreStyle;	    //排行榜按钮风格
    public GUIStyle shoppingCartStyle;	//购物车按钮风格
    public GUIStyle btn_melrarelStyle;
    public GUIStyle btn_buytokensStyle;
    public GUIStyle btn_ticketsexchangeStyle;
    public GUIStyle brokeTextStyle;
    public GUIStyle buyCountStyle;

    public GUIStyle backStyle;          //返回按钮样式

    private Rect playRect;		//开始游戏按钮Rect
    private Rect buyRect;		//购买按钮Rect
    private Rect exchangeRect;	//兑奖按钮Rect
    private Rect settingRect;	//设置按钮Rect
    private Rect highScoreRect;	//排行榜按钮Rect
    private Rect shoppingCartRect;	//购物车按钮Rect
    private Rect backgourdRect;
    private Rect brokeRect;
    private Rect btn_melrarelRect;
    private Rect btn_buytokensRect;
    private Rect btn_ticketsexchangeRect;
    private Rect brokeTextRect;
    private Rect numberGiftRect;

    private Rect backBtnRect;//返回按钮的Rect


    /// <summary>
    /// Time.time of the last slide-out step. Steps are at least Config.sliderAnimationTime seconds
    /// apart.
    /// </summary>
    private float animTime;
    /// <summary>
    /// Time.time of the last slide-back step, kept apart from animTime so each direction is
    /// throttled on its own.
    /// </summary>
    private float animTime2;
    /// <summary>
    /// Splits each travel distance into steps. With 10 and a frame factor of 1, a button moves a
    /// tenth of its measured distance per step.
    /// </summary>
    private float animFrequency = 10;

    /// <summary>
    /// Measured in InitRect. It is the gap from the play button's left edge to the right screen
    /// edge; the next three are the setting, high-score and buy buttons' starting x.
    /// </summary>
    private float oriPlayPosition;
    private float oriSettingPosition;
    private float oriHighScorePosition;
    private float oriBuyPosition;
    /// <summary>
    /// Per-step x offsets, fixed once in InitRect. The buy, exchange and cart buttons reuse the
    /// setting and high-score offsets rather than having their own.
    /// </summary>
    private float offsetPlayX;
    private float offsetSettingX;
    private float offsetHighScoreX;

	//Button react to the key的初始化
	void Start () {

        // Every Rect depends on Screen size and texture sizes, and in this class it is computed
        // only here.
        InitRect();
	}
	
	//In menu mode, move the camera towards the menu position
	void Update () {
        // The lerp factor 2.5 * deltaTime is about 0.042 at 60 fps, so each frame covers roughly
        // 4% of the remaining distance. Position and rotation stop updating together once the
        // position is within 0.1 units, whatever the rotation has reached.
        if (Config.ScreenMode == Config.MenuMode
            && Vector3.Distance(menuCamera.transform.position, Config.menuPositionCamera) > 0.1f)
        {
            // Rotation is eased with the same factor and stops when the position condition fails.
            menuCamera.transform.position = Vector3.Lerp(menuCamera.transform.position, Config.menuPositionCamera, 2.5f * Time.deltaTime);
            menuCamera.transform.rotation = Quaternion.Lerp(menuCamera.transform.rotation, Quaternion.Euler(Config.menuRotationCamera), 2.5f * Time.deltaTime);
        }

	}

    //设置页面样式，按钮动作以及按钮动作对应的相关方法
    void OnGUI()
    {
        // The mode blocks are separate ifs, not else-ifs. A mode switch in one block, such as the
        // automatic return to the menu below, lets a later block draw in the same OnGUI pass.
        if(Config.ScreenMode ==Config.BrokeMode)
        {
            GUI.DrawTexture(backgourdRect,backgourdTexture);
            GUI.DrawTexture(brokeRect,brokeTexture);
            // The button shows only its style's images and returns true on the pass the click
            // completes; the store is then opened on the current Android activity.
            if (GUI.Button(btn_buytokensRect, string.Empty, btn_buytokensStyle))
            {
                Config.isToAndroid = true;
                GameObject.Find("Audio").SendMessage("PlayAudio", AudioManager.audio_btn);
                AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
                jo.Call("showStore");
            }
            // Config.PreviousMode is not changed here. When this screen was reached from the play
            // button it is already BrokeMode, so the back key in the exchange screen returns here.
            if (GUI.Button(btn_ticketsexchangeRect, string.Empty, btn_ticketsexchangeStyle))
            {
                Config.ScreenMode = Config.ExChangeMode;
                GameObject.Find("Audio").SendMessage("PlayAudio", AudioManager.audio_btn);
            }
            // Shows SurplusOnLinRewardTime as plain text inside the broke panel.
            GUI.Label(brokeTextRect,VariableBank.Current.SurplusOnLinRewardTime.ToString(), brokeTextStyle);
            // Checked on every GUI pass. As soon as TotalTokens reaches the cost of one game, the
            // screen goes back to the menu with no input.
            if (VariableBank.Current.TotalTokens >= Config.OnceGameTokenCount)
            {
                Config.ScreenMode = Config.MenuMode;
            }
            // 进到官网按钮
            if (GUI.Button(btn_melrarelRect, string.Empty, btn_melrarelStyle))
            {
                Config.isToAndroid = true;
                GameObject.Find("Audio").SendMessage("PlayAudio", AudioManager.audio_btn);
                Application.OpenURL("http://games.example/moregames/index.html");
            }
        }

        // The slide back runs before any button is drawn, so the buttons appear at their latest
        // positions. It does nothing once they are home.
        if (Config.ScreenMode == Config.MenuMode) {
            OffsetBackAnimation();
            if (GUI.Button(playRect, string.Empty, playStyle))
            {
                // Too few tokens for one game. The broke screen is shown, and it is recorded as
                // the previous mode so the exchange screen's back key can return to it.
                if (VariableBank.Current.TotalTokens < Config.OnceGameTokenCount)
                {
                    Config.ScreenMode = Config.BrokeMode;
                    Config.PreviousMode = Config.BrokeMode;
                }
                else
                {
                    // The mode is switched first; then the GamePlay object is asked by SendMessage
                    // to run InitParamGamePlay.
                    Config.ScreenMode = Config.GamePlayMode;
                    GameObject.Find("GamePlay").SendMessage("InitParamGamePlay");
                }
                // The play sound fires in both branches, whether a game starts or not.
                GameObject.Find("Audio").SendMessage("PlayAudio", AudioManager.audio_play);
            }
            if (GUI.Button(buyRect, string.Empty, buyStyle))
            {
                Config.isToAndroid = true;
                GameObject.Find("Audio").SendMessage("PlayAudio", AudioManager.audio_btn);
                AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
                jo.Call("showStore");
            }
            if (GUI.Button(exchangeRect, string.Empty, exchangeStyle))
            {                
                GameObject.Find("Audio").SendMessage("PlayAudio", AudioManager.audio_btn);
                // Recorded so that the back key in the exchange screen reaches its default branch
                // and returns to the menu.
                Config.PreviousMode = Config.MenuMode;
                Config.ScreenMode = Config.ExChangeMode;
            }
            if (GUI.Button(settingRect, string.Empty, settingStyle))
            {
                GameObject.Find("Audio").SendMessage("PlayAudio", AudioManager.audio_btn);
                // With Config.isGamePlayToSetting false, this switch starts the slide-out block
                // below in this same pass.
                Config.ScreenMode = Config.SettingMode;
            }
            if (GUI.Button(highScoreRect, string.Empty, highScoreStyle))
            {
                Config.isToAndroid = true;
                GameObject.Find("Audio").SendMessage("PlayAudio", AudioManager.audio_btn);

                // Each rank entry becomes "score,name#". For example, (120, a) and (90, b) give
                // "120,a#90,b#"; an empty list sends an empty string.
                string rankList = string.Empty;
                foreach (UserData u in VariableBank.Current.RankList)
                {
                    rankList += u.score + "," + u.name + "#";
                }
                AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
                jo.Call("startActivity0", rankList);
            }
            if (GUI.Button(shoppingCartRect, string.Empty, shoppingCartStyle))
            {
                Config.isToAndroid = true;
                GameObject.Find("Audio").SendMessage("PlayAudio", AudioManager.audio_btn);

                AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
                jo.Call("showCar");
            }

            // The badge is drawn only for a positive count. The font scales from 26 at a 640-pixel
            // width, so at 1280 it is 52.
            if (Config.wapBuyCount > 0)
            {
                GUI.DrawTexture(numberGiftRect, number_giftTexture);
                buyCountStyle.fontSize = (int)(26 * ((float)Screen.width / 640));
                GUI.Label(numberGiftRect, Config.wapBuyCount.ToString(), buyCountStyle);
            }

        }

        
        // Only when settings were opened from the menu. The buttons are still drawn so they can be
        // seen sliding away, but their return values are ignored, so clicks do nothing.
        if (Config.ScreenMode == Config.SettingMode && !Config.isGamePlayToSetting)
        {
            OffsetLeaveAnimation();
            GUI.Button(playRect, string.Empty, playStyle);
            GUI.Button(settingRect, string.Empty, settingStyle);
            GUI.Button(highScoreRect, string.Empty, highScoreStyle);
            GUI.Button(buyRect, string.Empty, buyStyle);
            GUI.Button(exchangeRect, string.Empty, exchangeStyle);
            GUI.Button(shoppingCartRect, string.Empty, shoppingCartStyle);

            

        }

    }

    private void InitRect()
    {
        // Called before any Rect is built, since every size below is scaled by
        // ScreenConfig.proportionScreenX.
        ScreenConfig.getScreenScale();
        
        // Worked example with width 960, a 300-pixel play texture and scale 1. The play button's x
        // is 640 - 100 = 540, so this gap is 960 - 540 = 420.
        oriPlayPosition = Screen.width - (Screen.width * 2 / 3 - playBtn.width * ScreenConfig.proportionScreenX / 3);
        oriSettingPosition = Screen.width / 2 + buyBtn.width * ScreenConfig.proportionScreenX * 0.2f;
        oriHighScorePosition = Screen.width / 2 + buyBtn.width * ScreenConfig.proportionScreenX * 1.7f;
        oriBuyPosition = Screen.width / 2 - buyBtn.width * ScreenConfig.proportionScreenX * 2.8f;

        backBtnRect = new Rect(0, 0,
            backTexture.width * ScreenConfig.proportionScreenX, backTexture.height * ScreenConfig.proportionScreenX);

        // Screen.width * 2 / 3 is integer division. The button is placed a third of its scaled
        // width left of that point and a third of its height above mid-screen.
        playRect = new Rect(Screen.width * 2 / 3 - playBtn.width * ScreenConfig.proportionScreenX / 3,
            Screen.height / 2 - playBtn.height * ScreenConfig.proportionScreenX / 3,
            playBtn.width * ScreenConfig.proportionScreenX, playBtn.height * ScreenConfig.proportionScreenX);
        // All four bottom buttons use buyBtn's size. Their x factors of -2.8, -1.3, +0.2 and +1.7
        // widths put them 1.5 widths apart, 1.33 heights above the bottom edge.
        buyRect = new Rect(Screen.width / 2 - buyBtn.width * ScreenConfig.proportionScreenX * 2.8f,
            Screen.height - buyBtn.height * ScreenConfig.proportionScreenX * 1.33f,
            buyBtn.width * ScreenConfig.proportionScreenX, buyBtn.height * ScreenConfig.proportionScreenX);
        exchangeRect = new Rect(Screen.width / 2 - buyBtn.width * ScreenConfig.proportionScreenX * 1.3f,
            Screen.height - buyBtn.height * ScreenConfig.proportionScreenX * 1.33f,
            buyBtn.width * ScreenConfig.proportionScreenX, buyBtn.height * ScreenConfig.proportionScreenX);
        settingRect = new Rect(Screen.width / 2 + buyBtn.width * ScreenConfig.proportionScreenX * 0.2f,
            Screen.height - buyBtn.height * ScreenConfig.proportionScreenX * 1.33f,
            buyBtn.width * ScreenConfig.proportionScreenX, buyBtn.height * ScreenConfig.proportionScreenX);
        highScoreRect = new Rect(Screen.width / 2 + buyBtn.width * ScreenConfig.proportionScreenX * 1.7f,
            Screen.height - buyBtn.height * ScreenConfig.proportionScreenX * 1.33f,
            buyBtn.width * ScreenConfig.proportionScreenX, buyBtn.height * ScreenConfig.proportionScreenX);

        // The cart sits 10 scaled pixels from the left edge, half its height below the top third.
        shoppingCartRect = new Rect(10 * ScreenConfig.proportionScreenX, Screen.height / 3+ shoppingCart.height * ScreenConfig.proportionScreenX / 2,
            shoppingCart.width * ScreenConfig.proportionScreenX, shoppingCart.height * ScreenConfig.proportionScreenX);

        // The badge shares the cart's top, and its x makes its right edge line up with the cart's
        // right edge.
        numberGiftRect = new Rect( 10 * ScreenConfig.proportionScreenX + shoppingCart.width * ScreenConfig.proportionScreenX - number_giftTexture.width * ScreenConfig.proportionScreenX , 
            Screen.height / 3+ shoppingCart.height * ScreenConfig.proportionScreenX / 2, 
            number_giftTexture.width * ScreenConfig.proportionScreenX, number_giftTexture.height * ScreenConfig.proportionScreenX);

        //token商城界面
        backgourdRect = new Rect(0, 0, Screen.width, Screen.height);
        // Centred: half of the spare width and height on each side.
        brokeRect = new Rect((Screen.width - brokeTexture.width * ScreenConfig.proportionScreenX) / 2,
            (Screen.height - brokeTexture.height * ScreenConfig.proportionScreenX) / 2,
            brokeTexture.width * ScreenConfig.proportionScreenX, brokeTexture.height * ScreenConfig.proportionScreenX);
        btn_melrarelRect = new Rect(Screen.width - btn_melrarelTexture.width * ScreenConfig.proportionScreenX * 1.3f,
            Screen.height * 0.8f,
            btn_melrarelTexture.width * ScreenConfig.proportionScreenX, btn_melrarelTexture.height * ScreenConfig.proportionScreenX);
        btn_buytokensRect = new Rect((Screen.width - btn_buytokensTexture.width * ScreenConfig.proportionScreenX) / 2,
            Screen.height * 0.5f,
            btn_buytokensTexture.width * ScreenConfig.proportionScreenX, btn_buytokensTexture.height * ScreenConfig.proportionScreenX);
        btn_ticketsexchangeRect = new Rect((Screen.width - btn_ticketsexchangeTexture.width * ScreenConfig.proportionScreenX) / 2,
            Screen.height * 0.62f,
            btn_ticketsexchangeTexture.width * ScreenConfig.proportionScreenX, btn_ticketsexchangeTexture.height * ScreenConfig.proportionScreenX);

        // The label position is chosen by exact screen height. Height 900 takes the last branch,
        // 0.27 by 0.37; height 1080 takes the one above it.
        if (Screen.height == 800)
        {

            brokeTextRect = new Rect(Screen.width * 0.27f, Screen.height * 0.36f,
                100 * ScreenConfig.proportionScreenX, 50 * ScreenConfig.proportionScreenX);
        }
        else if (Screen.height == 960)
        {

            brokeTextRect = new Rect(Screen.width * 0.29f, Screen.height * 0.355f,
                100 * ScreenConfig.proportionScreenX, 50 * ScreenConfig.proportionScreenX);
        }
        else if (Screen.height > 960)
        {
            brokeTextRect = new Rect(Screen.width * 0.32f, Screen.height * 0.365f,
                100 * ScreenConfig.proportionScreenX, 50 * ScreenConfig.proportionScreenX);
        }
        else
        {

            brokeTextRect = new Rect(Screen.width * 0.27f, Screen.height * 0.37f,
                100 * ScreenConfig.proportionScreenX, 50 * ScreenConfig.proportionScreenX);
        }

        
        // The offsets use the frame time seen during Start. A 0.02 s frame gives factor 1, so the
        // 420 gap above makes offsetPlayX 42; a 0.04 s frame would double every step.
        float frameFactor = Time.deltaTime * 50;
        offsetPlayX = oriPlayPosition / animFrequency * frameFactor;
        offsetSettingX = oriSettingPosition / animFrequency * frameFactor;
        offsetHighScoreX = oriHighScorePosition / animFrequency * frameFactor;
    }

    //动画离开
    void OffsetLeaveAnimation() {
        
        // One step per throttle interval, continuing while the setting button's left edge has not
        // passed the right screen edge.
        if (Time.time - animTime > Config.sliderAnimationTime && settingRect.x <= Screen.width)
        {            
            playRect.Set(playRect.x + offsetPlayX, playRect.y, playRect.width, playRect.height);
            settingRect.Set(settingRect.x + offsetSettingX, settingRect.y, settingRect.width, settingRect.height);
            highScoreRect.Set(highScoreRect.x + offsetHighScoreX, highScoreRect.y, highScoreRect.width, highScoreRect.height);
            // The left-hand group moves left, using the high-score and setting offsets.
            buyRect.Set(buyRect.x - offsetHighScoreX, buyRect.y, buyRect.width, buyRect.height);
            exchangeRect.Set(exchangeRect.x - offsetSettingX, exchangeRect.y, exchangeRect.width, exchangeRect.height);
            shoppingCartRect.Set(shoppingCartRect.x - offsetHighScoreX, shoppingCartRect.y, shoppingCartRect.width, shoppingCartRect.height);

            animTime = Time.time;
        }
    }

    void OffsetBackAnimation() {
        // Each step undoes one slide-out step with the same offsets. It stops once the buy button
        // is back within about 10 pixels of oriBuyPosition, compared after truncating both to int.
        if (Time.time - animTime2 > Config.sliderAnimationTime && (int)buyRect.x + 10 < (int)oriBuyPosition)
        {
            playRect.Set(playRect.x - offsetPlayX, playRect.y, playRect.width, playRect.height);
            settingRect.Set(settingRect.x - offsetSettingX, settingRect.y, settingRect.width, settingRect.height);
            highScoreRect.Set(highScoreRect.x - offsetHighScoreX, highScoreRect.y, highScoreRect.width, highScoreRect.height);
            buyRect.Set(buyRect.x + offsetHighScoreX, buyRect.y, buyRect.width, buyRect.height);
            exchangeRect.Set(exchangeRect.x + offsetSettingX, exchangeRect.y, exchangeRect.width, exchangeRect.height);
            shoppingCartRect.Set(shoppingCartRect.x + offsetHighScoreX, shoppingCartRect.y, shoppingCartRect.width, shoppingCartRect.height);


            animTime2 = Time.time;

            
        }
    }

}
