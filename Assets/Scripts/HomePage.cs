/*
 * Lays out and runs the home screen. Start keeps the device awake and calls InitRect once, which
 * scales each texture by ScreenConfig's proportions into Rects and fixed slide steps. Update eases
 * the camera toward the home pose while Config.ScreenMode is the home mode. OnGUI reads the shared
 * Config.ScreenMode and Config.PreviousMode on every GUI event: in home mode it slides the buttons
 * in and handles clicks that change those modes or call the Android activity, in rate mode it
 * slides them out, and in quit or offline-gift mode it draws them as a still image. The two
 * animation methods move the Rects in place, so button positions carry over from one mode to the
 * next.
 */
using UnityEngine;

public class HomePage : MonoBehaviour 
{

    public Camera mainCamera;
    public Texture2D background;
    public Texture2D titleTexture;
    public Texture2D contactUsTexture;
    public Texture2D playTexture;
    public Texture2D buyTokensBtnTexture;
    public Texture2D ticketsExchangeBtnTexture;
    public Texture2D rateUsTexture;
    public Texture2D melrarelTexture;
    public Texture2D bgGiftTexture;
    public Texture2D btnOkTexture;
    public Texture2D backgroundOffline;

    /// <summary>
    /// Screen-space rectangles built once in InitRect; the button rectangles are then shifted in
    /// place by the slide animations.
    /// </summary>
    private Rect titleRect;
    private Rect contactUsRect;
    private Rect playRect;
    private Rect buyTokensBtnRect;
    private Rect ticketsExchangeBtnRect;
    private Rect rateUsRect;
    private Rect melrarelRect;
    private Rect backgroundRect;
    private Rect bgGiftRect;
    private Rect btnOkRect;
    private Rect offlineTextRect;
    private Rect backgroundOfflineRect;
    private Rect versionNameRect;

    public GUIStyle contactUsStyle;
    public GUIStyle playStyle;
    public GUIStyle buyTokenStyle;
    public GUIStyle ticketsExchangeStyle;
    public GUIStyle rateUsStyle;
    public GUIStyle melrarelStyle;
    public GUIStyle btnOkStyle;
    public GUIStyle offlineTextStyle;
    public GUIStyle textStyle;
    
    /// <summary>
    /// Time.time of the last slide step, animTime for the left-moving group (play, buy tokens,
    /// exchange, rate-us) and animTime2 for contact-us and melrarel; both start at 0, so the first
    /// step waits only until Time.time passes Config.sliderAnimationTime.
    /// </summary>
    private float animTime;
    private float animTime2;

    /// <summary>
    /// Divisor for the slide step: with deltaTicks of 2, each step moves a button a fifth of its
    /// home x.
    /// </summary>
    private float animFrequency = 10.0f;
    /// <summary>
    /// Pixels moved per slide step, fixed in InitRect; there is no rate-us offset, because rate-us
    /// reuses offsetPlayX.
    /// </summary>
    private float offsetPlayX;
    private float offsetBuyTokensX;
    private float offsetExchangeX;
    private float offsetMelrarelX;
    private float offsetContactUsX;

    /// <summary>
    /// Home x of each button as laid out in InitRect; the in-animation stops against these.
    /// </summary>
    private float oriPositionPlayX;
    private float oriPositionBuyTokensX;
    private float oriPositionExchangeX;
    private float oriPositionRateUsX;
    private float oriPositionMelrarelX;
    private float oriPositionContactUsX;

    /// <summary>
    /// Disables screen dimming, then builds every rectangle; InitRect runs only here, so a
    /// resolution change after start keeps the old layout.
    /// </summary>
    void Start () 
    {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        InitRect();
	}

    void Update()
    {
        // Each frame covers 2.5 * deltaTime of the remaining gap, about 4% at 60 fps, so the
        // camera eases in and slows near the target, then stops once within 0.1 units.
        if (Config.ScreenMode == Config.HomePageMode)
        {
            if (Vector3.Distance(mainCamera.transform.position, Config.homePagePositionCamera) > 0.1f)
            {
                // Rotation only eases while the position is still far off, so it stays wherever it
                // is when the position arrives.
                mainCamera.transform.position = Vector3.Lerp(mainCamera.transform.position, Config.homePagePositionCamera, 2.5f * Time.deltaTime);
                mainCamera.transform.rotation = Quaternion.Lerp(mainCamera.transform.rotation, Quaternion.Euler(Config.homePageRotationCamera), 2.5f * Time.deltaTime);
            }
        }
    }

    /// <summary>
    /// Sizes are texture pixels times proportionScreenX, heights included so aspect is kept; only
    /// the offline background height and the version label height use proportionScreenY.
    /// </summary>
    private void InitRect()
    {
        // Called before any proportion value below is read.
        ScreenConfig.getScreenScale();

        // Centring example: with Screen.width 1080 and a 400 px texture at scale 1.5, x = (1080 -
        // 600) / 2 = 240.
        oriPositionPlayX = (Screen.width - playTexture.width * ScreenConfig.proportionScreenX) / 2;
        oriPositionBuyTokensX = (Screen.width - buyTokensBtnTexture.width * ScreenConfig.proportionScreenX) / 2;
        oriPositionExchangeX = (Screen.width - ticketsExchangeBtnTexture.width * ScreenConfig.proportionScreenX) / 2;
        // Rate-us is centred on the point a quarter of the way across the gap left of the exchange
        // button, and more-games is centred on its mirror point on the right. Both use the exchange
        // button's width, so swapping that texture shifts them as well.
        oriPositionRateUsX = (Screen.width - ticketsExchangeBtnTexture.width * ScreenConfig.proportionScreenX) / 4 - (rateUsTexture.width * ScreenConfig.proportionScreenX / 2);
        // Right-aligned, and with y 0 below this puts contact-us flush in the top-right corner.
        oriPositionContactUsX = Screen.width - contactUsTexture.width * ScreenConfig.proportionScreenX;
        oriPositionMelrarelX = Screen.width - (Screen.width - ticketsExchangeBtnTexture.width * ScreenConfig.proportionScreenX) / 4 - (melrarelTexture.width * ScreenConfig.proportionScreenX / 2);

        backgroundRect = new Rect(0, 0, Screen.width, Screen.height);
        titleRect = new Rect(0, 0, Screen.width, titleTexture.height * ScreenConfig.proportionScreenX);
        contactUsRect = new Rect(oriPositionContactUsX, 0, contactUsTexture.width * ScreenConfig.proportionScreenX,
            contactUsTexture.height * ScreenConfig.proportionScreenX);
        // Play is centred on both axes.
        playRect = new Rect(oriPositionPlayX, (Screen.height - playTexture.height * ScreenConfig.proportionScreenX) / 2,
            playTexture.width * ScreenConfig.proportionScreenX, playTexture.height * ScreenConfig.proportionScreenX);
        // Three height bands choose how far above the bottom edge the rows sit, in multiples of
        // the scaled buy-tokens height. Exchange, rate-us and melrarel share one row measured with
        // that same height, so they line up even if their own textures differ. For example, with
        // height 1280, a buy-tokens height of 100 and scale 1, buy tokens sits at y 950 and the
        // shared row at y 1060.
        if (Screen.height > 960)
        {
            buyTokensBtnRect = new Rect(oriPositionBuyTokensX,
                Screen.height - buyTokensBtnTexture.height * ScreenConfig.proportionScreenX * 3.3f, buyTokensBtnTexture.width * ScreenConfig.proportionScreenX,
                buyTokensBtnTexture.height * ScreenConfig.proportionScreenX);
            ticketsExchangeBtnRect = new Rect(oriPositionExchangeX,
                Screen.height - buyTokensBtnTexture.height * ScreenConfig.proportionScreenX * 2.2f, ticketsExchangeBtnTexture.width * ScreenConfig.proportionScreenX,
                ticketsExchangeBtnTexture.height * ScreenConfig.proportionScreenX);
            rateUsRect = new Rect(oriPositionRateUsX,
                Screen.height - buyTokensBtnTexture.height * ScreenConfig.proportionScreenX * 2.2f, rateUsTexture.width * ScreenConfig.proportionScreenX,
                rateUsTexture.height * ScreenConfig.proportionScreenX);
            melrarelRect = new Rect(oriPositionMelrarelX,
                Screen.height - buyTokensBtnTexture.height * ScreenConfig.proportionScreenX * 2.2f, melrarelTexture.width * ScreenConfig.proportionScreenX,
                melrarelTexture.height * ScreenConfig.proportionScreenX);
        }
        else if (Screen.height == 960)
        {
            // A screen exactly 960 high gets its own multipliers, 3.7 and 2.3.
            buyTokensBtnRect = new Rect(oriPositionBuyTokensX,
                Screen.height - buyTokensBtnTexture.height * ScreenConfig.proportionScreenX * 3.7f, buyTokensBtnTexture.width * ScreenConfig.proportionScreenX,
                buyTokensBtnTexture.height * ScreenConfig.proportionScreenX);
            ticketsExchangeBtnRect = new Rect(oriPositionExchangeX,
                Screen.height - buyTokensBtnTexture.height * ScreenConfig.proportionScreenX * 2.3f, ticketsExchangeBtnTexture.width * ScreenConfig.proportionScreenX,
                ticketsExchangeBtnTexture.height * ScreenConfig.proportionScreenX);
            rateUsRect = new Rect(oriPositionRateUsX,
                Screen.height - buyTokensBtnTexture.height * ScreenConfig.proportionScreenX * 2.3f, rateUsTexture.width * ScreenConfig.proportionScreenX,
                rateUsTexture.height * ScreenConfig.proportionScreenX);
            melrarelRect = new Rect(oriPositionMelrarelX,
                Screen.height - buyTokensBtnTexture.height * ScreenConfig.proportionScreenX * 2.3f, melrarelTexture.width * ScreenConfig.proportionScreenX,
                melrarelTexture.height * ScreenConfig.proportionScreenX);
        }
        else
        {
            // Below 960 the rows sit highest, at 4 and 2.6 button heights from the bottom.
            buyTokensBtnRect = new Rect(oriPositionBuyTokensX,
                Screen.height - buyTokensBtnTexture.height * ScreenConfig.proportionScreenX * 4, buyTokensBtnTexture.width * ScreenConfig.proportionScreenX,
                buyTokensBtnTexture.height * ScreenConfig.proportionScreenX);
            ticketsExchangeBtnRect = new Rect(oriPositionExchangeX,
                Screen.height - buyTokensBtnTexture.height * ScreenConfig.proportionScreenX * 2.6f, ticketsExchangeBtnTexture.width * ScreenConfig.proportionScreenX,
                ticketsExchangeBtnTexture.height * ScreenConfig.proportionScreenX);
            rateUsRect = new Rect(oriPositionRateUsX, Screen.height - buyTokensBtnTexture.height * ScreenConfig.proportionScreenX * 2.6f, 
                rateUsTexture.width * ScreenConfig.proportionScreenX, rateUsTexture.height * ScreenConfig.proportionScreenX);
            melrarelRect = new Rect(oriPositionMelrarelX,
                Screen.height - buyTokensBtnTexture.height * ScreenConfig.proportionScreenX * 2.6f, melrarelTexture.width * ScreenConfig.proportionScreenX,
                melrarelTexture.height * ScreenConfig.proportionScreenX);
        }            
        // The gift panel and the OK button are centred horizontally; the OK button's top sits at
        // 60% of screen height.
        bgGiftRect = new Rect((Screen.width - bgGiftTexture.width * ScreenConfig.proportionScreenX) / 2, (Screen.height - bgGiftTexture.height * ScreenConfig.proportionScreenX) / 2, bgGiftTexture.width * ScreenConfig.proportionScreenX,
        bgGiftTexture.height * ScreenConfig.proportionScreenX);
        btnOkRect = new Rect((Screen.width - btnOkTexture.width * ScreenConfig.proportionScreenX) / 2, Screen.height * 0.6f,
            btnOkTexture.width * ScreenConfig.proportionScreenX, btnOkTexture.height * ScreenConfig.proportionScreenX);

        // The offline text box is placed by screen fractions rather than by textures: at 1080 x
        // 1920 its corner is at about (454, 787).
        offlineTextRect = new Rect(Screen.width * 0.42f, Screen.height * 0.41f, 100 * ScreenConfig.proportionScreenX,
            50 * ScreenConfig.proportionScreenX);

        backgroundOfflineRect = new Rect(0, 0, backgroundOffline.width * ScreenConfig.proportionScreenX, backgroundOffline.height * ScreenConfig.proportionScreenY);
        // Reads melrarelRect, so it must come after the row block: the label sits just under
        // melrarel's bottom edge and 90 scaled px in from the right edge.
        versionNameRect = new Rect(Screen.width - 90 * ScreenConfig.proportionScreenX, melrarelRect.y + melrarelTexture.height * ScreenConfig.proportionScreenX,
            100 * ScreenConfig.proportionScreenX, 50 * ScreenConfig.proportionScreenY);

        // Step sizes come from this one frame's deltaTime and are never recomputed, so the
        // distance per step depends on the frame time at start-up.
        float deltaTicksTime = Time.deltaTime * 100;
        float slowDeltaTicksTime = Time.deltaTime * 10;

        // Each step is proportional to the button's home x. With deltaTime 0.02, deltaTicks is 2
        // and play at x 240 moves 48 px per step. After n steps out, each left-group button sits
        // at its home x times (1 - n/5), so the group keeps its proportions while sliding.
        offsetPlayX = oriPositionPlayX / animFrequency * deltaTicksTime;
        offsetBuyTokensX = oriPositionBuyTokensX / animFrequency * deltaTicksTime;
        offsetExchangeX = oriPositionExchangeX / animFrequency * deltaTicksTime;
        // The right group uses a tenth of that rate: contact-us at x 880 moves 17.6 px per step
        // with deltaTime 0.02.
        offsetContactUsX = oriPositionContactUsX / animFrequency * slowDeltaTicksTime;
        offsetMelrarelX = oriPositionMelrarelX / animFrequency * slowDeltaTicksTime;
    }

    /// <summary>
    /// Unity may call this several times per frame, once per GUI event; the slide methods step on
    /// elapsed time rather than per call, so extra events do not speed them up.
    /// </summary>
    void OnGUI()
    {        
        // If the offline gift popup opened over the home screen, the home screen is drawn as a
        // static backdrop behind it, with no buttons or animation.
        if(Config.ScreenMode == Config.OfflineGiftMode && Config.PreviousMode == Config.HomePageMode)
        {
            GUI.DrawTexture(backgroundRect, background);
            GUI.DrawTexture(titleRect, titleTexture);
            GUI.DrawTexture(contactUsRect, contactUsTexture);
            GUI.DrawTexture(playRect, playTexture);
            GUI.DrawTexture(buyTokensBtnRect, buyTokensBtnTexture);
            GUI.DrawTexture(ticketsExchangeBtnRect, ticketsExchangeBtnTexture);
            GUI.DrawTexture(rateUsRect, rateUsTexture);
            GUI.DrawTexture(melrarelRect, melrarelTexture);
        }

        if (Config.ScreenMode == Config.HomePageMode)
        {
            // Runs before drawing so this event uses the updated rectangles; it only moves
            // anything after a rate-mode slide-out has left the buttons away from home.
            OffsetInAnimation();

            // Draw and event button start
            GUI.DrawTexture(backgroundRect, background);
            GUI.DrawTexture(titleRect, titleTexture);
            // Buttons pass an empty label, so each one's look comes from its GUIStyle; clicks are
            // handled only in home mode.
            if (GUI.Button(contactUsRect, string.Empty, contactUsStyle))
            {
                Config.isToAndroid = true;
                GameObject.Find("Audio").SendMessage("PlayAudio", AudioManager.audio_btn);
                // Gets the current Android activity through UnityPlayer and invokes a Java method
                // on it by name; the string must match a method defined on that activity.
                AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
                jo.Call("sendEmail");
            }            
            // Play is the only button that switches to the menu mode; it calls two activity
            // methods before switching.
            if (GUI.Button(playRect, string.Empty, playStyle))
            {
                GameObject.Find("Audio").SendMessage("PlayAudio", AudioManager.audio_play);
            	
	            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
				AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
				jo.Call("changePositionTop");
                jo.Call("supportIAB");
                // PreviousMode is reset to 0 so the offline backdrop above is not drawn over the
                // menu.
                Config.ScreenMode = Config.MenuMode;
                Config.PreviousMode = 0;
            }
            if (GUI.Button(buyTokensBtnRect, string.Empty, buyTokenStyle))
            {
                Config.isToAndroid = true;
                GameObject.Find("Audio").SendMessage("PlayAudio", AudioManager.audio_btn);
            	
	            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
				AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
				jo.Call("showStore");   
            }
            // Exchange records HomePageMode in PreviousMode before switching, whereas play clears
            // PreviousMode.
            if (GUI.Button(ticketsExchangeBtnRect, string.Empty, ticketsExchangeStyle))
            {
                GameObject.Find("Audio").SendMessage("PlayAudio", AudioManager.audio_btn);
                Config.PreviousMode = Config.HomePageMode;
                Config.ScreenMode = Config.ExChangeMode;
            }
            if (GUI.Button(rateUsRect, string.Empty, rateUsStyle))
            {
                Config.isToAndroid = true;
                GameObject.Find("Audio").SendMessage("PlayAudio", AudioManager.audio_btn);
                // Switching to RateMode on the next OnGUI starts the slide-out animation
                // while the rate dialog opens.
                Config.ScreenMode = Config.RateMode;
                GameObject.Find("Rate").SendMessage("IsRateFirst");
            }
            if (GUI.Button(melrarelRect, string.Empty, melrarelStyle))
            {
                Config.isToAndroid = true;
                GameObject.Find("Audio").SendMessage("PlayAudio", AudioManager.audio_btn);
                Application.OpenURL("http://www.studio.example/moregames/index.html");
            }

            GUI.Label(versionNameRect, "V" + Config.versionName, textStyle);
        }
        else if (Config.ScreenMode == Config.QuitMode)
        {
            // In quit mode the buttons are drawn as plain textures at their current rectangles,
            // with no clicks or animation.
            GUI.DrawTexture(backgroundRect, background);
            GUI.DrawTexture(titleRect, titleTexture);
            GUI.DrawTexture(contactUsRect, contactUsTexture);
            GUI.DrawTexture(playRect, playTexture);
            GUI.DrawTexture(buyTokensBtnRect, buyTokensBtnTexture);
            GUI.DrawTexture(ticketsExchangeBtnRect, ticketsExchangeBtnTexture);
            GUI.DrawTexture(rateUsRect, rateUsTexture);
            GUI.DrawTexture(melrarelRect, melrarelTexture);
        }

        else if (Config.ScreenMode == Config.RateMode)
        {
            // Steps the slide-out on each call until the buttons leave the screen; plain textures
            // are drawn, so nothing is clickable during the slide.
            OffsetOutAnimation();
            GUI.DrawTexture(backgroundRect, background);
            GUI.DrawTexture(titleRect, titleTexture);
            GUI.DrawTexture(contactUsRect, contactUsTexture);
            GUI.DrawTexture(playRect, playTexture);
            GUI.DrawTexture(buyTokensBtnRect, buyTokensBtnTexture);
            GUI.DrawTexture(ticketsExchangeBtnRect, ticketsExchangeBtnTexture);
            GUI.DrawTexture(rateUsRect, rateUsTexture);
            GUI.DrawTexture(melrarelRect, melrarelTexture);
        }
    }

    /// <summary>
    /// Moves play, buy tokens, exchange and rate-us left and moves contact-us and melrarel right,
    /// each group on its own timer and at most one step per Config.sliderAnimationTime. The left
    /// group stops once the buy-tokens right edge reaches 0, and the right group once melrarel's x
    /// reaches Screen.width; the other buttons in each group stop with it.
    /// </summary>
    private void OffsetOutAnimation()
    {
        if (Time.time - animTime > Config.sliderAnimationTime && buyTokensBtnRect.x + buyTokensBtnRect.width > 0)
        {
            playRect.Set(playRect.x - offsetPlayX, playRect.y, playRect.width, playRect.height);
            buyTokensBtnRect.Set(buyTokensBtnRect.x - offsetBuyTokensX, buyTokensBtnRect.y, buyTokensBtnRect.width,
                buyTokensBtnRect.height);
            ticketsExchangeBtnRect.Set(ticketsExchangeBtnRect.x - offsetExchangeX, ticketsExchangeBtnRect.y, ticketsExchangeBtnRect.width,
                ticketsExchangeBtnRect.height);
            // Rate-us moves by offsetPlayX, so it travels with the play button's step size.
            rateUsRect.Set(rateUsRect.x - offsetPlayX, rateUsRect.y, rateUsRect.width, rateUsRect.height);
            animTime = Time.time;
        }

        // Separate from the first block: animTime2 lets this group step on its own schedule.
        if (Time.time - animTime2 > Config.sliderAnimationTime && melrarelRect.x < Screen.width)
        {
            contactUsRect.Set(contactUsRect.x + offsetContactUsX, contactUsRect.y, contactUsRect.width, contactUsRect.height);
            melrarelRect.Set(melrarelRect.x + offsetMelrarelX, melrarelRect.y, melrarelRect.width, melrarelRect.height);
            animTime2 = Time.time;
        }
    }

    /// <summary>
    /// Reverses the slide-out with the same step sizes. The left group stops at the first step that
    /// brings buy tokens within 10 px of its home x or past it, and the right group once contact-us
    /// is at or left of its home x, so final positions can differ from home by up to one step.
    /// </summary>
    private void OffsetInAnimation()
    {
        if (Time.time - animTime > Config.sliderAnimationTime && buyTokensBtnRect.x + 10 < oriPositionBuyTokensX)
        {
            playRect.Set(playRect.x + offsetPlayX, playRect.y, playRect.width, playRect.height);
            buyTokensBtnRect.Set(buyTokensBtnRect.x + offsetBuyTokensX, buyTokensBtnRect.y, buyTokensBtnRect.width,
                buyTokensBtnRect.height);
            ticketsExchangeBtnRect.Set(ticketsExchangeBtnRect.x + offsetExchangeX, ticketsExchangeBtnRect.y, ticketsExchangeBtnRect.width,
                ticketsExchangeBtnRect.height);
            rateUsRect.Set(rateUsRect.x + offsetPlayX, rateUsRect.y, rateUsRect.width, rateUsRect.height);
            animTime = Time.time;
        }

        if (Time.time - animTime2 > Config.sliderAnimationTime && contactUsRect.x > oriPositionContactUsX)
        {
            contactUsRect.Set(contactUsRect.x - offsetContactUsX, contactUsRect.y, contactUsRect.width, contactUsRect.height);
            melrarelRect.Set(melrarelRect.x - offsetMelrarelX, melrarelRect.y, melrarelRect.width, melrarelRect.height);
            animTime2 = Time.time;
        }
    }
}
