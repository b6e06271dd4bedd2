using UnityEngine;

/// <summary>
/// Back-key navigation: Escape on Android, or F12 on any platform, moves between screens by the
/// current mode.
/// </summary>
public class OnKeyDown : MonoBehaviour
{

    void Update()
    {
        if ((Application.platform == RuntimePlatform.Android && Input.GetKeyDown(KeyCode.Escape)) || (Input.GetKeyDown(KeyCode.F12)))
        {
            switch (Config.ScreenMode)
            {
                case Mode.In_Game:
                    Config.ScreenMode = Mode.Settting;
                    // isGamePlayToSetting records that settings came from gameplay, so back
                    // returns there and the menu does not draw its sliding buttons.
                    Config.isGamePlayToSetting = true;
                    break;
                case Mode.Settting:
                    if (Config.isGamePlayToSetting)
                    {
                        Config.ScreenMode = Mode.In_Game;

                    }
                    else
                    {
                        Config.ScreenMode = Mode.Menu;
                    }
                    break;
                case Mode.Menu:                    
                    Config.ScreenMode = Mode.HomePage;
                    // HomePage needs its rects rebuilt when re-entered from the menu.
                    GameObject.Find("HomePage").SendMessage("InitRect");
                    QuitPage.isRecommand = true;
                    AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                    AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
                    jo.Call("changePositionBottom");
                    break;
                case Mode.RedeemMall:
                    // Back from the redeem screen follows where it was opened from: home-related
                    // origins go home, the token shop returns to the shop, and anything else to
                    // the menu.
                    if (Config.PreviousMode == Mode.HomePage || Config.PreviousMode == Mode.RedeemMall || Config.PreviousMode == Mode.Drawing)
                    {
                        Config.ScreenMode = Mode.HomePage;
                    }
                    else if (Config.PreviousMode == Mode.TokenMall)
                    {
                        Config.ScreenMode = Mode.TokenMall;
                    }
                    else
                    {
                        Config.ScreenMode = Mode.Menu;
                    }
                    break;
                case Mode.Drawing:
                    Config.ScreenMode = Mode.RedeemMall;
                    // ExChange is told the back key closed the drawing screen.
                    GameObject.Find("ExChange").SendMessage("IsKeyDownTip");
                    break;
                case Mode.HomePage:
                    Config.ScreenMode = Mode.QuitPage;
                    break;
                case Mode.QuitPage:
                    Config.ScreenMode = Mode.HomePage;
                    break;
                case Mode.TokenMall:
                    Config.ScreenMode = Mode.Menu;
                    // Leaving the shop clears PreviousMode so back from a later redeem screen goes
                    // to the menu.
                    Config.PreviousMode = Mode.None;
                    break;
                case Mode.Recharge: 
                    Config.ScreenMode = Mode.HomePage;                    
                    break;
                case Mode.WapScene: 
                    Config.ScreenMode = Mode.Menu;
                    // Tickets are recorded before being destroyed; reversing the two messages
                    // would lose them.
                    GameObject.Find("GamePlay").SendMessage("TicketRecord");
                    GameObject.Find("GamePlay").SendMessage("DestroyTickets");
                    break;
                case Mode.Offline:
                    if(Config.PreviousMode == Mode.HomePage)
                    {
                        Config.ScreenMode = Mode.HomePage;
                        AndroidJavaClass jnn = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                        AndroidJavaObject jon = jnn.GetStatic<AndroidJavaObject>("currentActivity");
                        jon.Call("changePositionBottom");
                    }
                    else if (Config.PreviousMode == Mode.In_Game)
                    
                    {                       
                        Config.ScreenMode = Mode.In_Game;
                    }
                    else if (Config.PreviousMode == Mode.Menu)
                    {
                        Config.ScreenMode = Mode.Menu;
                    }
                    else if (Config.PreviousMode == Mode.WapScene)
                    {
                        Config.ScreenMode = Mode.WapScene;
                    }
                    else
                    {
                        Config.ScreenMode = Mode.Menu;
                        AndroidJavaClass jnn = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                        AndroidJavaObject jon = jnn.GetStatic<AndroidJavaObject>("currentActivity");
                        jon.Call("changePositionTop");
                    }
                    Config.PreviousMode = Mode.None;
                    break;
                default:
                    break;
            }

        }
    }
}
