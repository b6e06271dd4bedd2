/*
 * Runs one skee-ball round in a Unity scene, from spending tokens and throwing balls to paying out
 * tickets and recording the score. Update moves the camera and, while balls remain, reads mouse
 * drags; GetTouchInput and CalculationBall turn each drag into a launch velocity, which
 * FixedUpdate applies to the current ball until AddForceByBall takes over. Round state is shared
 * through VariableBank.Current (score, remaining balls, tokens, tickets, rank list) and
 * Config.ScreenMode. After the last ball the camera moves to an over view, GenerateTicket spawns
 * the tickets across frames, and TicketRecord banks them and records the score. OnGUI draws the
 * game-over panel, the counters and the online-reward bar that ProgressAnimation advances.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GamePlay : MonoBehaviour
{
    /// <summary>
    /// Prefab cloned by CreateSkeeBall; each clone is named pinball plus the remaining count, so
    /// AddForceByBall can parse its slot back out of the name.
    /// </summary>
    public GameObject ballPre;

    public GameObject machineObject;

    public GameObject ticketPre1;

    public GameObject ticketPre2;

    public Camera mainCamera;

    /// <summary>
    /// ChangeMachineTexture indexes entries 0 to 3, so at least four textures are needed.
    /// </summary>
    public Texture[] machineTextures;

    public Texture2D bg_mubit;

    public Texture2D replayBtn;

    public Texture2D menuBtn;

    public Texture2D submitBtn;

    public Texture2D bg_tikets;

    public Texture2D bg_tokens;

    /// <summary>
    /// Digit textures indexed by single digits: GenerateTicket uses curTicketIndex directly for 1
    /// to 9, and curTicketIndex / 10 and % 10 above that.
    /// </summary>
    public Texture[] ticketNumTextures;

    /// <summary>
    /// Frame drawn in takenRect. TakenAnimation overwrites it with each entry of takenAnims, and
    /// InitRect reads its size for the rectangle.
    /// </summary>
    public Texture2D takenAnim;

    public Texture2D Score100ContinueGoalTexture;

    public Texture2D progressTexture;

    public Texture2D progressOnTexture;

    public Texture2D newRecordTexture;

    public GUIStyle replayStyle;

    public GUIStyle menuStyle;

    public GUIStyle submitStyle;

    public GUIStyle inputTextStyle;

    public GUIStyle ticketTextStyle;

    public GUIStyle pauseStyle;

    public Texture2D pauseTexture;

    public TextMesh bonusText;

    /// <summary>
    /// ShowScoreText writes the same zero-padded score to scoreText and to overScoreText.
    /// </summary>
    public TextMesh scoreText;

    public TextMesh remainText;

    public TextMesh overScoreText;

    /// <summary>
    /// Screen position where the current press began. Both the drag height in GetTouchInput and the
    /// launch column and sideways force in CalculationBall are measured from it.
    /// </summary>
    private Vector3 startVector = new Vector3(0, 0, 0);

    private float oriX = 0f;

    /// <summary>
    /// Set by CalculationBall and read by FixedUpdate and AddForceByBall.
    /// </summary>
    private float forceX = 0f;

    /// <summary>
    /// CalculationBall sets this to -70, -80, -90 or -100, depending on the drag height.
    /// </summary>
    private float forceY = 0f;

    /// <summary>
    /// Set when a held press moves up past the minimum drag distance without passing the maximum.
    /// CalculationBall launches only while it is set and clears it after a launch.
    /// </summary>
    private bool isDrag = false;

    /// <summary>
    /// While true, FixedUpdate overwrites the velocity of ballObjects[oriSequence] on every physics
    /// step. AddForceByBall clears it.
    /// </summary>
    private bool isMove = false;

    /// <summary>
    /// isAdd and isReduction give the direction of ChangeMachineTexture's back-and-forth walk over
    /// machineTextures.
    /// </summary>
    private bool isAdd = false;

    private bool isReduction = false;

    private bool isOver = false;

    private bool isTakenAnim = false;

    /// <summary>
    /// Set by TicketRecord. Until then, the replay button is drawn as a plain texture and cannot be
    /// clicked.
    /// </summary>
    private bool isReplay = false;

    /// <summary>
    /// Switches NewRecord from sliding the banner in to sliding it out.
    /// </summary>
    private bool isRecordAnim = false;

    private bool isNewRecord = false;

    private Rect pauseRect;

    private Rect bg_mubitRect;

    private Rect replayRect;

    private Rect menuRect;

    private Rect submitRect;

    private Rect inputTextRect;

    private Rect bg_tiketsRect;

    private Rect bg_tokensRect;

    private Rect ticketTextRect;

    private Rect tokenTextRect;

    private Rect takenRect;

    private Rect Score100ContinueGoalRect;

    private Rect progressRect;

    private Rect progressOnRect;

    private Rect newRecordRect;

    /// <summary>
    /// True while ticket dispensing is pending. TicketRecord clears it so the score is banked once
    /// per round, and InitParamGamePlay sets it again.
    /// </summary>
    private bool isTicketOver = true;

    /// <summary>
    /// Makes the first arrival at the source camera view in each round spawn the first ball and
    /// charge the tokens exactly once.
    /// </summary>
    private bool isFirst = true;

    private float gameTime = 0f;

    /// <summary>
    /// Time of the last launch. CalculationBall uses it to space launches at least 0.5 s apart, and
    /// Update uses it to hold the follow view for 3 s after the final ball.
    /// </summary>
    private float cameraTime = 0f;

    private float ticketTime = 0f;

    private float progressTime = 0f;

    /// <summary>
    /// Time the reward countdown last ticked, so ProgressAnimation ticks at most once per second.
    /// </summary>
    private float progressOnTime = 0f;

    /// <summary>
    /// Horizontal position at which the new-record banner stops, centred; set by InitRect.
    /// </summary>
    private float oriNewRecordPosition = 0f;

    private float recordTime = 0f;

    private float recordTime2 = 0f;

    /// <summary>
    /// Index into machineTextures, kept between 0 and 3.
    /// </summary>
    private int machineTextureCount = 0;

    /// <summary>
    /// Slot in ballObjects of the ball just launched, equal to RemainBallCount - 1 at the moment of
    /// launch.
    /// </summary>
    private int oriSequence = 0;

    /// <summary>
    /// Tickets spawned this round, shifted together by GenerateTicket. The objects themselves are
    /// removed by DestroyTickets through their tag.
    /// </summary>
    private List<GameObject> ticketList = new List<GameObject>();

    private GameObject ticketObject;

    /// <summary>
    /// Number of the next ticket to spawn, starting at 1.
    /// </summary>
    private int curTicketIndex = 1;

    public Texture2D[] takenAnims;

    /// <summary>
    /// Each of these arrays holds two frames. Score100ContinueGoalAnimation uses the Count3, Count5
    /// or Count7 set for those run counts and Count1 for any other count, alternating between index
    /// 0 and index 1.
    /// </summary>
    public Texture2D[] Score100ContinueGoalCount1;

    public Texture2D[] Score100ContinueGoalCount3;

    public Texture2D[] Score100ContinueGoalCount5;

    public Texture2D[] Score100ContinueGoalCount7;

    private Texture2D Score100ContinueGoalImage;

    /// <summary>
    /// Score entry for this round. TicketRecord or SaveHighScore creates it, later saves in the
    /// same round reuse it, and InitParamGamePlay nulls it.
    /// </summary>
    private UserData userData;

    /// <summary>
    /// Number of shift steps left before GenerateTicket spawns the next ticket. Each step moves
    /// every spawned ticket down by offsetY and forward by offsetZ.
    /// </summary>
    private float frequency = 0f;

    /// <summary>
    /// Score divided by Config.ScoreToTicket using integer division. For example, if ScoreToTicket
    /// were 50, a score of 270 would give 5 tickets.
    /// </summary>
    private int ticketTotalCount = 0;

    /// <summary>
    /// Per-step shift that spreads Config.ticketOffsetY over ticketMinfrequency steps.
    /// GenerateTicket switches it to the ticketMaxfrequency split near the end, and
    /// InitParamGamePlay restores it.
    /// </summary>
    private float offsetY = Config.ticketOffsetY / Config.ticketMinfrequency;

    private float offsetZ = Config.ticketOffsetZ / Config.ticketMinfrequency;

    /// <summary>
    /// Width the reward bar gains per countdown tick, so the full texture width is reached after
    /// OnLineRewardTime ticks.
    /// </summary>
    private float progressOffset = 0f;

    /// <summary>
    /// Lets the dispensing sound play once per round; TicketRecord re-arms it.
    /// </summary>
    private bool isTicketAudio = true;

    /// <summary>
    /// Lets the countdown sound play once per reward cycle; it is re-armed when a token is granted.
    /// </summary>
    private bool isProgressAudio = true;

    /// <summary>
    /// Alternates which of the two frames Score100ContinueGoalAnimation shows.
    /// </summary>
    private bool indexAnim = false;

    private float score100Time = 0f;

    /// <summary>
    /// One slot per ball of a round, filled from the highest index down as RemainBallCount falls.
    /// Once CreateSkeeBall has run, slot RemainBallCount - 1 holds the ball waiting to be thrown.
    /// </summary>
    private GameObject[] ballObjects = new GameObject[Config.OnceGameBallsCount];

    /// <summary>
    /// Comparer passed to List.Sort by SortRankList.
    /// </summary>
    public class DescComparer : IComparer<UserData>
    {

        public int Compare(UserData x, UserData y)
        {

            // Sorts in descending order of score: y is compared to x, so the highest score ends up
            // at index 0, which the new-record check and the top-ten trim rely on.
            return y.score.CompareTo(x.score);

        }

    }

    /// <summary>
    /// InitRect calls ScreenConfig.getScreenScale before building any rectangle. InitProgress then
    /// reads ScreenConfig.proportionScreenX, and InitParamGamePlay runs InitRect again as part of
    /// its reset.
    /// </summary>
    void Start()
    {

        InitRect();

        InitProgress();

        InitParamGamePlay();

    }

    /// <summary>
    /// Does nothing outside GamePlayMode and GameOverMode. While balls remain, it eases the camera
    /// back to the source view and reads input only once the camera has arrived; after the last
    /// ball it runs the end sequence.
    /// </summary>
    void Update()
    {

        if (Config.ScreenMode == Config.GamePlayMode || Config.ScreenMode == Config.GameOverMode)
        {

            ChangeMachineTexture();

            ShowScoreText();

            // Once the last ball is thrown, the camera runs a fixed sequence: follow the ball for
            // 3 seconds, return to the source view, then move to the game-over view, and only then
            // switch to GameOverMode and dispense tickets. isOver keeps the source-view step from
            // running again once the over view has begun.
            if (VariableBank.Current.RemainBallCount == 0) // over gui
            {

                // A lerp factor of 2.5 * deltaTime moves the camera a fraction of the remaining
                // distance each frame, so it approaches the target with no fixed arrival time. The
                // 0.1 distance checks below decide when each leg of the sequence is done.
                if (Time.time - cameraTime < 3)
                {

                    mainCamera.transform.position = Vector3.Lerp(mainCamera.transform.position, Config.gamePlayTargetPositionCamera, 2.5f * Time.deltaTime);

                    mainCamera.transform.rotation =
                        Quaternion.Lerp(mainCamera.transform.rotation,
                                        Quaternion.Euler(Config.gamePlayTargetRotationCamera),
                                        2.5f * Time.deltaTime);

                }
                else if (Vector3.Distance(mainCamera.transform.position, Config.gamePlaySourcePositionCamera) > 0.1f && !isOver)
                {

                    mainCamera.transform.position = Vector3.Lerp(mainCamera.transform.position, Config.gamePlaySourcePositionCamera, 2.5f * Time.deltaTime);

                    mainCamera.transform.rotation =
                        Quaternion.Lerp(mainCamera.transform.rotation,
                                        Quaternion.Euler(Config.gamePlaySourceRotationCamera),
                                        2.5f * Time.deltaTime);

                }
                else if (Vector3.Distance(mainCamera.transform.position, Config.gamePlayOverPositionCamera) > 0.1f)
                {

                    if (!isOver)
                    {

                        // The game-over sound plays only on the first frame of the over leg,
                        // before isOver is set.
                        GameObject.Find("Audio").SendMessage("PlayAudio", AudioManager.audio_gameover);

                    }

                    isOver = true;

                    mainCamera.transform.position = Vector3.Lerp(mainCamera.transform.position, Config.gamePlayOverPositionCamera, 2.5f * Time.deltaTime);

                    mainCamera.transform.rotation = Quaternion.Lerp(mainCamera.transform.rotation, Quaternion.Euler(Config.gamePlayOverRotationCamera), 2.5f * Time.deltaTime);

                }
                else
                {

                    // Setting GameOverMode here makes OnGUI show the result panel while the
                    // tickets are still being dispensed.
                    Config.ScreenMode = Config.GameOverMode;

                    // ticketTime is refreshed after every dispensing step, so this throttles
                    // GenerateTicket to at most one step per frame past that small gap;
                    // isTicketOver stops it after TicketRecord.
                    if (Time.time - ticketTime > 0.001f && isTicketOver)
                    {

                        // new record
                        if (VariableBank.Current.RankList.Count > 0 &&
                            VariableBank.Current.Score > VariableBank.Current.RankList[0].score)
                        {

                            // The top entry is checked before this round's score is added to
                            // RankList, so only beating the previous best shows the banner. An
                            // empty list never shows it.
                            isNewRecord = true;

                        }

                        GenerateTicket();

                    }

                }

            }
            else
            {

                // Between throws the camera returns faster (factor 4.5) and counts as arrived
                // within 0.5 units. No input is read while it is still moving.
                if (Vector3.Distance(mainCamera.transform.position, Config.gamePlaySourcePositionCamera) > 0.5f)
                {

                    mainCamera.transform.position = Vector3.Lerp(mainCamera.transform.position, Config.gamePlaySourcePositionCamera, 4.5f * Time.deltaTime);

                    mainCamera.transform.rotation =
                        Quaternion.Lerp(mainCamera.transform.rotation,
                                        Quaternion.Euler(Config.gamePlaySourceRotationCamera),
                                        4.5f * Time.deltaTime);

                }
                else
                {

                    if (isFirst)
                    {

                        // Spawns the ball for slot RemainBallCount - 1 right away. Each later ball
                        // comes from the delayed CreateSkeeBall call made after a launch.
                        CreateSkeeBall();

                        isTakenAnim = true;

                        // Each round costs 2 tokens; the replay button sends the player to BrokeMode
                        // instead when fewer than 2 remain.
                        VariableBank.Current.TotalTokens -= Config.OnceGameTokenCount;

                        StartCoroutine(TakenAnimation());

                        GameObject.Find("Audio").SendMessage("PlayAudio", AudioManager.audio_token);

                        isFirst = false;

                        // Saving here stores the token charge immediately, before any ball is
                        // thrown.
                        DataHandler.Current.SaveData(VariableBank.Current);

                    }

                    GetTouchInput();

                }

            }

            // Runs each frame until NewRecord clears isNewRecord, sliding the banner that OnGUI
            // draws.
            if (isNewRecord)
            {

                NewRecord();

            }

        }

    }

    /// <summary>
    /// Reapplies the launch velocity on every physics step until AddForceByBall clears isMove:
    /// forceX sideways and forceY * 1.5 along z, so forceY -80 gives -120. The range check keeps
    /// oriSequence inside ballObjects.
    /// </summary>
    void FixedUpdate()
    {

        if (isMove &&
            (oriSequence >= 0 && oriSequence < Config.OnceGameBallsCount))
        {

            if (ballObjects[oriSequence] != null)
            {

                try
                {

                    ballObjects[oriSequence].rigidbody.velocity =
                        new Vector3(forceX, 0, forceY * 1.5f);

                }
                catch (Exception ex)
                {

                    Debug.Log(ex.StackTrace);

                }

            }

        }

    }

    /// <summary>
    /// A press records its start point. While the button is held, moving up beyond minDragDistance
    /// (scaled by ScreenConfig.proportionY) arms isDrag, and moving past maxDragDistance fires the
    /// launch at once. Releasing fires it otherwise. CalculationBall ignores the call unless isDrag
    /// is set, so a short or downward drag throws nothing.
    /// </summary>
    private void GetTouchInput()
    {

        if (Input.GetMouseButtonDown(0))
        { //touch down

            startVector = Input.mousePosition;

        }

        if (Input.GetMouseButton(0))
        { // 移动

            float minY = Config.minDragDistance * ScreenConfig.proportionY;

            float maxY = Config.maxDragDistance * ScreenConfig.proportionY;

            // This local shadows the ticket-spacing field of the same name and holds the vertical
            // drag in pixels.
            float offsetY = Input.mousePosition.y - startVector.y;

            if (offsetY > minY && offsetY <= maxY)
            {

                isDrag = true;

            }

            if (offsetY > maxY)
            {

                CalculationBall();

            }

        }

        if (Input.GetMouseButtonUp(0))
        { // touch up

            CalculationBall();

        }

    }

    /// <summary>
    /// Every 0.5 s, shows machineTextures[machineTextureCount] and then steps the index, giving the
    /// sequence 0,1,2,3,2,1,0,1. At 3, the increment to 4 is clamped back to 3, flips the direction
    /// and is decremented to 2 in the same call. At 0, the direction flips back to adding.
    /// </summary>
    private void ChangeMachineTexture()
    {

        if (Time.time - gameTime > 0.5f)
        {

            machineObject.transform.renderer.material.mainTexture = machineTextures[machineTextureCount];

            if (machineTextureCount == 0)
            {

                isAdd = true;

                isReduction = false;

            }

            if (isAdd)
            {

                machineTextureCount += 1;

            }

            if (machineTextureCount > 3)
            {

                machineTextureCount = 3;

                isAdd = false;

                isReduction = true;

            }

            if (isReduction)
            {

                machineTextureCount -= 1;

            }

            gameTime = Time.time;

        }

    }

    /// <summary>
    /// A launch needs an armed drag, at least one ball left, and 0.5 s since the last launch. The
    /// ball is placed at the press's screen x, clamped between the screen projections of
    /// Config.leftVector and Config.rightVector, so it starts on the launch line.
    /// </summary>
    private void CalculationBall()
    {

        try
        {

            if (isDrag &&
                VariableBank.Current.RemainBallCount > 0 &&
                Time.time - cameraTime > 0.5f)
            {

                // The thrown ball is the one in slot RemainBallCount - 1, the slot CreateSkeeBall
                // filled.
                oriSequence = VariableBank.Current.RemainBallCount - 1;

                Vector3 leftVec = mainCamera.WorldToScreenPoint(Config.leftVector);

                Vector3 rightVec = mainCamera.WorldToScreenPoint(Config.rightVector);

                if (startVector.x < leftVec.x)
                {

                    oriX = leftVec.x;

                }
                else if (startVector.x > rightVec.x)
                {

                    oriX = rightVec.x;

                }
                else
                {

                    oriX = startVector.x;

                }

                // Takes y and depth from leftVec, so only the horizontal position comes from the
                // press.
                Vector3 v1 = mainCamera.ScreenToWorldPoint(new Vector3(oriX, leftVec.y, leftVec.z));

                if (VariableBank.Current.RemainBallCount - 1 >= 0 && ballObjects[VariableBank.Current.RemainBallCount - 1] != null)
                {

                    ballObjects[VariableBank.Current.RemainBallCount - 1].transform.position = v1;

                }

                // Sideways speed is the horizontal drag in pixels divided by 20, with the sign
                // reversed. A drag 100 px to the right gives forceX -5.
                forceX = -(Input.mousePosition.x - startVector.x) / 20;

                // Drag height, scaled by proportionX, picks one of four speed bands: under 100
                // gives -70, under 200 gives -80, under 300 gives -90, and anything higher gives
                // -100. At scale 1, a 250 px drag gives -90.
                float offsetY = Mathf.Abs(Input.mousePosition.y - startVector.y);

                float minY = 100 * ScreenConfig.proportionX;

                float middleY = 200 * ScreenConfig.proportionX;

                float maxY = 300 * ScreenConfig.proportionX;

                if (offsetY < minY)
                {

                    forceY = -70;

                }
                else if (offsetY >= minY && offsetY < middleY)
                {

                    forceY = -80;

                }
                else if (offsetY >= middleY && offsetY < maxY)
                {

                    forceY = -90;

                }
                else if (offsetY >= maxY)
                {

                    forceY = -100;

                }

                // RemainBallCount drops before the delayed CreateSkeeBall runs, so the new ball
                // fills the next lower slot. cameraTime starts both the 0.5 s launch spacing and,
                // on the last ball, Update's 3 s follow view.
                isMove = true;

                VariableBank.Current.RemainBallCount -= 1;

                Invoke("CreateSkeeBall", 0.5f);

                isDrag = false;

                cameraTime = Time.time;

                GameObject.Find("Audio").SendMessage("PlayAudio", AudioManager.audio_faqiu);

            }

        }
        catch (Exception ex)
        {

            Debug.Log(ex.StackTrace);

        }

    }

    /// <summary>
    /// Fills slot RemainBallCount - 1 with a new ball named pinball plus that count; with 3 left,
    /// it fills slot 2 with pinball3. With none left, it spawns nothing. CancelInvoke then drops
    /// any pending delayed calls to this method.
    /// </summary>
    private void CreateSkeeBall()
    {

        if (VariableBank.Current.RemainBallCount > 0)
        {

            ballObjects[VariableBank.Current.RemainBallCount - 1] = Instantiate(ballPre) as GameObject;

            ballObjects[VariableBank.Current.RemainBallCount - 1].name = "pinball" + VariableBank.Current.RemainBallCount;

        }

        CancelInvoke("CreateSkeeBall");

    }

    /// <summary>
    /// Strips pinball from the ball's name to recover its slot (pinball3 gives index 2) and stops
    /// FixedUpdate's overwriting. Resetting the rotation first makes TransformDirection keep the
    /// vector in world axes. The new velocity is forceX/1.6 sideways, -forceY/1.27 upward and
    /// forceY/2.75 along z; with forceY -100 that is about 78.7 up and -36.4 along z.
    /// </summary>
    private void AddForceByBall(string name)
    {

        isMove = false;

        int index = int.Parse(name.Replace("pinball", string.Empty)) - 1;

        ballObjects[index].transform.rotation = Quaternion.Euler(new Vector3(0, 0, 0));

        ballObjects[index].rigidbody.velocity = ballObjects[index].transform.TransformDirection(forceX / 1.6f, -forceY / 1.27f, forceY / 2.75f);

    }

    /// <summary>
    /// Pads the score to four digits: 0 shows 0000, 7 shows 0007 and 42 shows 0042. Scores of five
    /// or more digits pass through unchanged. A bonus of exactly 1 gets a space after the x.
    /// </summary>
    private void ShowScoreText()
    {

        if (VariableBank.Current.CurrentBonus == 1)
        {

            bonusText.text = "x " + VariableBank.Current.CurrentBonus.ToString();

        }
        else
        {

            bonusText.text = "x" + VariableBank.Current.CurrentBonus.ToString();

        }

        string scoreStr = VariableBank.Current.Score.ToString();

        if (VariableBank.Current.Score == 0)
        {

            scoreStr = "0000";

        }
        else if (scoreStr.Length == 1)
        {

            scoreStr = "000" + scoreStr;

        }
        else if (scoreStr.Length == 2)
        {

            scoreStr = "00" + scoreStr;

        }
        else if (scoreStr.Length == 3)
        {

            scoreStr = "0" + scoreStr;

        }

        scoreText.text = scoreStr;

        overScoreText.text = scoreStr;

        remainText.text = VariableBank.Current.RemainBallCount.ToString();

    }

    /// <summary>
    /// Resets the round counters in VariableBank.Current and this script's flags, so Update's
    /// camera sequence and first-ball spawn run again. Called from Start and from the replay
    /// button. It hides the renderer of the Light-tagged object, so such an object must exist in
    /// the scene.
    /// </summary>
    private void InitParamGamePlay()
    {

        VariableBank.Current.CurrentBonus = 1;

        VariableBank.Current.GoalBallCount = 0;

        VariableBank.Current.Score = 0;

        VariableBank.Current.Score100ContinueGoalCount = 0;

        VariableBank.Current.BonusHole = 0;

        curTicketIndex = 1;

        VariableBank.Current.RemainBallCount = Config.OnceGameBallsCount;

        ticketList.Clear();

        isOver = false;

        isTicketOver = true;

        isFirst = true;

        isReplay = false;

        isRecordAnim = false;

        frequency = 0;

        offsetY = Config.ticketOffsetY / Config.ticketMinfrequency;

        offsetZ = Config.ticketOffsetZ / Config.ticketMinfrequency;

        // Nulling it makes the next save create a fresh entry instead of reusing last round's.
        userData = null;

        DestroyTickets();

        InitRect();

        GameObject.FindGameObjectWithTag("Light").renderer.enabled = false;

        isRecordAnim = false;

        isNewRecord = false;

        VariableBank.Current.IsPlayScore100Animation = false;

    }

    /// <summary>
    /// Update calls this once per frame during dispensing. Each call either spawns the next ticket
    /// or shifts every spawned ticket one step; after each spawn, frequency steps pass before the
    /// next ticket appears. Once all tickets are out, the next call hands off to TicketRecord.
    /// </summary>
    private void GenerateTicket()
    {

        if (isTicketAudio)
        {

            GameObject.Find("Audio").SendMessage("PlayAudio", AudioManager.audio_tupiao);

            isTicketAudio = false;

        }

        // Recomputed on every call from the current score.
        ticketTotalCount = VariableBank.Current.Score / Config.ScoreToTicket;

        // curTicketIndex starts at 1 and is incremented after each spawn, so tickets
        // 1..ticketTotalCount are created; with a total of 0, nothing is spawned and the next call
        // goes straight to TicketRecord.
        if (curTicketIndex <= ticketTotalCount)
        {

            if (frequency > 0)
            {

                for (int i = 0; i < ticketList.Count; i++)
                {

                    ticketList[i].transform.position = new Vector3(
                                        ticketList[i].transform.position.x,
                                        ticketList[i].transform.position.y - offsetY,
                                        ticketList[i].transform.position.z + offsetZ);

                }

                frequency -= 1;

            }
            else
            {

                // Numbers 1 to 9 use the one-digit prefab. From 10 up, the two-digit prefab shows
                // tens and units; 23 uses textures 2 and 3.
                if (curTicketIndex < 10)
                {

                    ticketObject = Instantiate(ticketPre1) as GameObject;

                    ticketObject.transform.GetChild(0).renderer.material.mainTexture = ticketNumTextures[curTicketIndex];


                }
                else
                {

                    ticketObject = Instantiate(ticketPre2) as GameObject;

                    ticketObject.transform.GetChild(0).renderer.material.mainTexture = ticketNumTextures[curTicketIndex / 10];

                    ticketObject.transform.GetChild(1).renderer.material.mainTexture = ticketNumTextures[curTicketIndex % 10];

                }

                ticketList.Add(ticketObject);

                curTicketIndex++;

                // Compared after the increment. With 10 tickets, spawning ticket 7 leaves
                // curTicketIndex at 8, and 10 - 8 = 2 < 4, so the ticketMaxfrequency spacing and
                // offsets apply until InitParamGamePlay resets them.
                if ((ticketTotalCount - curTicketIndex) < 4)
                {

                    frequency = Config.ticketMaxfrequency;

                    offsetY = Config.ticketOffsetY / Config.ticketMaxfrequency;

                    offsetZ = Config.ticketOffsetZ / Config.ticketMaxfrequency;

                }
                else
                {

                    frequency = Config.ticketMinfrequency;

                }

            }

            ticketTime = Time.time;

        }
        else
        {

            TicketRecord();

        }

    }

    /// <summary>
    /// The body runs once per round. It removes the balls and sends StopAudio. It unlocks replay
    /// and adds ticketTotalCount to the saved total. It records the score under the player's name,
    /// or under Config.defaultPlayName if the name is blank. When the menu button calls it before
    /// dispensing ends, the full ticket count is still banked.
    /// </summary>
    private void TicketRecord()
    {

        if (isTicketOver)
        {

            DestroyBalls();

            isTicketAudio = true;

            // beijing audio
            GameObject.Find("Audio").SendMessage("StopAudio");

            isReplay = true;

            VariableBank.Current.TotalTickets += ticketTotalCount;

            // save data
            isTicketOver = false;

            userData = new UserData();

            if (string.Empty.Equals(VariableBank.Current.PlayerName.Trim()))
            {

                VariableBank.Current.PlayerName = Config.defaultPlayName;

            }

            userData.name = VariableBank.Current.PlayerName;

            userData.score = VariableBank.Current.Score;

            addUserData(userData);

            DataHandler.Current.SaveData(VariableBank.Current);

        }

    }

    /// <summary>
    /// Unity may call this several times per frame. Each GUI.Button returns true only on the event
    /// that completes a click. The game-over panel, the counters and the reward bar are each gated
    /// by their own mode checks.
    /// </summary>
    void OnGUI()
    {

        if (Config.ScreenMode == Config.GameOverMode)
        {

            // 背景
            GUI.DrawTexture(bg_mubitRect, bg_mubit);

            if (isReplay)
            {

                // replay
                if (GUI.Button(replayRect, string.Empty, replayStyle))
                {

                    // Each exit button saves first, so a name edited after TicketRecord is still
                    // written to the rank list.
                    SaveHighScore();

                    // Replay needs 2 tokens. Without them the screen switches to BrokeMode, and
                    // PreviousMode is set to BrokeMode as well.
                    if (VariableBank.Current.TotalTokens < Config.OnceGameTokenCount)
                    {

                        Config.ScreenMode = Config.BrokeMode;

                        Config.PreviousMode = Config.BrokeMode;

                        DestroyTickets();

                    }
                    else
                    {

                        Config.ScreenMode = Config.GamePlayMode;

                        GameObject.Find("Audio").SendMessage("PlayAudio", AudioManager.audio_btn);

                        InitParamGamePlay();

                        DestroyTickets();

                    }

                }

            }
            else
            {

                GUI.DrawTexture(replayRect, replayBtn);

            }

            // menu
            if (GUI.Button(menuRect, string.Empty, menuStyle))
            {

                // TicketRecord does work here only if dispensing had not finished. DestroyTickets
                // then clears the spawned tickets before the menu shows.
                SaveHighScore();

                GameObject.Find("Audio").SendMessage("PlayAudio", AudioManager.audio_btn);

                Config.ScreenMode = Config.MenuMode;

                TicketRecord();

                DestroyTickets();

            }

            // inputText
            VariableBank.Current.PlayerName = GUI.TextField(inputTextRect, VariableBank.Current.PlayerName, inputTextStyle);

            // submit high score
            if (GUI.Button(submitRect, string.Empty, submitStyle))
            {

                GameObject.Find("Audio").SendMessage("PlayAudio", AudioManager.audio_btn);

                GameObject.Find("Audio").SendMessage("StopAudio");

                SaveHighScore();

                // Serialises the rank list as score,name# per entry; two entries give
                // 300,A#120,B#. The string and the current score go to submitScore on the current
                // Android activity, so this path needs an Android player.
                string rankList = string.Empty;

                foreach (UserData user in VariableBank.Current.RankList)
                {

                    rankList += user.score + "," + user.name + "#";

                }

                using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
                using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
                    jo.Call("submitScore", VariableBank.Current.Score.ToString(), rankList);

            }

            // new record
            GUI.DrawTexture(newRecordRect, newRecordTexture);

        }

        if (Config.ScreenMode == Config.GamePlayMode)
        {

            // taken anim
            if (isTakenAnim)
            {

                // isTakenAnim stays true until TakenAnimation finishes its frames.
                GUI.DrawTexture(takenRect, takenAnim);

            }

            // Runs on every GUI pass but changes the frame only every 0.2 s. This script only ever
            // resets IsPlayScore100Animation to false.
            Score100ContinueGoalAnimation();

            if (VariableBank.Current.IsPlayScore100Animation)
            {

                GUI.DrawTexture(Score100ContinueGoalRect, Score100ContinueGoalImage);

            }

        }

        // ticket & token bg
        if (Config.ScreenMode != Config.HomePageMode &&
            Config.PreviousMode != Config.HomePageMode &&
            Config.ScreenMode != Config.QuitMode &&
            Config.ScreenMode != Config.BrokeMode &&
            Config.ScreenMode != Config.RateMode)
        {

            // The counters show in every mode except home page (also when arriving from it), quit,
            // broke and rate.
            GUI.DrawTexture(bg_tiketsRect, bg_tikets);

            GUI.DrawTexture(bg_tokensRect, bg_tokens);

            GUI.Label(tokenTextRect, VariableBank.Current.TotalTokens.ToString(), ticketTextStyle);

            GUI.Label(ticketTextRect, VariableBank.Current.TotalTickets.ToString(), ticketTextStyle);

        }

        // progress
        if (Config.ScreenMode == Config.MenuMode ||
            Config.ScreenMode == Config.GamePlayMode ||
            Config.ScreenMode == Config.BrokeMode ||
            Config.ScreenMode == Config.SettingMode ||
            Config.ScreenMode == Config.ExChangeMode ||
            Config.ScreenMode == Config.GameOverMode)
        {

            // The reward bar is drawn only while tokens are below Config.GiftTokenLimit and the
            // screen is not BrokeMode.
            if (VariableBank.Current.TotalTokens < Config.GiftTokenLimit && Config.ScreenMode != Config.BrokeMode)
            {

                GUI.DrawTexture(progressRect, progressTexture);

                GUI.DrawTexture(progressOnRect, progressOnTexture);

            }

        }

        // Outside the mode checks, so the countdown runs in any mode while tokens are under the
        // limit. Repeated GUI passes per frame tick it at most once per second, because
        // ProgressAnimation is time-gated.
        if (VariableBank.Current.TotalTokens < Config.GiftTokenLimit)
        {

            ProgressAnimation();

        }

    }

    /// <summary>
    /// Writes the current name and score into userData, creating it if this round has none, passes
    /// it to addUserData and saves the bank. A repeat call with no change adds nothing, because
    /// addUserData skips an entry whose name and score already match.
    /// </summary>
    private void SaveHighScore()
    {

        if (userData == null)
        {

            userData = new UserData();

        }

        if (string.Empty.Equals(VariableBank.Current.PlayerName.Trim()))
        {

            VariableBank.Current.PlayerName = Config.defaultPlayName;

        }

        userData.name = VariableBank.Current.PlayerName;

        userData.score = VariableBank.Current.Score;

        addUserData(userData);

        DataHandler.Current.SaveData(VariableBank.Current);

    }

    private void InitRect()
    {

        // Refreshes ScreenConfig's scale before any rectangle is built. Most sizes below scale
        // both width and height by proportionScreenX, which keeps each texture's aspect ratio.
        ScreenConfig.getScreenScale();

        //pause
        pauseRect = new Rect(Screen.width - 125 * ScreenConfig.proportionScreenX, ((Screen.height / 6f) + pauseTexture.height * 2.5f * ScreenConfig.proportionScreenY),
                             pauseTexture.width * ScreenConfig.proportionScreenX, pauseTexture.height * ScreenConfig.proportionScreenX);


        // bg_mubit rect
        bg_mubitRect = new Rect(10 * ScreenConfig.proportionScreenX, Screen.height * 0.66f,
                                bg_mubit.width * ScreenConfig.proportionScreenX, bg_mubit.height * ScreenConfig.proportionScreenX);

        // replay rect
        replayRect = new Rect(replayBtn.width * 0.35f * ScreenConfig.proportionScreenX, Screen.height - replayBtn.height * ScreenConfig.proportionScreenY,
                              replayBtn.width * ScreenConfig.proportionScreenX, replayBtn.height * ScreenConfig.proportionScreenX);

        // menu rect
        menuRect = new Rect(menuBtn.width * 2.3f * ScreenConfig.proportionScreenX, Screen.height - menuBtn.height * ScreenConfig.proportionScreenY,
                            menuBtn.width * ScreenConfig.proportionScreenX, menuBtn.height * ScreenConfig.proportionScreenX);

        // submit rect
        submitRect = new Rect(110 * ScreenConfig.proportionScreenX, Screen.height * 0.66f + submitBtn.height * ScreenConfig.proportionScreenY * 1.5f,
                              submitBtn.width * ScreenConfig.proportionScreenX, submitBtn.height * ScreenConfig.proportionScreenX);

        // input text
        if (Screen.height > 960)
        {

            // The name field's vertical position is tuned per resolution: taller than 960 px,
            // 640x960, 540x960, and everything else.
            inputTextRect = new Rect(80 * ScreenConfig.proportionScreenX, Screen.height * 0.72f,
                                     200 * ScreenConfig.proportionScreenX, 50 * ScreenConfig.proportionScreenY);

        }
        else if (Screen.width == 640 && Screen.height == 960)
        {

            inputTextRect = new Rect(80 * ScreenConfig.proportionScreenX, Screen.height * 0.73f,
                                     200 * ScreenConfig.proportionScreenX, 50 * ScreenConfig.proportionScreenY);

        }
        else if (Screen.width == 540 && Screen.height == 960)
        {

            inputTextRect = new Rect(80 * ScreenConfig.proportionScreenX, Screen.height * 0.72f,
                                     200 * ScreenConfig.proportionScreenX, 50 * ScreenConfig.proportionScreenY);

        }
        else
        {

            inputTextRect = new Rect(80 * ScreenConfig.proportionScreenX, Screen.height * 0.715f,
                                     200 * ScreenConfig.proportionScreenX, 50 * ScreenConfig.proportionScreenY);

        }

        // token & ticket bg
        bg_tokensRect = new Rect(0, Screen.height / 6f,
                                 bg_tikets.width * ScreenConfig.proportionScreenX, bg_tikets.height * ScreenConfig.proportionScreenX);

        bg_tiketsRect = new Rect(Screen.width - bg_tokens.width * ScreenConfig.proportionScreenX, Screen.height / 6f,
                                 bg_tokens.width * ScreenConfig.proportionScreenX, bg_tokens.height * ScreenConfig.proportionScreenX);

        // token & ticket text
        tokenTextRect = new Rect(0, Screen.height / 6f - 20 * ScreenConfig.proportionScreenY,
                                 120 * ScreenConfig.proportionScreenX, bg_tokens.height * ScreenConfig.proportionScreenX);

        ticketTextRect = new Rect(Screen.width - 125 * ScreenConfig.proportionScreenX, Screen.height / 6f - 20 * ScreenConfig.proportionScreenY,
                                  100 * ScreenConfig.proportionScreenX, bg_tokens.height * ScreenConfig.proportionScreenX);

        // taken rect
        takenRect = new Rect(30 * ScreenConfig.proportionScreenX, Screen.height / 3f + 20 * ScreenConfig.proportionScreenY,
                             takenAnim.width * ScreenConfig.proportionScreenX, takenAnim.height * ScreenConfig.proportionScreenX);

        // score 100
        Score100ContinueGoalRect = new Rect((Screen.width - Score100ContinueGoalTexture.width * ScreenConfig.proportionScreenX) / 2,
                                            Screen.height / 3 - Score100ContinueGoalTexture.height * ScreenConfig.proportionScreenY / 2,
                                            Score100ContinueGoalTexture.width * ScreenConfig.proportionScreenX, Score100ContinueGoalTexture.height * ScreenConfig.proportionScreenX);


        // on progress
        progressRect = new Rect(0, Screen.height / 6f,
                                progressTexture.width * ScreenConfig.proportionScreenX, progressTexture.height * ScreenConfig.proportionScreenX);

        // new record
        newRecordRect = new Rect(-(newRecordTexture.width * ScreenConfig.proportionScreenX),
                                 Screen.height / 6f + newRecordTexture.height * ScreenConfig.proportionScreenX / 2,
                                 newRecordTexture.width * ScreenConfig.proportionScreenX, newRecordTexture.height * ScreenConfig.proportionScreenX);

        // Centre where the banner stops. newRecordRect starts one banner width left of the screen,
        // so NewRecord can slide it in from off-screen.
        oriNewRecordPosition = (Screen.width - newRecordTexture.width * ScreenConfig.proportionScreenX) / 2;

    }

    /// <summary>
    /// Sliding in, each step (at most one per frame, 0.005 s apart) adds 1/30 of the distance from
    /// start to centre, so about 30 steps reach the centre. After 1 s without a step, isRecordAnim
    /// starts the slide out, 30 steps of (screen width - centre)/30, until x reaches the screen
    /// width and isNewRecord clears. On a 600 px screen with a 200 px banner, the centre is 200 and
    /// each step is about 13.3 either way.
    /// </summary>
    private void NewRecord()
    {

        float offsetIn = (oriNewRecordPosition + newRecordTexture.width * ScreenConfig.proportionScreenX) / 30;

        if (Time.time - recordTime > 0.005 &&
            newRecordRect.x < (oriNewRecordPosition - 0.1))
        {

            newRecordRect.Set(newRecordRect.x + offsetIn, newRecordRect.y,
                              newRecordRect.width, newRecordRect.height);

            recordTime = Time.time;

        }
        else if (Time.time - recordTime > 1)
        {

            isRecordAnim = true;

        }

        if (isRecordAnim)
        {

            float offsetOut = (Screen.width - oriNewRecordPosition) / 30;

            if (Time.time - recordTime > 0.005 &&
                newRecordRect.x < Screen.width)
            {

                newRecordRect.Set(newRecordRect.x + offsetOut, newRecordRect.y,
                                  newRecordRect.width, newRecordRect.height);

                recordTime = Time.time;

            }
            else
            {

                isNewRecord = false;

            }

        }

    }

    /// <summary>
    /// Counts SurplusOnLinRewardTime down once per second and widens the bar by progressOffset on
    /// each tick. At 0, it reloads Config.OnLineRewardTime, grants one token, empties the bar and
    /// re-arms the countdown sound, which plays once when 3 or fewer ticks remain. The count lives
    /// in the shared bank, so it carries over between rounds.
    /// </summary>
    private void ProgressAnimation()
    {

        if (VariableBank.Current.SurplusOnLinRewardTime == 0)
        {

            VariableBank.Current.SurplusOnLinRewardTime = Config.OnLineRewardTime;

            VariableBank.Current.TotalTokens += 1;

            progressOnRect.Set(progressOnRect.x, progressOnRect.y,
                               0, progressOnRect.height);

            GameObject.Find("Audio").SendMessage("PlayAudio", AudioManager.audio_gift);

            isProgressAudio = true;

        }
        else if (Time.time - progressOnTime > 1f)
        {

            VariableBank.Current.SurplusOnLinRewardTime -= 1;

            if (isProgressAudio && VariableBank.Current.SurplusOnLinRewardTime <= 3)
            {

                GameObject.Find("Audio").SendMessage("PlayAudio", AudioManager.audio_daojishi);

                isProgressAudio = false;

            }

            progressOnRect.Set(progressOnRect.x, progressOnRect.y,
                               progressOnRect.width + progressOffset, progressOnRect.height);

            progressOnTime = Time.time;

        }

    }

    private void InitProgress()
    {

        // Sets the growth per tick and restores the bar to match the time already elapsed. If
        // OnLineRewardTime were 60 and 45 remained, the bar would start 15 steps wide.
        progressOffset = progressOnTexture.width * ScreenConfig.proportionScreenX / Config.OnLineRewardTime;

        progressOnRect = new Rect(0, Screen.height / 6f,
                                  0, progressOnTexture.height * ScreenConfig.proportionScreenX);

        if (VariableBank.Current.SurplusOnLinRewardTime < Config.OnLineRewardTime)
        {

            progressOnRect.Set(progressOnRect.x, progressOnRect.y,
                               progressOnRect.width + progressOffset * (Config.OnLineRewardTime - VariableBank.Current.SurplusOnLinRewardTime), progressOnRect.height);

        }

    }

    /// <summary>
    /// Removes every object tagged Ticket, not only those in ticketList; InitParamGamePlay clears
    /// the list itself.
    /// </summary>
    private void DestroyTickets()
    {

        GameObject[] tickets = GameObject.FindGameObjectsWithTag("Ticket");

        for (int i = 0; i < tickets.Length; i++)
        {

            Destroy(tickets[i]);

        }

    }

    /// <summary>
    /// Removes every object tagged ball at the end of a round, so thrown balls do not carry into
    /// the next.
    /// </summary>
    private void DestroyBalls()
    {

        GameObject[] balls = GameObject.FindGameObjectsWithTag("ball");

        for (int i = 0; i < balls.Length; i++)
        {

            Destroy(balls[i]);

        }

    }

    /// <summary>
    /// Plays takenAnims through twice at 0.1 s per frame, then hides takenRect. OnGUI reads each
    /// frame through takenAnim. An empty array hides it at once.
    /// </summary>
    private IEnumerator TakenAnimation()
    {

        for (int i = 0; i < takenAnims.Length; i++)
        {

            takenAnim = takenAnims[i];

            yield return new WaitForSeconds(0.1f);

        }

        for (int i = 0; i < takenAnims.Length; i++)
        {

            takenAnim = takenAnims[i];

            yield return new WaitForSeconds(0.1f);

        }

        isTakenAnim = false;

    }

    private void Score100ContinueGoalAnimation()
    {

        // Frames alternate every 0.2 s while the animation flag is on. Run counts of 3, 5 and 7
        // have their own sets; any other count uses Count1.
        if (Time.time - score100Time > 0.2f && VariableBank.Current.IsPlayScore100Animation)
        {

            switch (VariableBank.Current.Score100ContinueGoalCount)
            {

                case 3:

                    if (indexAnim)
                    {

                        Score100ContinueGoalImage = Score100ContinueGoalCount3[0];

                    }
                    else
                    {

                        Score100ContinueGoalImage = Score100ContinueGoalCount3[1];

                    }
                    break;

                case 5:

                    if (indexAnim)
                    {

                        Score100ContinueGoalImage = Score100ContinueGoalCount5[0];

                    }
                    else
                    {

                        Score100ContinueGoalImage = Score100ContinueGoalCount5[1];

                    }
                    break;

                case 7:

                    if (indexAnim)
                    {

                        Score100ContinueGoalImage = Score100ContinueGoalCount7[0];

                    }
                    else
                    {

                        Score100ContinueGoalImage = Score100ContinueGoalCount7[1];

                    }
                    break;

                default:

                    if (indexAnim)
                    {

                        Score100ContinueGoalImage = Score100ContinueGoalCount1[0];

                    }
                    else
                    {

                        Score100ContinueGoalImage = Score100ContinueGoalCount1[1];

                    }
                    break;

            }

            indexAnim = !indexAnim;

            score100Time = Time.time;

        }

    }

    /// <summary>
    /// Skips an entry whose name and score both match an existing one, so repeated saves of the
    /// same result add no duplicate. Otherwise it appends and re-sorts, which drops the new entry
    /// if it ranks below tenth.
    /// </summary>
    public void addUserData(UserData userData)
    {

        foreach (UserData user in VariableBank.Current.RankList)
        {

            if (user.name.Equals(userData.name) && user.score == userData.score)
            {

                return;

            }

        }

        // add a new user
        VariableBank.Current.RankList.Add(userData);

        SortRankList();

    }

    /// <summary>
    /// Sorts descending, then keeps the first 10, so 12 entries lose the two lowest. List.Sort is
    /// not stable, so entries with equal scores may swap order.
    /// </summary>
    public void SortRankList()
    {

        DescComparer comparer = new DescComparer();

        VariableBank.Current.RankList.Sort(comparer);

        if (VariableBank.Current.RankList.Count > 10)
        {

            VariableBank.Current.RankList.RemoveRange(10, VariableBank.Current.RankList.Count - 10);

        }

    }

    /// <summary>
    /// Empties the shared rank list without saving; the change persists only when
    /// DataHandler.Current.SaveData is next called.
    /// </summary>
    public void ClearRankList()
    {

        VariableBank.Current.RankList.Clear();

    }

}
