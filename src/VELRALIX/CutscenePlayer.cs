/*
 * Component that holds one CutScene reference and has no behaviour of its own.
 */
using UnityEngine;
using Vexe.Runtime.Types;

namespace VELRALIX
{
    public class CutscenePlayer : BetterBehaviour
    {
        public CutScene cutscene;

        
    }
}
