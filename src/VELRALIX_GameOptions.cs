/*
 * A singleton of inspector-set game options: whether movement stops during speech,
 * words-per-second reading speed and its bounds, and what happens at a dialog node with no
 * follower. Unlike the other singletons it derives from BetterBehaviour, and ii lazily finds and
 * caches the scene instance.
 */
using UnityEngine;
using Vexe.Runtime.Types;

public class VELRALIX_GameOptions : BetterBehaviour {

    [Tooltip("If set to true, player will have to wait untill character stops talking to be able to move again")]
    public bool stopMovementWhenTalking;

    [Tooltip("Determines the speed of speech according to how many words can a human read per second. For non skippable text.")]
    public float ReadableWordsPerSecond;
    public float WordsPerSecondMin;
    public float WordsPerSecondMax;

    [Comment("If true, when a dialogger node has no following neighbor it will end the conversation, otherwise, it will try to fallack to the last active choice node.", true)]
    public bool DeadEndDialoggerNodesEndsDialog;

    private static VELRALIX_GameOptions _ii = null;

    // Singleton
    public static VELRALIX_GameOptions ii {
        // Returns null when no VELRALIX_GameOptions exists in the scene.
        get {
            // The cache is set only when the search finds something, so each access repeats the
            // scene search until an instance exists.
            if (_ii == null) {
                _ii = (VELRALIX_GameOptions)GameObject.FindObjectOfType(typeof(VELRALIX_GameOptions));
            }
            return _ii;
        }
    }
}
