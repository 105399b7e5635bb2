/*
 * A scene-wide singleton holding inspector-set defaults: layer masks for raycasts, token strings
 * replaced in speech, pools of fallback interaction lines, speech audio pools, and name-keyed
 * tables for rooms, actors, objects, colours, portraits, emotion IDs and UI sprites. Other code
 * reaches it through ii, which lazily finds and caches the instance. The Get…Defaults and
 * random-audio methods pick uniformly with Random.Range's exclusive upper bound, so every element
 * can be picked. They need a non-empty collection: an empty one gives index 0 and throws, and a
 * null one throws too. The Get…Variables methods return the raw token strings.
 */
using System.Linq;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using VELRALIX;
using Vexe.Runtime.Types;


/// <summary>
/// Groups the layer mask fields under an inspector category. The Variables category is filled
/// through the Category attributes on the token fields below.
/// </summary>
[DefineCategory("Layers", 2f, new string[] { "wallLayer", "ObjectsLayer", "unWalkableMask", "walkableMask", "InteractiveLayer", "NonInteractiveLayer", "HiddenLayer" })]
[DefineCategory("Variables", new string[] { })]
public class VELRALIX_Defaults : BaseBehaviour {

    // PlayerMovement uses wallLayer for its wall raycast and InteractiveLayer for its hotspot
    // raycast.
    public LayerMask wallLayer; 
    public LayerMask walkableMask;
    public LayerMask unWalkableMask;
    public LayerMask InteractiveLayer;
    public LayerMask NonInteractiveLayer;
    public LayerMask HiddenLayer;

    // The focused object's name token. Like the other Variables strings it is returned unchanged
    // by a matching getter.
    [Category("Variables")]
    [Show]
    public string FocusedObjNameVariable;

    [Category("Variables")]
    [Comment("A combination of characters that will be replaced by the focused object friendly name whenever used in player speech.", true)]
    [Show]
    public string FocusedObjFriendlyNameVariable;

    [Category("Variables")]
    [Comment("Variable for getting the word's article. Usefull for other languages. (Spanish: la, los, el etc)", true)]
    [Show]
    public string FocusedObjArticleVariable;

    [Category("Variables")]
    [Comment(" A combination of characters that will be replaced by the inventory selected object friendly name whenever used in player speech.", true)]
    [Show]
    public string SelectedObjNameVariable;

    [Category("Variables")]
    [Comment("A combination of characters that will be replaced by the inventory selected object friendly name whenever used in player speech.", true)]
    [Show]
    public string SelectedObjFriendlyNameVariable;

    [Category("Variables")]
    [Comment("A single character that will make the  actor wait a second before continuing.  Default: ^. NOTE-> Only the first Cahracter will be used", true)]
    [Show]
    public string ActorSpeechWaitSameLine;

    [Category("Variables")]
    [Comment("The ammount of seconds the actor will wait to continue with the other character in the speech", true)]
    [Show]
    public float ActorSpeechWaitSameLineTime;

    [Category("Variables")]
    [Comment("A combination of characters that will toggle closeups.", true)]
    [Show]
    public string ActorCloseUp;

    [Category("Variables")]
    [Comment("The state of the Openable Module (Open, Close, Locked) ", true)]
    [Show]
    public string OpenableState;

    // Idle, intermediate and clicked sprites for one action button, returned by value from
    // GetActionUIButtonSprite.
    [Serializable]
    public struct UISpriteAnimations {
        public Sprite idle;
        public Sprite frame1;
        public Sprite clicked;
    };

    [Display((Seq)10)]
    public string[] ExamineDefaults;

    [Display((Seq)10)]
    public string[] LockedDefaults;

    [Display((Seq)10)]
    public string[] OpenDefaults;

    [Display((Seq)10)]
    public string[] CloseDefaults;

    [Display((Seq)10)]
    public string[] UnlockDefaults;

    [Display((Seq)10)]
    public string[] ContainerAutoItemText;

    [Display((Seq)10)]
    public string[] ContainerDefaults;

    [Display((Seq)10)]
    public string[] UsableDefaults;

    [Display((Seq)10)]
    public string[] UnusableDefaults;

    [Serializable]
    public class UIButtonsSpritesDict : SerializableDictionary<ActorActions, UISpriteAnimations> { }
    // Keyed by action and read only through GetActionUIButtonSprite.
    public UIButtonsSpritesDict UIButtonsSprites;

    [Serializable] public class AudioDefaultsDict : SerializableDictionary<string, AudioClip> { }
    [Display((Dict)8)]
    public AudioDefaultsDict audioDefaults;

    [Serializable]
    public class ColorsDict : SerializableDictionary<string, Color> { }
    [Comment("Define colors for quick keyword access", true)]
    [Display((Dict)520)]
    public ColorsDict Colors;

    [Serializable]
    public class InteractiveObjectDict : SerializableDictionary<string, BaseObject> { }
    // Keys are the names that speech or dialog exports refer to objects by.
    [Comment("Map an object with its string name which will be used to link the object comming from the dialogger system export or any speech", true)]
    [Display((Dict)520)]
    public InteractiveObjectDict interactiveObjects;

    [Serializable]
    public class DialoggerActorsDict : SerializableDictionary<string, Actor> { }
    [Display((Dict)520)]
    [Comment("Map an actor with its string name which will be used to link the actor comming from the dialogger system export", true)]
    public DialoggerActorsDict DialoggerActors;


    [Serializable]
    public class ActorEmotionDict : SerializableDictionary<ActorEmotions, int> { }
    [Display((Dict)8)]
    public ActorEmotionDict ActorEmotionAnimatorID;

    [Serializable]
    public class UserPortraitsDict : SerializableDictionary<string, Sprite> { }
    [Display((Dict)8)]
    [Comment("Map username with portrait, it will be used on tweets, datalogs and quests", true)]
    public UserPortraitsDict UserPortraits;


    [Serializable]
    public class RoomsDict : SerializableDictionary<string, Room> { }
    // Lets rooms be looked up by their string names.
    [Comment("Map rooms names with actual VELRALIX.Rooms", true)]
    [Display((Dict)520)]
    public RoomsDict Rooms;


    // The pool for GetRandomMaleSpeechAudio; defaultFemaleSpeechAudio below feeds the female
    // variant.
    [Display((Seq)8)]
    public List<AudioClip> defaultMaleSpeechAudio;

    public List<AudioClip> defaultFemaleSpeechAudio;

    private static VELRALIX_Defaults _ii = null;

    // Singleton
    public static VELRALIX_Defaults ii {
        get {
            if (_ii == null) {
                _ii = (VELRALIX_Defaults)GameObject.FindObjectOfType(typeof(VELRALIX_Defaults));
            }
            return _ii;
        }
    }

  
    public AudioClip GetRandomMaleSpeechAudio() {
        // Example: Count 3 gives Range(0,3), which returns 0, 1 or 2.
        int randomClipIndex = UnityEngine.Random.Range(0, defaultMaleSpeechAudio.Count);
        return defaultMaleSpeechAudio[randomClipIndex];
    }
    public AudioClip GetRandomFemaleSpeechAudio() {
        int randomClipIndex = UnityEngine.Random.Range(0, defaultFemaleSpeechAudio.Count);
        return defaultFemaleSpeechAudio[randomClipIndex];
    }

    public string GetUnUsableDefaults() {
        // The same uniform pick is repeated for each string pool below, each reading only its own
        // array.
        int i = UnityEngine.Random.Range(0, UnusableDefaults.Length);
        return UnusableDefaults[i];
    }

    public string GetLockedDefaults() {
        int i = UnityEngine.Random.Range(0, LockedDefaults.Length);
        return LockedDefaults[i];
    }

    public string GetUnlockDefaults() {
        int i = UnityEngine.Random.Range(0, UnlockDefaults.Length);
        return UnlockDefaults[i];
    }

    public string GetCloseDefaults() {
        int i = UnityEngine.Random.Range(0, CloseDefaults.Length);
        return CloseDefaults[i];
    }

    public string GetOpenDefaults() {
        int i = UnityEngine.Random.Range(0, OpenDefaults.Length);
        return OpenDefaults[i];
    }

    public string GetExamineDefaults() {
        int i = UnityEngine.Random.Range(0, ExamineDefaults.Length);
        return ExamineDefaults[i];
    }

    public string GetContainerAutoItemText() {
        int i = UnityEngine.Random.Range(0, ContainerAutoItemText.Length);
        return ContainerAutoItemText[i];
    }

    public string GetContainerDefaults() {
        int i = UnityEngine.Random.Range(0, ContainerDefaults.Length);
        return ContainerDefaults[i];
    }

    public string GetFocusedObjectFriendlyNameVariables() {
        // Returns the token itself, not a replaced name.
        return FocusedObjFriendlyNameVariable;
    }

    public string GetFocusedObjectNameVariables() {
        return FocusedObjNameVariable;
    }

    public string GetFocusedObjectArticleVariables() {
        return FocusedObjArticleVariable;
    }

    public string GetSelectedObjectNameVariables() {
        return SelectedObjNameVariable;
    }

    public string GetSelectedObjectFriendlyNameVariables() {
        return SelectedObjFriendlyNameVariable;
    }

    // Both branches return the same variable. On a miss it holds whatever TryGetValue left in the
    // out parameter (default for standard dictionaries), so callers cannot tell a missing action
    // from a stored one.
    public UISpriteAnimations GetActionUIButtonSprite(ActorActions action) {
        UISpriteAnimations spriteAnimation;
        if (UIButtonsSprites.TryGetValue(action, out spriteAnimation)) {
            return spriteAnimation;
        }
        return spriteAnimation;
    }


}
