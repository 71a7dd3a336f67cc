/*
 * Animator state behaviour that tells its assigned HeroView when the idle or idle-variation state
 * is entered. It matches states by comparing short-name hashes against static hashes computed
 * once, and does nothing when no hero is assigned.
 */
using UnityEngine;

public class HeroAnimStates : StateMachineBehaviour
{
    public string StateName { get { return stateName; } }
    public HeroView Hero { get { return _destHero; } set{ _destHero = value; } }
    private static int animIdle =  Animator.StringToHash("idle");
    private static int animIdleVar = Animator.StringToHash("idleVar");
  	private static int animIdleVar1 = Animator.StringToHash("idleVar01");
 	private static int animIdleVar2 = Animator.StringToHash("idleVar02");

    private string stateName;
    private HeroView _destHero;
    
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if(_destHero != null)
        {
            if(stateInfo.shortNameHash == animIdle)
            {
                _destHero.OnIdleAnimStart();
            }
            else if(stateInfo.shortNameHash == animIdleVar)
            {
                _destHero.OnVarAnimStart();
            }
        }
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
    }
}
