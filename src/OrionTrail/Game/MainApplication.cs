using System.Collections;
using LanleVan;
using LanleVan.Framework.Managers;
using LanleVan.OrionTrail;
using LanleVan.OrionTrail.Inventory;
using LanleVan.Framework.Log;
using LanleVan.Framework.Sound;
using LanleVan.OrionTrail.SaveLoad;
using LanleVan.OrionTrail.UI;
using LanleVan.Gameplay.OrionTrail.Game;
using UnityEngine;
using LanleVan.OrionTrail.Localization;
using System.Collections.Generic;
using System.Linq;

namespace LanleVan.OrionTrail.Game
{
public class MainApplication : MonoBehaviour {
    
    private bool _isReady;

    public MissionPickerUI MissionPickerUI;
    public OfficerPickerUI OfficerPickerUI;
    public ShipPickerUI ShipPickerUI;
    public MainMenu MainMenu;

    public TitleMenuUI TitleMenuUI;
    public CustomNameUI CustomNameUI;

    public OptionsMenu OptionsMenu;

    public StarMapManager StarMapManager;

    public EncounterUI EncounterUI;

    public MainPopupUI MainPopupUI;

    public GameOverScreen GameOverScreen;

    public BridgeManager BridgeManager;

    public ResourceSelector ResourceSelector;

    public void Awake() {
        Input.multiTouchEnabled = false;

        StartCoroutine(InitializateManagers());
    }

    //variable to store if the game is being reloaded by the main application or manually.
    public static bool goToLevelSelect = false;

    public IEnumerator InitializateManagers() {
        //Init save/load first
        SaveLoadManager.Initialize();
        
        //shared dont destroy on load object, all managers are attached to it
        GameObject go = new GameObject("_managers");

        #region Init Managers
        //Inventory Manager
        GlobalManager.Register<InventoryManager>(go);

        //sound manager
        GlobalManager.Register<SoundManager>(go);

        //audio clip settings manager
        GlobalManager.Register<AudioClipSettingsManager>(go);
		
		//game manager
		GlobalManager.Register<GameManager>(go);

        //UI manager
        GlobalManager.Register<UIManager>(go);
        UIManager.Instance.Setup(this);
		
		//player manager
		GlobalManager.Register<PlayerManager>(go);
		
		//encounter manager
		GlobalManager.Register<EncounterManager>(go);

        //Localization Manager
        GlobalManager.Register<LocalizationManager>(go);

        //Transition Manager
        GlobalManager.Register<TransitionManager>(go);

        //Tracking Manager
        GlobalManager.Register<TrackingManager>(go);

        //Grave Stone Manager
        GlobalManager.Register<GraveStoneManager>(go);

        #endregion
        // wait for init
        ManagerStatus state = GlobalManager.CheckStatus();
        while (state == ManagerStatus.NotReady) {
            yield return null;
            state = GlobalManager.CheckStatus();
        }

        // if error
        if (state == ManagerStatus.Failure) {
            Debug.LogError("Manager was not able to initialize");
            yield break;
        }

        _isReady = true;

        //set the audio volumes from settings
        SoundManager.Volume(AudioTypes.Music, SaveLoadManager.MusicVolume);
        SoundManager.Volume(AudioTypes.Effect, SaveLoadManager.SFXVolume);
    }

    public IEnumerator Start() {

        #region Wait Until Ready

        //wait for managers to be ready...
        while (!_isReady)
            yield return null;

        #endregion Wait Until Ready
        
        //show the title screen
        GameManager.Instance.FSM.Request(GameManager.GameState.ShowingTitleScreen);

        if (goToLevelSelect)
        {
            UIManager.Instance.TitleMenuUI.OnAnyKey(false);
            UIManager.Instance.TitleMenuUI.OnPlay(false);
        }
        goToLevelSelect = false;

    }
    
    public static void ReloadMainScene(int loadLevel = 1)
    {
        GlobalManager.ShutdownAll();

        Application.LoadLevel(loadLevel);
    }
}
}
