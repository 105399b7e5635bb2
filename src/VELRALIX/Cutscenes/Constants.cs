/*
 * Lists the cutscene step kinds, such as speech, movement, camera, audio and animation, and the
 * player actions that can trigger a cutscene.
 */
using System.Collections.Generic;

using UnityEngine;
using Vexe.Runtime.Types;


namespace VELRALIX.Cutscenes 
{
    public enum List
    {
        None,
        Say,
        MoveTo,
        CombinedCutscenes,
        DebugLog,
        CameraMoveTo,
        CameraZoom,
        CameraShake,
        AudioPlay,
        Animate
    }
    public enum TriggerModulesList
    {
        None,
        Examine,
        Use,
        Open,
        Talk,
        Combine
    }
}
