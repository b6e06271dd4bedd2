using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Holds the session data, shared through the static Current rather than passed between scripts.
/// </summary>
public class VariableBank
{
    #region 构造方法

    public VariableBank()
    {
        // Every construction replaces Current, so the most recently created instance wins.
        Current = this;
    }

    public VariableBank(VariableBank variableBank)
    {
        // Only Current changes here. The given instance becomes current, nothing is copied into
        // this new object, and a null argument clears Current.
        Current = variableBank;
    }

    #endregion

    #region 公共方法

    #region 属性

    /// <summary>
    /// 当前现场资料，这里可以扩充
    /// </summary>
    public static VariableBank Current { get; set; }

    public string PlayerName { get; set; }

    public bool isRate { get; set; }

    /// <summary>
    /// 当前的bonus
    /// </summary>
    public int CurrentBonus { get; set; }

    /// <summary>
    /// 游戏分数
    /// </summary>
    public int Score { get; set; }

    /// <summary>
    /// 剩余球的数目
    /// </summary>
    public int RemainBallCount { get; set; }

    /// <summary>
    /// 奖励球洞
    /// </summary>
    public int BonusHole { get; set; }

    /// <summary>
    /// 这一轮进球数
    /// </summary>
    public int GoalBallCount { get; set; }

    /// <summary>
    /// 总共得票
    /// </summary>
    public int TotalTickets { get; set; }

    /// <summary>
    /// 总共得金币
    /// </summary>
    public int TotalTokens { get; set; }

    /// <summary>
    /// 当前进连续进球数
    /// </summary>
    public int Score100ContinueGoalCount { get; set; }

    /// <summary>
    /// 是否播放100进球动画
    /// </summary>
    public bool IsPlayScore100Animation { get; set; }

    /// <summary>
    /// 是否震动
    /// </summary>
    public bool IsVibration { get; set; }

    /// <summary>
    /// 声音静音和非静音
    /// </summary>
    public float volume { get; set; }

    /// <summary>
    /// 是否播放完美动画
    /// </summary>
    public bool IsParticle { get; set; }

    /// <summary>
    /// 游戏关闭的时间
    /// </summary>
    public DateTime CloseGameTime { get; set; }

    /// <summary>
    /// 离线赠送的数目
    /// </summary>
    public int OffLineGiftCount { get; set; }

    /// <summary>
    /// Rate月份
    /// </summary>
    public DateTime RecommandTime { get; set; }

    /// <summary>
    /// 排名列表
    /// </summary>
    public List<UserData> RankList { get; set; }

    /// <summary>
    /// 离开页面后剩余在线奖励时间
    /// </summary>
    public float SurplusOnLinRewardTime { get; set; }

    #endregion

    #endregion
}
