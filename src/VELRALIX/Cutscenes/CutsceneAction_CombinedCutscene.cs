/*
 * Cutscene action that runs a list of other actions together and finishes once all of them have.
 * IBegin calls Begin on every entry, then polls each in list order every half second until its
 * ended flag is set. It then calls End, which clears started and ended on every entry so the group
 * can be replayed. Inspector buttons create and remove the child actions, which live on a child
 * holder GameObject, and ShowInHierarchy toggles whether that holder is visible.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using VELRALIX.Cutscenes;
using Vexe.Runtime.Types;

namespace VELRALIX.Cutscenes
{
    [DefineCategory("Setup")]
    public class CutsceneAction_CombinedCutscene : CutsceneAction
    {
        private bool hasRun;
        /// <summary>
        /// Holder GameObject for added child actions; DeleteAction destroys it once no
        /// CutsceneAction remains on it.
        /// </summary>
        GameObject CutscenesActionsHolder;
        /// <summary>
        /// Type of action the Add button creates; List.None means nothing is selected.
        /// </summary>
        [Show]
        [Button("ShowInHierarchy", "Show/Hide Child")]
        List ActionToAdd;
        [Inline, PerItem]
        [Display(Seq.Readonly | Seq.Advanced)]
        [Button("AddAction", "Add"), Button("DeleteAction", "-")]
        public List<CutsceneAction> combinedActions;


        [Hide]
        [Category("Setup")]
        public void AddAction(CutsceneAction action, int index)
        {
            if (ActionToAdd == List.None)
            {
                Debug.LogWarning("Nothing is Added, make sure to selecet an  *Action To Add*  on top of the cutscene Component");
                return;
            }

            GameObject actionsHolder;

            // This object holds this action itself, so only an action on a child marks a holder.
            CutsceneAction firstChildAction = null;
            foreach (CutsceneAction childAction in gameObject.GetComponentsInChildren<CutsceneAction>())
            {
                if (childAction.gameObject != gameObject && !firstChildAction)
                {
                    firstChildAction = childAction;
                }
            }

            if (!firstChildAction)
            {
                actionsHolder = new GameObject("Cutscenes Actions");
                actionsHolder.transform.parent = gameObject.transform;
                CutscenesActionsHolder = actionsHolder;
            }



            else
            {

                // A child that already carries an action is reused as the holder, so new actions
                // collect on one object.
                actionsHolder =
                         firstChildAction.gameObject;


            }


            // A filled slot is left alone; its entry must be cleared with the delete button first.
            if (combinedActions[index] != null)
            {
                Debug.LogWarning("Please remove Item First (This message is to avoid mistakes)");
                return;
            }

            Cutscene.AddCutsceneActionInstance(ActionToAdd, actionsHolder, combinedActions, index);



        }
        void DeleteAction(CutsceneAction action, int index)
        {

            // A first press on a filled slot destroys the action and empties the slot; a second
            // press on the now empty slot removes the slot from the list.
            if (combinedActions[index] != null)
            {
                combinedActions[index] = null;
                if (action.gameObject != gameObject) CutscenesActionsHolder = action.gameObject;
                DestroyImmediate(action);

                // The holder is removed when its last action is gone, so no empty holder stays in
                // the scene.
                if (CutscenesActionsHolder != null && CutscenesActionsHolder.GetComponent<CutsceneAction>() == null)
                {
                    DestroyImmediate(CutscenesActionsHolder);
                    CutscenesActionsHolder = null;
                }


                return;



            }

            if (combinedActions[index] == null)
            {
                combinedActions.RemoveAt(index);
                return;
            }


        }
        void ShowInHierarchy(List ignore)
        {
            if (CutscenesActionsHolder != null)
            {
                CutscenesActionsHolder.hideFlags ^= HideFlags.HideInHierarchy;
                var CreateandDestroy = new GameObject("GameObject");
                DestroyImmediate(CreateandDestroy);


                return;
            }
        }

        public void Start()
        {

        }
        public override void Begin()
        {


            StartCoroutine("IBegin");
        }
        public override void End()
        {
            // Resetting the flags lets a later run wait on fresh state instead of seeing the
            // previous run as already ended.
            foreach (var action in combinedActions)
            {
                action.started = false;
                action.ended = false;
            }
            ended = true;
        }

        IEnumerator IBegin()
        {
            started = true;
            //start tasks
            foreach (CutsceneAction item in combinedActions)
            {
                item.Begin();
            }


            //wait for all actions to finish
            foreach (CutsceneAction cutsceneAction in combinedActions)
            {
                // Waiting in list order still covers every action, since one that ended early is
                // passed at once.
                while (cutsceneAction.ended == false)
                {
                    print(cutsceneAction.name + "not ended YET");
                    yield return new WaitForSeconds(0.5f);
                }
            }
            End();
        }


    }
}
