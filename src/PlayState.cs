/*
 * Runs a race: on Enter it takes over the car and camera the menu had selected, makes that car
 * user-controlled and gives it NPC attachments. It queues creation of nine rival cars at the
 * scene's spawn points, then a callback task that initialises the game rule and calls StartGame.
 * Pause, Continue and Restart forward to the player, NPCManager and GameRule. Exit calls Stop,
 * which destroys the player and every character and clears the menu's reference to them. Update
 * must run every frame so queued tasks progress and the NPCs and rule get their idle ticks.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using Base;

public class PlayState : State 
{
    public static int ID = 652280885;
    public string SceneName = "GameLevel-SimpleTown";
    TaskManager _taskMgr;
    public Character CpUser;
    public CPlayerCamera PlayerCamera;
    public List<Character> OtherPlayers = new List<Character>();
    public GameRule gameRule = new GameRule();
    /// <summary>
    /// Extra attachments added to the player's configured count when the NPC cars for the player
    /// are spawned in Enter.
    /// </summary>
    public int AttachCount = 0;
    PlayerData playerData;
    LocalData localData;
    MenuState menuState;
    UIHUDPanel hudPanel;
    UIHUDPopupPanel hudPopupPanel;

    /// <summary>
    /// Holds the player's real top speed while StartGame temporarily applies the start speed.
    /// </summary>
    float _playerTopSpeed = 0;

    public PlayState()
        : base(ID)
    {}

    public void Pause()
    {
        CpUser.Pause();
        NPCManager.Instance.Pause();
        gameRule.Pause();
    }

    void Continue()
    {
        CpUser.Continue();
        NPCManager.Instance.Continue();
        PlayerCamera.Cp.Reset();
        gameRule.Continue();
    }

    void Restart()
    {
        // Restart order: NPCs and player are reset, Continue resumes the pause state and resets
        // the camera, then StartGame reruns the start sequence.
        NPCManager.Instance.Restart();
        CpUser.Reset();
        Continue();
        StartGame();
    }

    void Stop()
    {
        _taskMgr.Stop();
        CharacterManager.Instance.DestroyCharacter(CharacterManager.PlayerUID);
        CharacterManager.PlayerUID = 0;
        // The menu's character is the one destroyed above, so its reference is cleared too.
        menuState.CpCharacter = null;
        CpUser = null;
        OtherPlayers.Clear();
        NPCManager.Instance.UnInit();
        CharacterManager.Instance.ClearAllCharacters();
        gameRule.Stop(); 
    }

    public override void Enter()
    {
        playerData = (PlayerData)Framework.Model.GetData(PlayerData.ID);
        localData = (LocalData)Framework.Model.GetData(LocalData.ID);
        menuState = (MenuState)Game.App.GetState(MenuState.ID);
        hudPanel = (UIHUDPanel)Game.UIPanelMgr.GetPanel(UIHUDPanel.ID);
        hudPopupPanel = (UIHUDPopupPanel)Game.UIPanelMgr.GetPanel(UIHUDPopupPanel.ID);

        menuState.PlayerCamera.Cp.StartPlay = true;

        Game.UIPanelMgr.HideAllPanel();
        Game.UIPanelMgr.ShowPanel(UILoadingPanel.ID);

        _taskMgr = new TaskManager();

        NPCManager.Instance.Init();

        // The menu's selected car is moved under the "Play" node and reused as the player instead
        // of being created again.
        menuState.CpCharacter.ThisTransform.parent = Game.App.DP_Player.Find("Play");

        CpUser = menuState.CpCharacter;


        CpUser.Setting.ControlType = CharacterSetting.CharacterControlType.User;

        CharacterManager.PlayerUID = CpUser.UID;

        // The NPC cars attached to the player number the configured count plus AttachCount, e.g.
        // 10 + 0 = 10.
        NPCManager.Instance.SpawnCarForPlayer(CpUser, CpUser.Setting.Attribute.Count + AttachCount);

        // 切换摄像机
        PlayerCamera = menuState.PlayerCamera;
        PlayerCamera.Cp.SetTarget(CpUser);

        // Spawn All Other Player
        OtherPlayers.Clear();

        List<int> characterAssets = CarCfg.GetAssetIDs();
        int j = 0;
        int k = 0;
        int p = 0;
        // j cycles through car assets and k through spawn points, both wrapping and both advancing
        // on every pass. A rival is queued only if its asset differs from the player's and k is
        // not the player's spawn index; the loop ends once 9 rivals are queued. Example: with 3
        // assets, the player on asset 0 and spawn index 2, the passes (j,k) = (0,0) skip, (1,1)
        // queue, (2,2) skip, (0,3) skip, (1,4) queue.
        do
        {
            CharacterSetting cs = CarCfg.GetPlayerSetting(characterAssets[j]);
            if (cs.AssetName != CpUser.Setting.AssetName)
            {
                if (k != Game.App.CurrentDpPlayerIndex)
                {
                    cs.ControlType = CharacterSetting.CharacterControlType.Player;

                    // 出生时的速度
                    cs.Attribute.TopSpeed = CpUser.Setting.Attribute.TopSpeed * 0.9f;

                    CreateCarTask createCarTask = new CreateCarTask();
                    createCarTask.Setting = cs;
                    createCarTask.Position = Game.App.DpPlayers[k].position;
                    createCarTask.CreatedEvent += uid =>
                    {
                        Character ch = CharacterManager.Instance.GetCharacter(uid);
                        OtherPlayers.Add(ch);

                        // Range's int overload gives -4 to 4, so with a player count of 10 each
                        // rival gets 6 to 14 attachments.
                        int att = UnityEngine.Random.Range(-4, 5);
                        NPCManager.Instance.SpawnCarForPlayer(ch, CpUser.Setting.Attribute.Count + att);
                    };
                    _taskMgr.AddTask(createCarTask);

                    p++;
                }
            }
            j++;
            if (j > characterAssets.Count - 1)
            {
                j = 0;
            }

            k++;
            if (k > Game.App.DpPlayers.Count - 1)
            {
                k = 0;
            }
        } while (p < 9);

        CallbackTask allCompletedCbTask = new CallbackTask(ar =>
        {
            PlayState thisState = (PlayState)ar.AsyncState;
            thisState.PlayState_OnAllCompleted();
        }, this);
        _taskMgr.AddTask(allCompletedCbTask);

        _taskMgr.Start();

        if (playerData.Archive.HasAds && Core.ADSMgr.IsBannerAdReady(GlobalSetting.ADS_Banner_ID))
        {
            Core.ADSMgr.PlayBannerAd(GlobalSetting.ADS_Banner_ID);
        }
    }

    public override void Exit()
    {
        menuState.PlayerCamera.Cp.StartPlay = false;

        App.StartAutoGraphicsQuality = false;
        Stop();

        if (playerData.Archive.HasAds)
        {
            Core.ADSMgr.StopBannerAd(GlobalSetting.ADS_Banner_ID);
        }

        gameRule.UnInit();
        hudPanel.ClearAllPlayerHUD();

        CharacterManager.Instance.ClearAllCharacters();
    }

    public override void Update()
    {
        // Once every task, including the completion callback, has run, the task manager is no
        // longer updated.
        if (_taskMgr != null && !_taskMgr.IsDone())
        {
            _taskMgr.Update();
        }

        NPCManager.Instance.OnIdle();

        gameRule.OnIdle();
    }

    public override void OnRefreshAudio()
    {
        if (CpUser != null)
        {
        }
    }

    public override void OnRefreshGraphic()
    {
        // PlayerCamera is null until Enter assigns it.
        if (PlayerCamera != null)
        {
            PlayerCamera.RefreshGraphic(localData.Archive.GraphicsQuality);
        }
    }

    void StartGame()
    {
        menuState.PlayerCamera.Cp.DesiredPivotPositionY = 5;
        menuState.PlayerCamera.Cp.DesiredPivotRotationY = 360;
        menuState.PlayerCamera.Cp.DesiredCameraPositionZ = -5f;
        menuState.PlayerCamera.Cp.DesiredCameraRotationX = 35;

        Game.UIPanelMgr.HideAllPanel();
        Game.UIPanelMgr.ShowPanel(UIHUDPanel.ID);
        Game.UIPanelMgr.ShowPanel(UIHUDPopupPanel.ID);

        hudPanel.ToggleAll(true);

        // The player runs at GlobalSetting.PlayerInitSpeed, with control disabled, while
        // everything is started and reset. The saved top speed and control come back afterwards,
        // but Status.Speed keeps the start speed.
        _playerTopSpeed = CpUser.Setting.Attribute.TopSpeed;
        CpUser.Setting.Attribute.TopSpeed = GlobalSetting.PlayerInitSpeed;
        CpUser.Status.Speed = CpUser.Setting.Attribute.TopSpeed;

        CpUser.CanControl = false;
        CpUser.Play();
        CpUser.IsDetectionOn = true;

        for (int i = 0; i < OtherPlayers.Count; i++)
        {
            OtherPlayers[i].Play();
        }

        NPCManager.Instance.Start();
        CharacterManager.Instance.Reset();

        CpUser.Setting.Attribute.TopSpeed = _playerTopSpeed;
        CpUser.CanControl = true;

        gameRule.Play();
    }

    private void PlayState_OnSceneCreated(string sceneName)
    {
        Debug.Log("PlayState_OnSceneCreated \t " + sceneName);
    }

    private void PlayState_OnNPCInited()
    {
        Debug.Log("PlayState_OnNPCInited");
    }

    private void PlayState_OnAllCompleted()
    {
        // The rule is initialised here so that StartGame's gameRule.Play runs on an initialised
        // rule.
        gameRule.Init();

        // 释放无用的资源
        Resources.UnloadUnusedAssets();

        App.StartAutoGraphicsQuality = true;
        OnRefreshGraphic();

        StartGame();

        Game.App.GlobalAudioList.Play(0);
        // Music plays at 30% of the saved volume during play, e.g. 0.8 becomes 0.24.
        Game.App.GlobalAudioList.SetAllVolume(localData.Archive.AudioMusicVolume * 0.3f);
    }
}
