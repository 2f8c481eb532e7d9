using System;

using UnityEngine;

namespace LanleVan.Framework.State
{
    public abstract class FSMState<TOwner, TEnum> : MonoBehaviour where TOwner : MonoBehaviour where TEnum : struct, IConvertible
    {
        public FiniteStateMachine<TOwner, TEnum> FSM { get; private set; }
        public TOwner Owner { get; private set; }

        public virtual void Setup(FiniteStateMachine<TOwner, TEnum> fsm, TOwner owner)
        {
            enabled = false;
            FSM = fsm;
            Owner = owner;
        }

        protected virtual void Awake()
        {

        }

        public abstract void Enter();

        public abstract void Exit();

        /// <summary>
        /// Called when the entire exit/enter transition sequence is complete
        /// and the new state is fully active
        /// </summary>
        public virtual void OnTransitionComplete()
        {
        }
    }
}
