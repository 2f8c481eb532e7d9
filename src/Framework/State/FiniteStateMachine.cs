using System;
using System.Collections.Generic;
using UnityEngine;

namespace LanleVan.Framework.State
{
    /// <summary>
    /// A state machine whose states are FSMState components on the owner's object. A request exits the current
    /// state (CurrentState is the old one, NextState the new one), enters the new state (PreviousState is the old
    /// one), enables the new state's component and disables the old one's, then completes the transition.
    /// A request made during a transition is handled as InTransitionHandler says.
    /// </summary>
    public class FiniteStateMachine<TOwner, TEnum> where TOwner : MonoBehaviour where TEnum : struct, IConvertible
    {
        private readonly Dictionary<TEnum, FSMState<TOwner, TEnum>> _states = new Dictionary<TEnum, FSMState<TOwner, TEnum>>();
        private readonly Queue<TEnum> _queuedRequests = new Queue<TEnum>();
        private bool _inTransition;

        public TEnum CurrentState { get; private set; }
        public TEnum NextState { get; private set; }
        public TEnum PreviousState { get; private set; }
        public InTransitionHandler InTransitionHandler { get; set; }

        private FiniteStateMachine()
        {
            InTransitionHandler = InTransitionHandler.QueueRequest;
        }

        public static FiniteStateMachine<TOwner, TEnum> GenerateFSM(TOwner owner, Dictionary<TEnum, Type> stateTypes, TEnum initialState)
        {
            FiniteStateMachine<TOwner, TEnum> fsm = new FiniteStateMachine<TOwner, TEnum>();
            foreach (KeyValuePair<TEnum, Type> pair in stateTypes)
            {
                FSMState<TOwner, TEnum> state = (FSMState<TOwner, TEnum>)owner.gameObject.AddComponent(pair.Value);
                state.Setup(fsm, owner);
                fsm._states[pair.Key] = state;
            }
            fsm.CurrentState = fsm.NextState = fsm.PreviousState = initialState;
            fsm._states[initialState].enabled = true;
            return fsm;
        }

        public bool Request(TEnum state)
        {
            if (_inTransition)
            {
                switch (InTransitionHandler)
                {
                    case InTransitionHandler.ThrowError:
                        throw new InvalidOperationException("Requested " + state + " during the transition to " + NextState);
                    case InTransitionHandler.IgnoreRequest:
                        return false;
                    default:
                        _queuedRequests.Enqueue(state);
                        return true;
                }
            }
            if (!_states.ContainsKey(state))
            {
                throw new ArgumentException("The state machine has no state " + state);
            }

            _inTransition = true;
            try
            {
                FSMState<TOwner, TEnum> oldState = _states[CurrentState];
                FSMState<TOwner, TEnum> newState = _states[state];
                NextState = state;
                oldState.Exit();
                PreviousState = CurrentState;
                newState.Enter();
                oldState.enabled = false;
                newState.enabled = true;
                CurrentState = state;
                newState.OnTransitionComplete();
            }
            finally
            {
                _inTransition = false;
            }

            if (_queuedRequests.Count > 0)
            {
                Request(_queuedRequests.Dequeue());
            }
            return true;
        }
    }
}
