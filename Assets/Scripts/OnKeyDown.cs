/*
 * Turns the Android back key, or F12 on any platform, into one step back through the screen modes
 * held in Config.ScreenMode. GetKeyDown is true only on the frame of the press, so each press
 * makes at most one transition. Where a screen can be reached from several places, the target
 * comes from Config.PreviousMode or Config.isGamePlayToSetting, which the other screens set before
 * switching. Some cases also notify scene objects by SendMessage or call the Android activity.
 */
using UnityEngine;

public class OnKeyDown : MonoBehaviour
{

    void Update()
    {
        if ((Application.platform == RuntimePlatform.Android && Input.GetKeyDown(KeyCode.Escape)) || (Input.GetKeyDown(KeyCode.F12)))
        {
            switch (Config.ScreenMode)
            {
                // Pausing a game opens settings. The flag makes the settings back key return to
                // play, and it keeps Menu's slide-out from running.
                case Config.GamePlayMode:
                    Config.ScreenMode = Config.SettingMode;
                    Config.isGamePlayToSetting = true;
                    break;
                case Config.SettingMode:
                    if (Config.isGamePlayToSetting)
                    {
                        Config.ScreenMode = Config.GamePlayMode;

                    }
                    else
                    {
                        Config.ScreenMode = Config.MenuMode;
                    }
                    break;
                // Leaving the menu rebuilds the HomePage layout by SendMessage, sets
                // QuitPage.isRecommand and asks the Android activity to run changePositionBottom.
                case Config.MenuMode:                    
                    Config.ScreenMode = Config.HomePageMode;
                    GameObject.Find("HomePage").SendMessage("InitRect");
                    QuitPage.isRecommand = true;
                    AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                    AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
                    jo.Call("changePositionBottom");
                    break;
                case Config.ExChangeMode:
                    // Trace: from the menu, PreviousMode is MenuMode, which falls to the else
                    // branch and the menu. From the broke screen it is BrokeMode, so the key goes
                    // back there.
                    if (Config.PreviousMode == Config.HomePageMode || Config.PreviousMode == Config.ExChangeMode || Config.PreviousMode == Config.ExChangeTipMode)
                    {
                        Config.ScreenMode = Config.HomePageMode;
                    }
                    else if (Config.PreviousMode == Config.BrokeMode)
                    {
                        Config.ScreenMode = Config.BrokeMode;
                    }
                    else
                    {
                        Config.ScreenMode = Config.MenuMode;
                    }
                    break;
                case Config.ExChangeTipMode:
                    Config.ScreenMode = Config.ExChangeMode;
                    // The ExChange object is told by SendMessage that the tip was closed with the
                    // back key.
                    GameObject.Find("ExChange").SendMessage("IsKeyDownTip");
                    break;
                // The home page and the quit screen toggle into each other.
                case Config.HomePageMode:
                    Config.ScreenMode = Config.QuitMode;
                    break;
                case Config.QuitMode:
                    Config.ScreenMode = Config.HomePageMode;
                    break;
                case Config.BrokeMode:
                    Config.ScreenMode = Config.MenuMode;
                    // Cleared so that a later back press in the exchange screen no longer routes
                    // to the broke screen.
                    Config.PreviousMode = 0;
                    break;
                case Config.RateMode: 
                    Config.ScreenMode = Config.HomePageMode;                    
                    break;
                case Config.GameOverMode: 
                    Config.ScreenMode = Config.MenuMode;
                    // Ticket recording is sent before the tickets are destroyed, both to the
                    // GamePlay object.
                    GameObject.Find("GamePlay").SendMessage("TicketRecord");
                    GameObject.Find("GamePlay").SendMessage("DestroyTickets");
                    break;
                case Config.OfflineGiftMode:
                    // Matches Offline's OK button for the four listed modes. The fallback here
                    // differs: it goes to the menu and calls changePositionTop.
                    if(Config.PreviousMode == Config.HomePageMode)
                    {
                        Config.ScreenMode = Config.HomePageMode;
                        AndroidJavaClass jnn = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                        AndroidJavaObject jon = jnn.GetStatic<AndroidJavaObject>("currentActivity");
                        jon.Call("changePositionBottom");
                    }
                    else if (Config.PreviousMode == Config.GamePlayMode)
                    
                    {                       
                        Config.ScreenMode = Config.GamePlayMode;
                    }
                    else if (Config.PreviousMode == Config.MenuMode)
                    {
                        Config.ScreenMode = Config.MenuMode;
                    }
                    else if (Config.PreviousMode == Config.GameOverMode)
                    {
                        Config.ScreenMode = Config.GameOverMode;
                    }
                    else
                    {
                        Config.ScreenMode = Config.MenuMode;
                        AndroidJavaClass jnn = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                        AndroidJavaObject jon = jnn.GetStatic<AndroidJavaObject>("currentActivity");
                        jon.Call("changePositionTop");
                    }
                    Config.PreviousMode = 0;
                    break;
                default:
                    break;
            }

        }
    }
}
