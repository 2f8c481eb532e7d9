using System;
using System.Collections.Generic;
using LanleVan.Framework.Managers;
using LanleVan.Framework.Messenger;
using LanleVan.Framework.Sound;
using LanleVan.Framework.State;
using LanleVan.OrionTrail;
using LanleVan.OrionTrail.Inventory;
using LanleVan.Framework.Log;
using LanleVan.Framework.Utility;
using EncounterOutcomes = LanleVan.OrionTrail.Inventory.Data.OTEncounterOutcomeType;
using System.Linq;

namespace LanleVan.OrionTrail.Game
{
	public class GameManager : BaseSingletonManager<GameManager>
	{
		#region GameManager States
		
		public enum GameState
		{
			Off = 0,
			Initialization,
			ShowingTitleScreen,
			PickingMission,
			PickingCaptain,
			PickingOfficers = 6,
			Traveling,
			Encounter,
			AwayMission,
			MissionEnd
		}

		#endregion
        

		#region FSM
		private FiniteStateMachine<GameManager, GameState> _fsm;
		public FiniteStateMachine<GameManager, GameState> FSM
		{
			get { return _fsm; }
		}
		
		#region FSM States
		
		public class OffState : FSMState<GameManager, GameState>
		{
			private static Notify Log = Notify.GetInstance(typeof(GameManager));

			public override void Enter()
			{
				Log.Debug("Entering: " + FSM.NextState + " from " + FSM.PreviousState);
			}

			public override void Exit()
			{
				Log.Debug("Exiting: " + FSM.CurrentState + " to " + FSM.NextState);
			}
		}

		public class Initialization : FSMState<GameManager, GameState>
		{
			private static Notify Log = Notify.GetInstance(typeof(GameManager));

			public override void Enter()
			{
				Log.Debug("Entering: " + FSM.NextState + " from " + FSM.PreviousState);
			}

			public override void Exit()
			{
				Log.Debug("Exiting: " + FSM.CurrentState + " to " + FSM.NextState);
			}
		}

		public class ShowingTitleScreen : FSMState<GameManager, GameState>
		{
			private static Notify Log = Notify.GetInstance(typeof(GameManager));

			public override void Enter()
			{
				Log.Debug("Entering: " + FSM.NextState + " from " + FSM.PreviousState);
				
				UIManager.Instance.MainMenu.Hide();
				UIManager.Instance.ShowTitleScreen();
			}

			public override void Exit()
			{
				Log.Debug("Exiting: " + FSM.CurrentState + " to " + FSM.NextState);
			}
		}


		public class PickingMission : FSMState<GameManager, GameState>
		{
			private static Notify Log = Notify.GetInstance(typeof(GameManager));

			public override void Enter()
			{
				#if !UNITY_FLASH
				try
				{
				#endif
					UIManager.Instance.MainMenu.Hide();
					EncounterManager.Instance.StartMissionSelection();
					UIManager.Instance.MainMenu.ShowIdleBridgeAnimation();
				#if !UNITY_FLASH
				}
				catch (Exception ex)
				{
				    UnityEngine.Debug.LogException(ex);
				}
				#endif
			}

			public override void Exit()
			{
				Log.Debug("Exiting: " + FSM.CurrentState + " to " + FSM.NextState);
			}
		}

		public class PickingCaptain : FSMState<GameManager, GameState>
		{
			private static Notify Log = Notify.GetInstance(typeof(GameManager));

			public override void Enter()
			{
				Log.Debug("Entering: " + FSM.NextState + " from " + FSM.PreviousState);

				UIManager.Instance.MainMenu.ShowIdleBridgeAnimation();
				UIManager.Instance.MainMenu.Show();
				UIManager.Instance.MainMenu.UpdateHUD();
				EncounterManager.Instance.StartCaptainSelection();
			}

			public override void Exit()
			{
				Log.Debug("Exiting: " + FSM.CurrentState + " to " + FSM.NextState);

				UIManager.Instance.MainMenu.UpdateHUD();
			}
		}


		public class MissionEnd : FSMState<GameManager, GameState>
		{
			private static Notify Log = Notify.GetInstance(typeof(GameManager));

			public override void Enter()
			{
				Log.Debug("Entering: " + FSM.NextState + " from " + FSM.PreviousState);
			}

			public override void Exit()
			{
				Log.Debug("Exiting: " + FSM.CurrentState + " to " + FSM.NextState);

				UIManager.Instance.MainMenu.UpdateHUD();
			}
		}


        public class PickingOfficers : FSMState<GameManager, GameState>
        {
            private static Notify Log = Notify.GetInstance(typeof(GameManager));

            public override void Enter()
            {
                Log.Debug("Entering: " + FSM.NextState + " from " + FSM.PreviousState);

				UIManager.Instance.MainMenu.ShowIdleBridgeAnimation();
				UIManager.Instance.MainMenu.Show();
				EncounterManager.Instance.StartOfficerSelection();
            }

            public override void Exit()
            {
                Log.Debug("Exiting: " + FSM.CurrentState + " to " + FSM.NextState);

				UIManager.Instance.MainMenu.UpdateHUD();
            }
        }

        public class PickingShip : FSMState<GameManager, GameState>
        {
            private static Notify Log = Notify.GetInstance(typeof(GameManager));

            public override void Enter()
            {
                Log.Debug("Entering: " + FSM.NextState + " from " + FSM.PreviousState);

				UIManager.Instance.MainMenu.ShowIdleBridgeAnimation();
				UIManager.Instance.MainMenu.Show();
            }

            public override void Exit()
            {
                Log.Debug("Exiting: " + FSM.CurrentState + " to " + FSM.NextState);

				UIManager.Instance.MainMenu.UpdateHUD();
            }
        }

		public class Traveling : FSMState<GameManager, GameState>
		{
			private static Notify Log = Notify.GetInstance(typeof(GameManager));
			
			public override void Enter()
			{
				Log.Debug("Entering: " + FSM.NextState + " from " + FSM.PreviousState);

				UIManager.Instance.MainMenu.ShowIdleBridgeAnimation();
				UIManager.Instance.MainMenu.Show();
				UIManager.Instance.StarMap.BeginTraveling();
			}

			public override void Exit()
			{
				Log.Debug("Exiting: " + FSM.CurrentState + " to " + FSM.NextState);
			}
		}
		
		public class Encounter : FSMState<GameManager, GameState>
		{
			private static Notify Log = Notify.GetInstance(typeof(GameManager));
			
			public override void Enter()
			{
				Log.Debug("Entering: " + FSM.NextState + " from " + FSM.PreviousState);
				
				UIManager.Instance.MainMenu.ShowAlarmBridgeAnimation();
				UIManager.Instance.MainMenu.Show();
			}
			
			public override void Exit()
			{
				Log.Debug("Exiting: " + FSM.CurrentState + " to " + FSM.NextState);
			}
		}
		
		
		public class AwayMission : FSMState<GameManager, GameState>
		{
			private static Notify Log = Notify.GetInstance(typeof(GameManager));

			public override void Enter()
			{
				Log.Debug("Entering: " + FSM.NextState + " from " + FSM.PreviousState);
			}
			
			public override void Exit()
			{
				Log.Debug("Exiting: " + FSM.CurrentState + " to " + FSM.NextState);
			}
		}
		#endregion
		#endregion
		
		public TimeManipulator TimeManipulator{ get; private set; }

		public OrionTrailMusic GameMusic { get; private set; }

	    public bool GameOver;
		public string GameOverReason;
		
		public override void Initialize()
		{
			base.Initialize();
			
			InitFSM();
			
			FSM.Request(GameState.Initialization);
			
			InitTimeManipulator();

			IsReady = true;
			GameMusic = FindObjectOfType<OrionTrailMusic>();
            Messenger.Accept<string, bool>("GameOver", OnGameOver);
		}
		
		public override void Shutdown()
		{
            Messenger.Ignore<string, bool>("GameOver", OnGameOver);
			base.Shutdown();
		}
		
		#region Time Manipulation
		
		private void InitTimeManipulator()
		{
			TimeManipulator = gameObject.AddComponent<TimeManipulator>();
		}
		
		#endregion
		
		private void InitFSM()
		{
			_fsm = FiniteStateMachine<GameManager, GameState>.GenerateFSM(this, 
			                                                              new Dictionary<GameState, Type>()
			                                                              {
			                                                              	{GameState.Off, typeof(OffState)},
			                                                              	{GameState.Initialization, typeof(Initialization)},
			                                                              	{GameState.ShowingTitleScreen, typeof(ShowingTitleScreen)},
			                                                              	{GameState.PickingMission, typeof(PickingMission)},
			                                                              	{GameState.PickingCaptain, typeof(PickingCaptain)},
															                {GameState.PickingOfficers, typeof(PickingOfficers)},
			                                                              	{GameState.Traveling, typeof(Traveling)},
			                                                              	{GameState.Encounter, typeof(Encounter)},
			                                                              	{GameState.AwayMission, typeof(AwayMission)},
			                                                              	{GameState.MissionEnd, typeof(MissionEnd)}
			                                                              },
			                                                              GameState.Off);
		}
		
		#region Public Methods
		
		public void SetTimeScale(float timeScale)
		{
			TimeManipulator.SetTimeScale(timeScale);
		}
		
		public void SlowTime(float seconds, float targetTimeScale)
		{
			TimeManipulator.SlowTime(seconds, targetTimeScale);
		}
		
		public void StartNewGame()
		{
			EncounterManager.Instance.Reset();
			PlayerManager.Instance.Reset();
			GameManager.Instance.FSM.Request(GameState.PickingMission);
		}

		public void OnGameOver(string reason, bool goodOutcome)
		{
			GameOver = true;
			GameOverReason = reason;
		}

		#endregion
	}
}
