/*
 * Shows the offline gift panel while Config.ScreenMode is OfflineGiftMode, with
 * VariableBank.Current.OffLineGiftCount drawn over it. Pressing OK returns to the mode stored in
 * Config.PreviousMode, then clears it to 0. Returning to the home page, including the fallback for
 * any unlisted previous mode, also calls changePositionBottom on the Android activity. The Rects
 * are built once in Start from the screen and texture sizes.
 */
using UnityEngine;

public class Offline : MonoBehaviour {

    private Rect backgroundOfflineRect;
    private Rect bgGiftRect;
    private Rect btnOkRect;
    private Rect offlineTextRect;

    public Texture2D bgGiftTexture;
    public Texture2D backgroundOffline;
    public Texture2D btnOkTexture;
    public GUIStyle btnOkStyle;
    public GUIStyle offlineTextStyle;

    // Use this for initialization
    void Start()
    {
        InitRect();
    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnGUI()
    {
        if (Config.ScreenMode == Config.OfflineGiftMode)
        {            
            GUI.DrawTexture(bgGiftRect, bgGiftTexture);
            
            if (GUI.Button(btnOkRect, string.Empty, btnOkStyle))
            {              
                GameObject.Find("Audio").SendMessage("PlayAudio", AudioManager.audio_btn);
                // Only HomePage, Menu, GamePlay and GameOver are restored as they were. Any other
                // value, 0 included, falls to the home page.
                if (Config.PreviousMode == Config.HomePageMode)
                {
                    Config.ScreenMode = Config.HomePageMode;
                    AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                    AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
                    jo.Call("changePositionBottom");
                }
                else if (Config.PreviousMode == Config.MenuMode)
                {
                    Config.ScreenMode = Config.MenuMode;
                }
                else if (Config.PreviousMode == Config.GamePlayMode)
                {
                    Config.ScreenMode = Config.GamePlayMode;
                }
                else if (Config.PreviousMode == Config.GameOverMode)
                {
                    Config.ScreenMode = Config.GameOverMode;
                }
                else 
                {
                    Config.ScreenMode = Config.HomePageMode;
                    AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                    AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
                    jo.Call("changePositionBottom");
                }
                // Reset after every OK press, whichever branch ran.
                Config.PreviousMode = 0;
            }
            // Drawn after the button so the count sits on top of the panel. It is still drawn in
            // the pass where OK was pressed.
            GUI.Label(offlineTextRect, VariableBank.Current.OffLineGiftCount.ToString(), offlineTextStyle);
        }
    }

    void InitRect()
    {
        // Runs before the Rects below, which all scale by ScreenConfig.proportionScreenX.
        ScreenConfig.getScreenScale();        
        //off页面背景图片宽高
        bgGiftRect = new Rect((Screen.width - bgGiftTexture.width * ScreenConfig.proportionScreenX) / 2,
            (Screen.height - bgGiftTexture.height * ScreenConfig.proportionScreenX) / 2, 
            bgGiftTexture.width * ScreenConfig.proportionScreenX, 
            bgGiftTexture.height * ScreenConfig.proportionScreenX);
        btnOkRect = new Rect((Screen.width - btnOkTexture.width * ScreenConfig.proportionScreenX) / 2, 
                                Screen.height * 0.6f,                                
                                btnOkTexture.width * ScreenConfig.proportionScreenX,
                                btnOkTexture.height *ScreenConfig.proportionScreenX);
        // Fixed screen fractions are used here for every resolution, unlike the height-based
        // choice in Menu.
        offlineTextRect = new Rect(Screen.width * 0.42f, Screen.height * 0.41f
            , 100 * ScreenConfig.proportionScreenX, 50 * ScreenConfig.proportionScreenX);
        backgroundOfflineRect = new Rect(0, 0, Screen.width, Screen.height);
    }
}
