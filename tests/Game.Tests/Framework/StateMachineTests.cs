using System;
using System.Collections.Generic;
using LanleVan.Framework.State;
using UnityEngine;
using Xunit;

namespace Game.Tests.Framework
{
    public enum TestState
    {
        Off,
        Title,
        Playing
    }

    public class TestStateOwner : MonoBehaviour
    {
        public static List<string> Log = new List<string>();
    }

    public class RecordingState : FSMState<TestStateOwner, TestState>
    {
        public override void Enter()
        {
            TestStateOwner.Log.Add("Entering: " + FSM.NextState + " from " + FSM.PreviousState);
        }

        public override void Exit()
        {
            TestStateOwner.Log.Add("Exiting: " + FSM.CurrentState + " to " + FSM.NextState);
        }
    }

    public class OffTestState : RecordingState { }

    public class TitleTestState : RecordingState
    {
        public override void Enter()
        {
            base.Enter();
            FSM.Request(TestState.Playing);
        }
    }

    public class PlayingTestState : RecordingState { }

    public class StateMachineTests
    {
        [Fact]
        public void StatesExitAndEnterInOrder()
        {
            Player.Reset();
            TestStateOwner.Log.Clear();
            TestStateOwner owner = new GameObject("owner").AddComponent<TestStateOwner>();
            FiniteStateMachine<TestStateOwner, TestState> fsm = FiniteStateMachine<TestStateOwner, TestState>.GenerateFSM(owner,
                new Dictionary<TestState, Type>
                {
                    { TestState.Off, typeof(OffTestState) },
                    { TestState.Title, typeof(TitleTestState) },
                    { TestState.Playing, typeof(PlayingTestState) }
                }, TestState.Off);

            fsm.Request(TestState.Title);

            Assert.Equal(new[]
            {
                "Exiting: Off to Title", "Entering: Title from Off",
                "Exiting: Title to Playing", "Entering: Playing from Title"
            }, TestStateOwner.Log);
            Assert.Equal(TestState.Playing, fsm.CurrentState);
            Assert.Equal(TestState.Title, fsm.PreviousState);
            Assert.True(owner.GetComponent<PlayingTestState>().enabled);
            Assert.False(owner.GetComponent<TitleTestState>().enabled);
        }
    }
}
