/*
 * Drives the menu/garage state: on Enter it shows the loading and common panels, loads the garage
 * scene through a TaskManager unless it is already in the hierarchy, and queues a callback task
 * that finishes setup once the queued tasks complete. It also builds CharacterArchiveObjList, one
 * entry per configured car asset, merged with the player's saved archive, and selects the player's
 * current car. SwitchCarModel then reuses or creates car models under the "Menu" node, and
 * MenuState_OnCarCreated links each new model back into the list by UID. Update must run every
 * frame so queued tasks advance and loading progress reaches ProgressData.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using Base;

public class MenuState : State 
{
    public enum Status
    {
        MainMenu,
        Options,
        Garage,
        GameModeTemplate
    }

    public static int ID = 652271059;
    public Status CurrentStatus;
    public GameObject ObjSceneGarage;
    public GameObject ObjSceneArea;
    public SceneOrbit CpSceneOrbit;
    public CPlayerCamera PlayerCamera = new CPlayerCamera();
    public string SceneName = "GameLevel-SimpleTown";
    public int CharacterIndex;
    public Character CpCharacter;
    /// <summary>
    /// Parallel to CarCfg.GetAssetIDs() order; CharacterIndex indexes into it, and each entry's UID
    /// stays 0 until its model has been created.
    /// </summary>
    public List<CarArchiveObject> CharacterArchiveObjList = new List<CarArchiveObject>();
    /// <summary>
    /// True from Enter until MenuState_OnAllCompleted; while true, Update pushes task progress into
    /// ProgressData.
    /// </summary>
    bool _loading;
    TaskManager _taskMgr;
    ProgressData progressData;
    PlayerData playerData;
    LocalData localData;

    public MenuState()
        : base(ID)
    { }

    public void RefreshCurrentCharacter()
    {
        // Saved indices pick values out of config lists: with CountIndex 2, Count becomes the
        // third element of the list stored under key 11, and TopSpeedIndex works the same way on
        // the float list under key 14.
        int id = CharacterArchiveObjList[CharacterIndex].AssetID;
        IDictionary<int, object> cfg = CarCfg.GetCfg(id);
        List<int> countArr = (List<int>)cfg[11];
        CpCharacter.Setting.Attribute.Count = countArr[CharacterArchiveObjList[CharacterIndex].CountIndex];
        List<float> topSpeedArr = (List<float>)cfg[14];
        CpCharacter.Setting.Attribute.TopSpeed = topSpeedArr[CharacterArchiveObjList[CharacterIndex].TopSpeedIndex];
    }

    public override void Enter()
    {
        progressData = (ProgressData)Framework.Model.GetData(ProgressData.ID);
        playerData = (PlayerData)Framework.Model.GetData(PlayerData.ID);
        localData = (LocalData)Framework.Model.GetData(LocalData.ID);

        _loading = true;
        Game.UIPanelMgr.ShowPanel(UILoadingPanel.ID);
        Game.UIPanelMgr.ShowPanel(UICommonPanel.ID);

        _taskMgr = new TaskManager();
        // Looks up garage and area objects already in the hierarchy, so a scene left loaded from a
        // previous visit skips the scene task below.
        CheckObj(true);

        if (ObjSceneGarage != null)
        {
            // The scene exists already, so the scene-created setup runs at once instead of waiting
            // for a task.
            MenuState_OnSceneCreated(SceneName);
        }
        else
        {
            CreateSceneTask createSceneOneTask = new CreateSceneTask();
            createSceneOneTask.SceneCreatedEvent = MenuState_OnSceneCreated;
            createSceneOneTask.SceneName = SceneName;
            _taskMgr.AddTask(createSceneOneTask);
        }

        // 切换到否一辆选中的车

        CarArchive archive = null;
        // The current car's archive is read so the loop below can point CharacterIndex at its
        // entry.
        playerData.GetCarArchive(playerData.Archive.CurrentCarAssetID, out archive);

        // Queued last, so it runs after the scene task; the state is passed as AsyncState and cast
        // back inside the lambda.
        CallbackTask allCompletedCbTask = new CallbackTask(ar =>
        {
            MenuState state = (MenuState)ar.AsyncState;
            state.MenuState_OnAllCompleted();
        }, this);
        _taskMgr.AddTask(allCompletedCbTask);

        _taskMgr.Start();

        // 初始环游车库
        List<int> characterAssets = CarCfg.GetAssetIDs();
        // Stays 0 when no list entry matches the saved current car.
        CharacterIndex = 0;

        // Cleared first so entering the menu again does not duplicate entries.
        CharacterArchiveObjList.Clear();
        for (int i = 0; i < characterAssets.Count; i++)
        {
            int assetID = characterAssets[i];
            IDictionary<int, object> cfg = CarCfg.GetCfg(assetID);
            CarArchiveObject cao = new CarArchiveObject();
            CarArchive carArc = null;
            playerData.GetCarArchive(assetID, out carArc);
            // Owned cars take their saved paint, count and speed indices; unowned ones keep the
            // object's defaults and only get the asset ID.
            if (carArc != null)
            {
                cao.AssetID = carArc.AssetID;
                cao.PaintColorIndex = carArc.PaintColorIndex;
                cao.CountIndex = carArc.CountIndex;
                cao.TopSpeedIndex = carArc.TopSpeedIndex;
            }
            else
            {
                cao.AssetID = assetID;
            }
            cao.AssetName = "Character/Player/" + cfg[1];

            CharacterArchiveObjList.Add(cao);

            if (archive != null && cao.AssetID == archive.AssetID)
            {
                CharacterIndex = i;
            }
        }

        if (playerData.Archive.HasAds && Core.ADSMgr.IsBannerAdReady(GlobalSetting.ADS_Banner_ID))
        {
            Core.ADSMgr.PlayBannerAd(GlobalSetting.ADS_Banner_ID);
        }
    }

    public override void Exit()
    {
        App.StartAutoGraphicsQuality = false;

        CheckObj(false);
        Game.App.GlobalAudioList.Stop(0);

        if (playerData.Archive.HasAds)
        {
            Core.ADSMgr.StopBannerAd(GlobalSetting.ADS_Banner_ID);
        }
    }

    public override void Update()
    {
        _taskMgr.Update();

        if( _loading )
        {
            float progress = _taskMgr.GetCurTaskProgress();
            // Notifies observers only when the value changes, not on every frame.
            if( progressData.ProgressValue != progress )
            {
                progressData.ProgressValue = progress;
                progressData.Notify();
            }
        }
    }

    public override void OnRefreshAudio()
    {
        Game.App.GlobalAudioList.ToggleAllMute(localData.Archive.AudioMusicMute);
        Game.App.GlobalAudioList.SetAllVolume(localData.Archive.AudioMusicVolume);
    }

    public override void OnRefreshGraphic()
    {
        PlayerCamera.RefreshGraphic(localData.Archive.GraphicsQuality);

        // Qualities 0 and 1 turn sun shadows off, 2 uses hard and 3 soft; any other value leaves
        // the shadows unchanged. _cpSceneSetting is assigned in MenuState_OnSceneCreated, which
        // runs before MenuState_OnAllCompleted calls this.
        switch (localData.Archive.GraphicsQuality)
        {
            case 0:
            case 1:
                _cpSceneSetting.Sun.shadows = LightShadows.None;
                break;
            case 2:
                _cpSceneSetting.Sun.shadows = LightShadows.Hard;
                break;
            case 3:
                _cpSceneSetting.Sun.shadows = LightShadows.Soft;
                break;
        }
    }

    /// <summary>
    /// Kept in a field so MenuState_OnCarCreated can invoke it once an asynchronous car creation
    /// finishes.
    /// </summary>
    Action _switchCarModelCallback;

    public void SwitchCarModel(CarArchive carArchive, Action callback)
    {
        _switchCarModelCallback = callback;
        // A null archive just reports completion through the callback without changing the
        // selection or the models.
        if (carArchive == null)
        {
            if (_switchCarModelCallback != null)
            {
                _switchCarModelCallback();
            }
            return;
        }

        // If no entry matches, CharacterIndex keeps its previous value.
        for (int i = 0; i < CharacterArchiveObjList.Count; i++)
        {
            if (CharacterArchiveObjList[i].AssetID == carArchive.AssetID)
            {
                CharacterIndex = i;
                break;
            }
        }

        // 隐藏其他Garage模型
        Transform garageParent = Game.App.DP_Player.Find("Menu");
        // Every model under "Menu" is hidden first; only the selected one is shown again below or
        // by MenuState_OnCarCreated.
        for (int i = 0; i < garageParent.childCount; i++)
        {
            garageParent.GetChild(i).gameObject.SetActive(false);
        }

        // 创角色
        int uid = CharacterArchiveObjList[CharacterIndex].UID;
        Transform garage = null;
        if (uid != 0)
        {
            garage = garageParent.Find("Cha_" + uid);
        }

        // A UID recorded by an earlier creation and a surviving "Cha_" child mean the model is
        // reused and the callback fires synchronously.
        if (uid != 0 && garage != null)
        {
            garage.gameObject.SetActive(true);
            CpCharacter = CharacterManager.Instance.GetCharacter(uid);

            if (_switchCarModelCallback != null)
            {
                _switchCarModelCallback();
            }
        }
        else
        {
            // Otherwise a new car is queued on the task manager and the callback waits for
            // MenuState_OnCarCreated. It spawns at the spawn point chosen in
            // MenuState_OnSceneCreated, facing Vector3.back.
            CreateCarTask createCarTask = new CreateCarTask();
            createCarTask.Setting = CarCfg.GetPlayerSetting(carArchive);
            createCarTask.Position = Game.App.DpPlayers[Game.App.CurrentDpPlayerIndex].position;
            createCarTask.Rotation = Quaternion.LookRotation(Vector3.back);
            createCarTask.CreatedEvent += uid1 =>
            {
                MenuState_OnCarCreated(uid1);
            };
            _taskMgr.AddTask(createCarTask);
        }
    }

    void CheckObj(bool showGarage)
    {
        // Drops a path prefix from the scene name, e.g. "Levels/Town" becomes "Town"; the default
        // name has no slash and is used whole.
        int pos = SceneName.IndexOf("/");
        string name = SceneName;
        if (pos != -1)
        {
            name = SceneName.Substring(pos + 1);
        }

        // Each object is searched only while its field is null, so found objects are kept for
        // later calls.
        if (ObjSceneGarage == null)
        {
            ObjSceneGarage = GameObject.Find(name);
        }
        if (ObjSceneArea == null)
        {
            ObjSceneArea = GameObject.Find("Downtown_1");
        }
    }
    
    SceneSetting _cpSceneSetting;

    void MenuState_OnSceneCreated(string sceneName)
    {
        int pos = sceneName.IndexOf("/");
        string name = sceneName;
        if (pos != -1)
        {
            name = sceneName.Substring(pos + 1);
        }

        // Every lookup below assumes the scene root carries these child paths; GameObject.Find
        // returns null otherwise and the component access fails.
        Game.App.CpGridGraph = GameObject.Find(name + "/Scene/GridGraph").GetComponent<GridGraph>();
        Game.App.CpGridGraph.Init();

        CpSceneOrbit = GameObject.Find(name).GetComponent<SceneOrbit>();

        // NPC车辆生成器
        Game.App.DpPlayers.Clear();
        Transform dp_players = GameObject.Find(name + "/Scene/DP_Cars").transform;
        for (int i = 0; i < dp_players.childCount; i++)
        {
            Game.App.DpPlayers.Add(dp_players.GetChild(i));
        }
        // Range's int overload excludes the upper bound, so with 10 spawn points the player's
        // index is 0 to 9; SwitchCarModel places the menu car there.
        Game.App.CurrentDpPlayerIndex = UnityEngine.Random.Range(0, Game.App.DpPlayers.Count);

        Game.App.DpNPCs.Clear();
        Transform dp_npcs = GameObject.Find(name + "/Scene/DP_NPCs").transform;
        for (int i = 0; i < dp_npcs.childCount; i++)
        {
            Game.App.DpNPCs.Add(dp_npcs.GetChild(i));
        }

        // Called again because the garage object may only exist now that the scene has been
        // created.
        CheckObj(true);

        // 本地场景配置
        // 场景的照明设备修改了，现在改为从原生的场景配置器中获取照明设备的信息使用，需要场景处于激活状态
        _cpSceneSetting = GameObject.Find(name).GetComponent<SceneSetting>();
        _cpSceneSetting.LoadRenderSettings();
    }

    void MenuState_OnCarCreated(int uid)
    {
        Character ch = CharacterManager.Instance.GetCharacter(uid);

        // Parented under "Menu" so SwitchCarModel's hide loop covers this model too.
        ch.ThisTransform.parent = Game.App.DP_Player.Find("Menu");

        // 只显示自己选中的
        int assetID = CharacterArchiveObjList[CharacterIndex].AssetID;
        IDictionary<int, object> cfg = CarCfg.GetCfg(assetID);
        // Stores the UID on the entry with the same asset name, so a later switch to that car
        // reuses the model instead of creating another.
        for (int i = 0; i < CharacterArchiveObjList.Count; i++)
        {
            if (CharacterArchiveObjList[i].AssetName == ch.Setting.AssetName)
            {
                CharacterArchiveObjList[i].UID = uid;
                break;
            }
        }

        // The new model stays visible and becomes CpCharacter only when config entry 0 of the
        // selected asset equals its asset ID; otherwise it is hidden.
        if (assetID != (int)cfg[0])
        {
            ch.ThisTransform.gameObject.SetActive(false);
        }
        else
        {
            CpCharacter = ch;
        }

        // 设置摄像机到这辆车上
        PlayerCamera.Obj.transform.position = CpCharacter.ThisTransform.position;

        PlayerCamera.Cp.SetTarget(CpCharacter);

        if (_switchCarModelCallback != null)
        {
            _switchCarModelCallback();
        }
    }

    private void MenuState_OnAllCompleted()
    {
        #region PlayerCamera

        // Needs CpCharacter, which is set only when a car model has been created or reused before
        // the queued tasks finish.
        PlayerCamera.Init(CpCharacter);

        #endregion // PlayerCamera

        // 释放无用的资源
        Resources.UnloadUnusedAssets();

        // Automatic graphics quality is re-enabled only once loading is done; Exit turns it off
        // again.
        App.StartAutoGraphicsQuality = true;
        OnRefreshGraphic();

        _loading = false;
        Game.UIPanelMgr.HidePanel(UILoadingPanel.ID);
        Game.UIPanelMgr.ShowPanel(UIMainMenuPanel.ID);

        // 读取数据
        localData.RefreshGraphics(localData.Archive.GraphicsQuality, localData.Archive.GraphicsAuto);
        Game.App.OnRefreshGraphic();

        Game.App.GlobalAudioList.Play(0);
        Game.App.GlobalAudioList.SetAllVolume(localData.Archive.AudioMusicVolume);
    }
}
