/*
 * Sends OnShow or OnHide to the animator's GameObject once, on the update where a state named Show
 * or Hide first reaches the end of its clip. The previous normalized time is kept for each state's
 * hash.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIControllerStateMachine : StateMachineBehaviour
{
    private Dictionary<int, float> normalizedTimes = new Dictionary<int, float>();

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // OnStateUpdate reads this entry by hash, so it must exist before the first update.
        normalizedTimes[stateInfo.fullPathHash] = 0;
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Firing only when the old value is below 1 and the new one is at least 1 means a state
        // held past its end, or a looping state, does not send the message again.
        if (normalizedTimes[stateInfo.fullPathHash] < 1f && stateInfo.normalizedTime >= 1f)
        {
            if (stateInfo.IsName("Show"))
                animator.SendMessage("OnShow");
            else if (stateInfo.IsName("Hide"))
                animator.SendMessage("OnHide");
        }

        normalizedTimes[stateInfo.fullPathHash] = stateInfo.normalizedTime;
    }
}
