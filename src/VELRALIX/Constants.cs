/*
 * Shared enumerations for object, door, switch, input, room, action and emotion states. Also holds
 * string constants for resource file names, layer names and property keys.
 */
using UnityEngine;

namespace VELRALIX
{
    /// <summary>
    /// Interactive is listed first, so it is the default value of an unset ObjectStates field.
    /// </summary>
    public enum ObjectStates
    {
        Interactive,
        NonInteractive,
        Hidden
    }
    public enum OpenableStates
    {
        Open,
        Closed,
        Locked
    }
    public enum SwitchStates
    {
        On,
        Off,
        Jammed,
        Broken
    }
    public enum InputType
    {
        Mouse,
        Keyboard,
        KeyboardAndMouse,
        ClassicLucasArts,
        ClassicSierra
    }
    
    /// <summary>
    /// None comes first, so an unset ObjectEvents field means no event.
    /// </summary>
    public enum ObjectEvents
    {
        None,
        UpdateQuest
    }
    public enum RoomType
    {
        Normal,
        Puzzle,
        Cinematic
    }
    /// <summary>
    /// None is not the first member, so the default value of an ActorActions field is Walk.
    /// </summary>
    public enum ActorActions
    {
        Walk,
        Examine,
        Use,
        Open,
        Take,
        Talk,
        Exit,
        Combine,
        None,
        CinematicRoom
    }
    /// <summary>
    /// None is first and so is the default. Most emotions come in pairs: a base name and a variant
    /// ending in _away.
    /// </summary>
    public enum ActorEmotions
    {
        None,
        normal, normal_away,
        eyes_closed,
        smug,
        frown, frown_away,
        confident, confident_away,
        shock, shock_away,
        shock_up, shock_up_away,
        angry, angry_away,
        sad, sad_away,
        upset, upset_away
    }
    public static class Paths
    {
        public const string ResourcesPath = "Assets/Resources/";
        public const string DatalogsPath = "Datalogs.txt";
        public const string MessagesPath = "Messages.txt";
        public const string QuestsPath = "Quests.txt";


    }
    /// <summary>
    /// The values are layer names as strings. For example, the Interactive constant holds HotSpots.
    /// </summary>
    public static class Layers
    {
        public const string Walkable = "Walkable";
        public const string Unwalkable = "Unwakable";
        public const string Interactive = "HotSpots";
        public const string NonInteractive = "NonInteractive";
        public const string Hidden = "Hidden";
    }



    /// <summary>
    /// String keys for named properties. Code that uses these constants compiles in the value, not
    /// the name, so editing a value changes every use at once.
    /// </summary>
    public static class k
    {
        public const string wasRead = "wasRead";
        public const string Name = "Name";
        public const string Properties = "Properties";
        public const string Conditions = "Conditions";
        public const string Fullfilled = "Fullfileld";
        public const string Completed = "Completed";
        public const string Started = "Started";
        public const string Hidden = "Hidden";
        public const string None = "None";

    }
}
