/*
 * Holds an ordered list of cutscene action components, edits them through inspector buttons that
 * put the components on one child holder object, and plays them in sequence. Begin first switches
 * the cutscene camera and the global CUTSCENE flag on. It then starts a coroutine that calls each
 * action's Begin and polls that action's ended flag before moving on to the next. End clears every
 * action's started and ended flags, records hasRun, and switches the camera and flag back off, in
 * the reverse order from StartCutscene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Vexe.Runtime.Types;

namespace VELRALIX
{
    [DefineCategory("Setup")]
    public class Cutscene : BaseBehaviour
    {
        [ShowAttribute]
        [Category("Setup")]
        public bool runOnce;
        /// <summary>
        /// Only End sets this and nothing here clears it, so once a runOnce cutscene has ended,
        /// HasRunOnce keeps returning true.
        /// </summary>
        private bool hasRun;
        /// <summary>
        /// This is assigned when AddAction creates the holder; DeleteAction takes it from the deleted action.
        /// </summary>
        private GameObject CutscenesActionsHolder;
        [Category("Setup")]
        [ShowAttribute]
        public Cutscenes.TriggerModulesList triggerModule;
        /// <summary>
        /// The action type that AddAction creates; while it is None, AddAction only logs a warning.
        /// </summary>
        [ShowAttribute]
        [Button("ShowInHierarchy", "Show/Hide Child")]
        private Cutscenes.List actionToAdd;
        [PerItemAttribute]
        [InlineAttribute]
        [Button("AddAction", "Add")]
        [Button("DeleteAction", "-")]        
        [Display((Seq)3, FormatMethod = "FormatListLabels")]
        public List<Cutscenes.CutsceneAction> actions;

        /// <summary>
        /// Labels each list entry with its full runtime type name; an empty slot is shown as "#".
        /// </summary>
        public string FormatListLabels(Cutscenes.CutsceneAction action)
        {
            if (action != null)
            {
                return action.GetType().ToString();
            }
            return "#";
        }
        

        [Category("Setup")]
        [HideAttribute]
        public void AddAction(Cutscenes.CutsceneAction _action, int index)
        {
            if (actionToAdd == Cutscenes.List.None)
            {
                Debug.LogWarning("Nothing is Added, make sure to selecet an  *Action To Add*  on top of the cutscene Component");
                return;
            }
            GameObject actionsHolder;
            // GetComponentInChildren also searches this object. If no action exists yet, a new
            // child holder is made; otherwise the new action goes on the object that carries the
            // first action found, so all actions share one holder.
            if (!this.gameObject.GetComponentInChildren<Cutscenes.CutsceneAction>())
            {
                actionsHolder = new GameObject("Cutscenes Actions");
                actionsHolder.transform.parent = this.gameObject.transform;
                CutscenesActionsHolder = actionsHolder;
            }
            else
            {
                actionsHolder = this.gameObject.GetComponentInChildren<Cutscenes.CutsceneAction>().gameObject;
            }

            if (actions[index] != null)
            {
                Debug.LogWarning("Please remove Item First (This message is to avoid mistakes)");
                return;
            }
            else
            {
                AddCutsceneActionInstance(actionToAdd, actionsHolder, actions, index);
            }
        }
        /// <summary>
        /// Deleting takes two presses. On an occupied slot it destroys the component and leaves a
        /// null slot; on a null slot it removes the slot from the list.
        /// </summary>
        void DeleteAction(Cutscenes.CutsceneAction _action, int index)
        {
            if (actions[index] != null)
            {
                actions[index] = null;
                CutscenesActionsHolder = _action.gameObject;
                DestroyImmediate(_action);
                // The holder is destroyed only when no other action component is left on it.
                if (CutscenesActionsHolder.GetComponent<Cutscenes.CutsceneAction>() == null)
                {
                    DestroyImmediate(CutscenesActionsHolder);
                    CutscenesActionsHolder = null;
                }
            }

            else if (actions[index] == null)
            {
                actions.RemoveAt(index);
            }
        }
        /// <summary>
        /// XOR flips the HideInHierarchy bit, so each press toggles visibility; with no holder
        /// reference nothing happens.
        /// </summary>
        void ShowInHierarchy(Cutscenes.List ignore)
        {
            if (CutscenesActionsHolder != null)
            {
                CutscenesActionsHolder.hideFlags ^= HideFlags.HideInHierarchy;
                GameObject go = new GameObject("GameObject");
                DestroyImmediate(go);
                return;
            }
        }


        public void Begin()
        {
            StartCutscene();
            // Starting the coroutine by name lets it be stopped with StopCoroutine("IBegin").
            StartCoroutine("IBegin");
        }
        
        public void End()
        {
            // Resetting the flags lets the same actions run again on a later Begin.
            foreach (Cutscenes.CutsceneAction a in actions)
            {
                a.started = false;
                a.ended = false;
            }
            hasRun = true;
            StopCutscene();
        }

        /// <summary>
        /// Because of the 0.5 s polling, the next action starts up to half a second after the
        /// previous one ends; an action that ends 0.1 s after a poll waits another 0.4 s.
        /// </summary>
        public IEnumerator IBegin()
        {
            foreach (Cutscenes.CutsceneAction a in actions)
            {
                
                a.Begin();
                while (!a.ended)
                {
                    yield return new WaitForSeconds(.5f);
                }
            }
            End();
        }
        /// <summary>
        /// With EndCutscene false the camera and CUTSCENE flag stay on and the action flags are not
        /// reset.
        /// </summary>
        public IEnumerator IBegin(bool EndCutscene)
        {
            foreach (Cutscenes.CutsceneAction a in actions)
            {

                a.Begin();
                while (!a.ended)
                {
                    yield return new WaitForSeconds(.5f);
                }
            }
            if (EndCutscene)
            {
                End();
            }
        }

        /// <summary>
        /// Returns true only when runOnce is set and End has run; with runOnce off it is always
        /// false.
        /// </summary>
        public bool HasRunOnce()
        {
            if (runOnce)
            {
                return hasRun;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// Each case adds the matching component to go and stores it at list[index], so the slot
        /// must already exist in the list.
        /// </summary>
        public static void AddCutsceneActionInstance(Cutscenes.List type, GameObject go, List<Cutscenes.CutsceneAction> list, int index)
        {
            switch (type)
            {
                case Cutscenes.List.Say:
                    {
                        break;
                    }
                case Cutscenes.List.MoveTo:
                    {
                        list[index] = go.AddComponent<Cutscenes.CutsceneAction_MoveTo>();
                        break;
                    }
                case Cutscenes.List.CombinedCutscenes:
                    {
                        list[index] = go.AddComponent<Cutscenes.CutsceneAction_CombinedCutscene>();
                        break;
                    }
                case Cutscenes.List.CameraMoveTo:
                    {
                        list[index] = go.AddComponent<Cutscenes.CutsceneAction_CameraMoveTo>();
                        break;
                    }
                case Cutscenes.List.DebugLog:
                    {
                        list[index] = go.AddComponent<Cutscenes.CutsceneAction_DebugLog>();
                        break;
                    }
                case Cutscenes.List.AudioPlay:
                    {
                        list[index] = go.AddComponent<Cutscenes.CutsceneAction_AudioPlay>();
                        break;
                    }
                case Cutscenes.List.CameraShake:
                    {
                        list[index] = go.AddComponent<Cutscenes.CutsceneAction_CameraShake>();
                        break;
                    }
                case Cutscenes.List.Animate:
                    {
                        list[index] = go.AddComponent<Cutscenes.CutsceneAction_Animate>();
                        break;
                    }
                default:
                    {

                        break;
                    }

            }
        }

        /// <summary>
        /// Both methods pass this cutscene to the camera's Enable and Disable.
        /// </summary>
        public void StartCutscene()
        {
            CutsceneCamera.ii.Enable(this);
            VELRALIX_GameState.ii.CUTSCENE = true;
        }
        public void StopCutscene()
        {
            VELRALIX_GameState.ii.CUTSCENE = false;
            CutsceneCamera.ii.Disable(this);
        }

    }


}
