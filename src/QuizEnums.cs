using System.ComponentModel;

namespace BradeBex
{
    public enum DifficultyEnum
    {
        Easy,
        Medium,
        Hard
    }

    public enum QuizEquityModelEnum
    {
        ICM,
        ChipEV
    }

    public enum ReviewModeEnum
    {
        NoReview,
        ReviewMistakes,
        ReviewAll
    }

    public enum StackRoundOffEnum
    {
        None,
        BigBlind,
        FiveBigBlinds
    }

    /// <summary>
    /// The Description texts are the entries of the hero position list, in this order.
    /// </summary>
    public enum HeroPositionEnum
    {
        [Description("Any")]
        Any,
        [Description("Under the gun")]
        UTG,
        [Description("Middle position")]
        MP,
        [Description("Cutoff")]
        CO,
        [Description("Button")]
        Button,
        [Description("Small blind")]
        SB,
        [Description("Big blind")]
        BB
    }

    /// <summary>
    /// The Description texts are what the hero action list shows.
    /// </summary>
    public enum HeroActionEnum
    {
        [Description("Push or call")]
        PushOrCall,
        [Description("Push only")]
        PushOnly,
        [Description("Call only")]
        CallOnly
    }

    /// <summary>
    /// "Any" comes first, as it does in HeroPositionEnum.
    /// </summary>
    public enum OpponentPreviousActionEnum
    {
        [Description("Any")]
        Any,
        [Description("Push")]
        Push,
        [Description("Call")]
        Call
    }
}
