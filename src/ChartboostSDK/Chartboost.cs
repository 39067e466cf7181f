/*
 * Declares Chartboost enumerations for level-based reporting, status bar behavior while an ad
 * shows, and errors from processing an ad click. None of them holds logic, so code that uses them
 * relies only on their numeric values: CBLevelType starts at 1, and CBClickError pins each value
 * explicitly.
 */
using UnityEngine;

namespace ChartboostSDK
{
    /// <summary>
    /// Level type can be used to specify the type of leveling system you are using in your app. This will allow Chartboost to customize your reporting. Note that you must have a Level Event for each event you wish to have reported. See this page for more details: <see cref="https://answers.chartboost.com/entries/30293699"> Reporting Levels in Chartboost</see> 
    /// </summary>
    public enum CBLevelType
    {
        /// <summary>
        /// Default setting. Choose one of the other options for more specific reporting.
        /// </summary>
        HIGHEST_LEVEL_REACHED = 1,
        /// <summary>
        /// Choose this if your levels denote "Area #"
        /// </summary>
        CURRENT_AREA = 2 ,
        /// <summary>
        /// Chose this if levels are used to denote a character's level
        /// </summary>
        CHARACTER_LEVEL = 3 ,
        /// <summary>
        /// Value is used to track level-based events that appear in a sequence, such as achievements: One event for 5 points, next event for 10 points, etc 
        /// </summary>
        OTHER_SEQUENTIAL = 4,
        /// <summary>
        /// Value is used to track level-based events that appear in a NON sequence, such as custom achievements like "Get A+ on a level", "Beat a level on medium or hard", etc: 
        /// </summary>
        OTHER_NONSEQUENTIAL = 5,

    }

    /// <summary>
    /// Settings for controlling the behavior of the status bar when an ad is displayed.
    /// Changing this setting will affect all Chartboost ad units.
    /// </summary>
    public enum CBStatusBarBehavior
    {
        /// <summary>
        /// These members have no initializers, so they take consecutive values from zero: Ignore is
        /// 0, RespectButtons 1 and Respect 2. A member inserted above the last one would shift the
        /// values that follow it.
        /// </summary>
        Ignore,
        RespectButtons,
        Respect,
    };

    /// <summary>
    /// Enumeration of errors that can occur when a click on an ad is processed.
    /// </summary>
    public enum CBClickError
    {
        /// <summary>
        /// Each error has an explicit number, so reordering or inserting members leaves the
        /// existing values unchanged.
        /// </summary>
        UriInvalid = 0,
        UriUnrecognized = 1,
        AgeGateFailure = 2,
        Internal = 3,
    };
}
