/*
 * When the animator leaves the "hit" state this clears the hit trigger, so a leftover trigger
 * cannot replay the hit.
 */
using UnityEngine;

public class HeroStateMachine : StateMachineBehaviour
{
	private static string Hit = "hit";
	private static int HitState = Animator.StringToHash(Hit);

	override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		if (stateInfo.shortNameHash == HitState)
		{
			animator.ResetTrigger(Hit);
		}
	}
}
