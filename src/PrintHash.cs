using UnityEngine;

/// <summary>
/// OnStateEnter is empty, so this behaviour does nothing when its state starts.
/// </summary>
public class PrintHash : StateMachineBehaviour
{
    // called when a state machine enters this state
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
    }
}
