// Stand-in for Unity's Animator: named states switched by triggers through a table the host gives, with state machine behaviours told on entry and exit. Nothing is animated.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        private int _shortNameHash;

        internal AnimatorStateInfo(string stateName)
        {
            _shortNameHash = Animator.StringToHash(stateName);
        }

        public int shortNameHash
        {
            get { return _shortNameHash; }
        }
    }

    /// <summary>
    /// Unity derives this from ScriptableObject; here it is a plain Object.
    /// </summary>
    public class StateMachineBehaviour : Object
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        internal StateMachineBehaviour Copy()
        {
            return (StateMachineBehaviour)MemberwiseClone();
        }
    }

    /// <summary>
    /// One layer. Once a frame (RenderWorld.EndOfFrame) an enabled animator on an active object
    /// first enters its default state if it has none, then follows the first transition whose
    /// trigger is set, using that trigger up. A trigger without a transition stays set until
    /// ResetTrigger. Deactivating the object rewinds it to the default state with its parameters
    /// cleared, and a trigger set while the object is inactive is lost.
    /// </summary>
    public class Animator : Behaviour
    {
        private string _defaultState = string.Empty;
        // Run-time state, which a copy does not take over.
        [NonSerialized]
        private string _state;
        [NonSerialized]
        private List<string> _triggers = new List<string>();
        private List<string> _transitionTriggers = new List<string>();
        private List<string> _transitionStates = new List<string>();
        private List<StateMachineBehaviour> _behaviours = new List<StateMachineBehaviour>();

        // Unity gives every animator its own behaviour instances: the animator the host set up uses
        // the ones it was given, and a copy of it makes its own copies on first use.
        [NonSerialized]
        private List<StateMachineBehaviour> _ownBehaviours;

        // Host API: the state the animator starts in.
        public void SetDefaultState(string stateName)
        {
            _defaultState = stateName;
        }

        // Host API: setting this trigger moves the animator from any state to toState.
        public void AddTransition(string trigger, string toState)
        {
            _transitionTriggers.Add(trigger);
            _transitionStates.Add(toState);
        }

        // Host API: a behaviour told about every state entered and left.
        public void AddBehaviour(StateMachineBehaviour behaviour)
        {
            Behaviours.Add(behaviour);
            _behaviours.Add(behaviour);
        }

        public static int StringToHash(string name)
        {
            int hash = 17;
            foreach (char c in name)
                hash = hash * 31 + c;
            return hash;
        }

        public void SetTrigger(string name)
        {
            if (gameObject.activeInHierarchy && !_triggers.Contains(name))
                _triggers.Add(name);
        }

        public void ResetTrigger(string name)
        {
            _triggers.Remove(name);
        }

        // No transition reads a bool.
        public void SetBool(string name, bool value)
        {
        }

        public void Play(string stateName, int layer, float normalizedTime)
        {
            ChangeState(stateName);
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo(_state ?? _defaultState);
        }

        public T[] GetBehaviours<T>() where T : StateMachineBehaviour
        {
            var result = new List<T>();
            foreach (StateMachineBehaviour behaviour in Behaviours)
            {
                T match = behaviour as T;
                if (match != null)
                    result.Add(match);
            }
            return result.ToArray();
        }

        internal void EngineUpdate()
        {
            if (!enabled)
                return;
            if (_state == null)
                ChangeState(_defaultState);
            for (int i = 0; i < _transitionTriggers.Count; i++)
            {
                if (_triggers.Remove(_transitionTriggers[i]))
                {
                    ChangeState(_transitionStates[i]);
                    return;
                }
            }
        }

        internal override void OnEngineDisable()
        {
            if (gameObject.activeInHierarchy)
                return;
            _state = null;
            _triggers.Clear();
        }

        private List<StateMachineBehaviour> Behaviours
        {
            get
            {
                if (_ownBehaviours == null)
                {
                    _ownBehaviours = new List<StateMachineBehaviour>();
                    foreach (StateMachineBehaviour behaviour in _behaviours)
                        _ownBehaviours.Add(behaviour.Copy());
                }
                return _ownBehaviours;
            }
        }

        private void ChangeState(string stateName)
        {
            if (_state != null)
            {
                foreach (StateMachineBehaviour behaviour in Behaviours)
                    behaviour.OnStateExit(this, new AnimatorStateInfo(_state), 0);
            }
            _state = stateName;
            foreach (StateMachineBehaviour behaviour in Behaviours)
                behaviour.OnStateEnter(this, new AnimatorStateInfo(stateName), 0);
        }
    }
}
