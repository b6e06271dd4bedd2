/*
 * Sets up the game's global state on Awake. It computes screen scale factors, creates the shared
 * VariableBank and DataHandler, converts old save files, and then either loads the saved bank or
 * fills a new one with defaults. The static fields hold fixed tuning values, camera and hole
 * placements, and the ScreenMode value that tracks the current page. The public string-taking
 * methods take replies from the Android side, which are requested through the current activity. On
 * pause and resume the close time is saved, and tokens are granted for time spent away.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Config : MonoBehaviour {

    public const int OnceGameBallsCount = 9;
    public const int TotalHoles = 7;
    public const int OnceGameTokenCount = 2;
    public const int InitialToken = 200;
    public const int GiftTokenLimit = 200;
    public const float OnLineRewardTime = 120f;
    public static TimeSpan TokenGivenTimeDelayOFFL = TimeSpan.FromMinutes(10);
    public const int minDragDistance = 10;
    public const int maxDragDistance = 410;
    public const string zipPassword = "ZIP_PASSWORD_PLACEHOLDER";
    public const byte key = 123;
    public const string defaultPlayName = "Player1";
    public const int TicketToToken = 25;
    public const int ScoreToTicket = 50;

    public static float proportionX;
    public static float proportionY;

    public static float proportionScreenX;
    public static float proportionScreenY;

    public static bool IsGift = false;//是否是离线Gift
    public static bool isBroke = false;//countCoins页面是否开启完结对话框

    //相机在游戏开始时的起始位置
    public static Vector3 gamePlayTargetPositionCamera = new Vector3(0f, 27.7f, 96.3f);
    //相机在游戏开始时的起始角度
    public static Vector3 gamePlayTargetRotationCamera = new Vector3(14.3f, 180f, 0f);
    //相机在游戏中初始位置
    public static Vector3 gamePlaySourcePositionCamera = new Vector3(0f, 42.6f, 151.5f);
    //相机在游戏中初始角度
    public static Vector3 gamePlaySourceRotationCamera = new Vector3(15f, 180f, 0f);
    //相机在游戏结束时的起始位置
    public static Vector3 gamePlayOverPositionCamera = new Vector3(0f, 15.1f, 157.3f);
    //相机在游戏结束时的起始角度
    public static Vector3 gamePlayOverRotationCamera = new Vector3(12.9f, 180f, 0f);

    public static Vector3 menuPositionCamera = new Vector3(96f, 70.5f, 421f);
    public static Vector3 menuRotationCamera = new Vector3(10.1f, 194f, 0f);

    public static Vector3 homePagePositionCamera = new Vector3(-9.4823f, 45.9264f,78.26245f);
    public static Vector3 homePageRotationCamera = new Vector3(30f, 173, 3.883499f);

    //粒子系统游戏初始时
    public static Vector3 particleSystemNearPosition = new Vector3(0f, 22.8289f, 27.75846f);
    public static Quaternion particleSystemNearRotation = Quaternion.Euler(new Vector3(-20f, 0, 0));

    //粒子系统接近进球口球洞
    public static Vector3 particleSystemSourcePosition = new Vector3(-0.4387372f, 29.55977f, 82f);
    public static Quaternion particleSystemSourceRotation = Quaternion.Euler(new Vector3(-34f, 0, 0));

    //ticket偏移值
    public static float ticketOffsetY = 2.60962f;
    public static float ticketOffsetZ = 2.6801f;

    //ticket飘落的最小频率和最大频率
    public static float ticketMinfrequency = 5f;
    public static float ticketMaxfrequency = 20f;

    //100动画的持续时间
    public static float score100AnimTime = 2f;

    //是否是GamePlay到setting模式
    public static bool isGamePlayToSetting = false;

    //进度条动画速度
    public static float sliderAnimationTime = 0.005f;

    //是否转安卓用户
    public static bool isToAndroid = false;
    
    //洞On
    public static Vector3 Hole1Position = new Vector3(9.59f, 27.68f, 17.27f);
    public static Vector3 Hole2Position = new Vector3(-9.59f, 27.68f, 17.27f);
    public static Vector3 Hole3Position = new Vector3(-0.058f, 27.65f, 18.17f);
    public static Vector3 Hole4Position = new Vector3(0f, 24.15f, 21.42f);
    public static Vector3 Hole5Position = new Vector3(0.024f, 20.3f, 28f);
    public static Vector3 Hole6Position = new Vector3(0.049f,12.79f,26.47f);
    
    /// <summary>
    /// Static initializers run in textual order, so the six hole positions already hold their
    /// values here; the array stores copies, so reassigning Hole1Position later does not change the
    /// array.
    /// </summary>
    public static Vector3[] HolePositionArrays = new Vector3[] { Hole1Position, Hole2Position, Hole3Position, Hole4Position, Hole5Position,Hole6Position };

    public static Vector3 Hole1 = new Vector3(3.6f, 3.6f, 2f);
    public static Vector3 Hole2 = new Vector3(3.6f, 3.6f, 2f);
    public static Vector3 Hole3 = new Vector3(3.6f, 3.6f, 2f);
    public static Vector3 Hole4 = new Vector3(3.6f, 3.6f, 5.5f);
    public static Vector3 Hole5 = new Vector3(5.5f, 5f, 6f);
    public static Vector3 Hole6 = new Vector3(3.6f, 3.6f, 3.6f);
     
    public static Vector3[] HoleArrays = new Vector3[] { Hole1, Hole2, Hole3, Hole4, Hole5, Hole6 };

    public static Vector3 leftVector = new Vector3(9.1f, 12.4f, 115);
    public static Vector3 rightVector = new Vector3(-9.1f, 12.4f, 115);

    //判断Camera当前所在的页面
    public static int ScreenMode = HomePageMode;
    public const int HomePageMode = 1;
    public const int MenuMode = 2;
    public const int GamePlayMode = 3;
    public const int SettingMode = 4;
    public const int ExChangeMode = 5;
    public const int ExChangeTipMode = 6;
    public const int QuitMode = 7;
    public const int BrokeMode = 8;
    public const int RateMode = 9;
    public const int GameOverMode = 10;
    public const int OfflineGiftMode = 11;

    //gamePlay模式时，activity回退到后台，再进入前台，不调用MenuMode
    public static int PreviousMode = 0;

    public static string versionName;
    
    public static bool isSupportIAB;
    public static int wapBuyCount;
    
    /// <summary>
    /// This counter alternates between 1 and 2, so that successive OnApplicationPause calls are
    /// handled as a pause followed by a resume.
    /// </summary>
    private static int pauseCount = 1;

    void Awake()
    {

        //初始化参数
        proportionX = Screen.width/480f;
        proportionY = Screen.height/800f;

        // Screens taller than 960 keep the 640x960 factors at 1. A 540x960 screen is not taller,
        // so it gets 0.84375 and 1.
        if (Screen.height > 960)
        {
            proportionScreenX = 1;
            proportionScreenY = 1;
        }
        else
        {
            proportionScreenX = Screen.width / 640f;
            proportionScreenY = Screen.height / 960f;
        }
        
        print("Application.persistentDataPath==> " + Application.persistentDataPath);

        ShowSupportIAB();
        
        //初始化VariableBank                                                                                                          
        new VariableBank();
        
        //创建dataHandler
        new DataHandler();
        //判断是否是旧格式，需要转格式
        OldConvertToNewZip(DataHandler.Current);
        // The bank is read only after the old-format conversion has run. A null result means there
        // is no save, and the fresh bank created above is then filled by InitParams.
        VariableBank loadedBank = DataHandler.Current.LoadData();
        // 如果是为空的，则需要重新初始化
        if (loadedBank != null)
        {
            VariableBank.Current = loadedBank;
        }
        else
        {
            InitParams();
        }
        //生成admob和版本名称
        ShowAdmobAndVersion();
    }

    //转换成新的Zip格式
    void OldConvertToNewZip(DataHandler dataHandler)
    {
        //判断是否是旧格式，需要转换
        bool hasOldData = dataHandler.isConvert();
        if (hasOldData)
        {
            // The old archive is unpacked first and then rewritten in the new format; both calls
            // run only when isConvert reports old data.
            dataHandler.UnOldZipFiles();

            dataHandler.OldConvertZipFiles();
        }
    }

	public void OnApplicationPause()
	{
        // On the resume half of the pair, a resume flagged by isToAndroid skips the offline reward
        // once and clears the flag.
        if (pauseCount > 1)
        {
            if (!isToAndroid)
            {
                // Once PreviousMode is MenuMode it is left alone; otherwise it records the page
                // that was showing when the game returned.
                if (PreviousMode != MenuMode)
                {
                    PreviousMode = ScreenMode;
                }

                OfflineTask();
            }
            else
            {
                isToAndroid = false;
            }

            // The counter is reset so that the next call is treated as a pause again.
            pauseCount = 1;
        }
        else
        {
            // On the pause half, the current time is stored and saved, and OfflineTask measures
            // the time away from it.
            VariableBank.Current.CloseGameTime = DateTime.Now;
            DataHandler.Current.SaveData(VariableBank.Current);
            pauseCount++;
        }
	}


    /// <summary>
    /// Grants one token for each full 10 minutes away, only while the balance is below
    /// InitialToken, and caps the new balance at GiftTokenLimit. For example, 35 minutes away with
    /// 150 tokens gives 3, so the balance becomes 153; 60 minutes with 199 tokens gives 6, but the
    /// cap leaves 200 and a gift of 1.
    /// </summary>
    void OfflineTask()
    {
        //当前时间
        DateTime nowDate = DateTime.Now;
        //判断当前时间是否大于退出时间，大则执行
        if (DateTime.Compare(nowDate, VariableBank.Current.CloseGameTime) > 0)
        {
            //退出游戏时间和当前时间差值
            TimeSpan ts = nowDate - VariableBank.Current.CloseGameTime;
            //判断用户余额是否小于200，小则赠送离线奖品
            if (VariableBank.Current.TotalTokens < InitialToken)
            {
                //得到离线赠送奖品数，最大到200
                int tempGiftCount = Math.Max(0, (int)(ts.TotalMinutes / TokenGivenTimeDelayOFFL.TotalMinutes));
                if (tempGiftCount > 0)
                {
                    long preTotalToken = VariableBank.Current.TotalTokens;
                    VariableBank.Current.TotalTokens = Math.Min(VariableBank.Current.TotalTokens + tempGiftCount, GiftTokenLimit);
                    // The gift is recorded as the real increase after the cap, not the raw count.
                    VariableBank.Current.OffLineGiftCount = (int)(VariableBank.Current.TotalTokens - preTotalToken);
                    // Resetting the close time and saving stops the same time away from being
                    // rewarded again by a later OfflineTask call, such as the one in GetVersion.
                    VariableBank.Current.CloseGameTime = DateTime.Now;
                    DataHandler.Current.SaveData(VariableBank.Current);
                    // The offline-gift page is selected only when tokens were actually added.
                    ScreenMode = OfflineGiftMode;
                }
            }
        }
    }

    void InitParams()
    {
        //初始化用户余额200
        if (VariableBank.Current.TotalTokens == 0)
        {
            VariableBank.Current.TotalTokens = InitialToken;
        }
        //默认震动开启
        VariableBank.Current.IsVibration = true;
        //默认粒子开启
        VariableBank.Current.IsParticle = true;
        //退出游戏时间
        VariableBank.Current.CloseGameTime = DateTime.Now;
        //得到用户排名列表
        VariableBank.Current.RankList = new List<UserData>();
        //默认用户名称
        VariableBank.Current.PlayerName = Config.defaultPlayName;
        //默认声音不静音
        VariableBank.Current.volume = 1;
        //默认计时器120s
        VariableBank.Current.SurplusOnLinRewardTime = OnLineRewardTime;
    }

    void ShowAdmobAndVersion()
    {
        //生成Admob广告
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");

        jo.Call("showAdsForUnity");
        jo.Call("getVersionName");
    }

    void ShowSupportIAB()
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");

        // The answer to this request comes back in ReturnCheckIAB.
        jo.Call("supportIAB");
    }
	

	//添加unity发送message，message是android发送的version
	public void GetVersion(string message)
	{
		versionName = message;
        // OfflineTask also runs here, so a reward for time away can be given on startup once the
        // version reply arrives, not only on resume.
        OfflineTask();
    }

    //检测是否安装Market
    public void ReturnCheckIAB(string message)
    {
        // Boolean.Parse accepts "true" or "false" in any letter case and throws on any other text.
        isSupportIAB = Boolean.Parse(message);
    }

    public void BuyCoins(string message)
    {
        // The message must be an integer string, or int.Parse throws before anything is saved; the
        // purchase is saved at once.
        VariableBank.Current.TotalTokens += int.Parse(message);

        //保存用户状态
        DataHandler.Current.SaveData(VariableBank.Current);
    }

    /// <summary>
    /// 返回一天购买数的次数
    /// </summary>
    public void ReturnBuyCount(string message)
    {
        // This stores the count of purchases made in one day, as reported by the Android side.
        wapBuyCount = int.Parse(message);
    }

    public void BuyCoinsForExit(string message)
    {
    }
}
