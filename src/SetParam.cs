/*
 * Animator state behaviour that sets the bool parameter named by parameter to state when the state
 * is entered, and to its inverse when the state is left.
 */
using UnityEngine;

public class SetParam : StateMachineBehaviour
{
    public string parameter;
    public bool state;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.SetBool(parameter, state);
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.SetBool(parameter, !state);
    }
}
