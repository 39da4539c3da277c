/*
 * Boots the game from a scene object named Startup and then drives a state machine every frame.
 * Init looks up scene transforms and components and starts Framework. It then hands Game.Init a
 * callback that loads configs, registers data models, restores saved archives, adds UI panels and
 * registers the menu and play states. Update and FixedUpdate forward to the current state first
 * and then to Game. Update also runs the automatic graphics downgrade. The cached playerData,
 * localData and carData references are filled in that callback, so Pay and AutoGraphicsQuality
 * depend on it having run.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using Base;

public class App : Base.StateMachine
{
	/// <summary>
	/// Master switch for AutoGraphicsQuality: while it is false, the method returns at once even if
	/// the saved archive has automatic graphics turned on.
	/// </summary>
	public static bool StartAutoGraphicsQuality = false;

	public string GameModePrefix = "GameMode";

	public Transform TfStartup = null;
	public Transform DP_Player = null;
	public Transform DP_NPC = null;
	public List<Transform> DpPlayers = new List<Transform>();
	public List<Transform> DpNPCs = new List<Transform> ();

	public GridGraph CpGridGraph = null;

	public int CurrentDpPlayerIndex = 0;

	public Camera CpUICamera = null;

	public RectTransform TfCanvas = null;

	public AudioList GlobalAudioList = null;

	public Base.Stats CpStats = null;

	/// <summary>
	/// Downgrade tuning. LowFPSDeltaTime counts down by frame time while FPS stays under LowFPS,
	/// and it is reset to LowFPSCD whenever a frame reaches LowFPS. The first countdown therefore
	/// lasts 2 seconds and later ones last 5.
	/// </summary>
	private int LowFPS = 25;
	private float LowFPSCD = 5.0f;
	private float LowFPSDeltaTime = 2.0f;

	private int HighFPS = 35;
	private float HighFPSCD = 10.0f;
	private float HighFPSDeltaTime = 10.0f;

    private PlayerData playerData;
    private LocalData localData;
	private CarData carData;

	private UIStorePanel storePanel;
	private UICommonPanel commonPanel;

	#region Archive
	/// <summary>
	/// InitArchive treats a null result from LoadArchive as no saved data and builds a default
	/// archive instead.
	/// </summary>
	public static T LoadArchive<T>(string key)
	{
		return Utility.LoadData<T> (key);
	}

	public static void SaveArchive<T>(string key, T instance)
	{
		Utility.SaveData<T> (key, instance);
	}

	public static byte[] Serialize<T>(T instance)
	{
		return Utility.Serialize<T>(instance);
	}

	public static T UnSerialize<T>(byte[] bytes)
	{
		return Utility.UnSerialize<T>(bytes);
	}

	#endregion

	#region AutoGraphicsQuality

	public void AutoGraphicsQuality()
	{
		if (!StartAutoGraphicsQuality) {
			return;
		}

		// Acts only when auto mode is on, stats exist and quality is 1 to 3, so level 0 is the
		// floor: a drop from 1 lands on 0, and checks stop there. At a steady 20 FPS, level 3
		// falls to 2 once the countdown passes below zero. The countdown then restarts, so falling
		// to 1 takes another 5 low seconds.
		if (localData.Archive.GraphicsAuto && this.CpStats != null &&  localData.Archive.GraphicsQuality > 0 && localData.Archive.GraphicsQuality <= 3) {
			if (CpStats.FPS < LowFPS) {
				LowFPSDeltaTime -= Time.deltaTime;
			} else {
				LowFPSDeltaTime = LowFPSCD;
			}
			
			// The new level is written to the archive and applied through RefreshGraphics and
			// OnRefreshGraphic before the countdown is reset.
			if (LowFPSDeltaTime < 0) {
				localData.Archive.GraphicsQuality = localData.Archive.GraphicsQuality - 1;
				localData.RefreshGraphics(localData.Archive.GraphicsQuality, localData.Archive.GraphicsAuto);
				OnRefreshGraphic();
				Debug.LogFormat ("[App:AutoGraphicsQuality] GraphicsQuality Down : {0}", localData.Archive.GraphicsQuality);

				LowFPSDeltaTime = LowFPSCD;
			}
		}
	}
	#endregion

	/// <summary>
	/// Stores the request, then asks playerData whether the player has currencyCount of
	/// currencyType. If so, onCompleted gets true. If not, the value CheckCurrency writes to res is
	/// used to look up a matching store SKU, and onCompleted gets false when none matches.
	/// Otherwise a message box shows the localized text followed by res. Its callback is empty, so
	/// onCompleted is not invoked on that path.
	/// </summary>
	public void Pay(int currencyType, int currencyCount, Action<bool,int,int> onCompleted)
	{
		_currencyType =currencyType;
		_currencyCount = currencyCount;
		_onCompleted = onCompleted;

		int res = 0;
		bool found = playerData.CheckCurrency (currencyType, currencyCount, out res);
		if (found) {
			if (_onCompleted != null) {
				_onCompleted (true, _currencyType, _currencyCount);
			}
		} else {
			int storeCount = 0;
			string skuID = StoreCfg.GetSkuIDWithStoreCount (_currencyType, res, out storeCount);
			if (skuID == string.Empty) {
				if (_onCompleted != null) {
					_onCompleted (false, _currencyType, _currencyCount);
				}
				return;
			}

			//currency not enough
			string content = LocalizationCfg.GetContent(4004) + "  " + res;
			commonPanel = (UICommonPanel)Game.UIPanelMgr.GetPanel (UICommonPanel.ID);
			commonPanel.ShowMessageBoxDlg1 ((int ret) => {
			
			},string.Empty,content,LocalizationCfg.GetContent(2001));

		}
	}

	/// <summary>
	/// Last request passed to Pay, kept on the instance between calls.
	/// </summary>
	private int _currencyType;
	private int _currencyCount = 0;
	private Action<bool, int, int> _onCompleted = null;

	public void Init()
	{
		// Needs a scene object named Startup with children at these exact paths, since the results
		// are dereferenced immediately.
		TfStartup = GameObject.Find ("Startup").transform;

		DP_Player = TfStartup.Find ("DP_Player");

		DP_NPC = TfStartup.Find ("DP_Area/Root/DP_NPC");

		CpUICamera = TfStartup.Find ("GUIRoot/UICamera").GetComponent<Camera> ();

		TfCanvas = TfStartup.Find ("GUIRoot/Canvas").GetComponent<RectTransform> ();

		GlobalAudioList = TfStartup.GetComponent<AudioList> ();

		this.CpStats = TfStartup.GetComponent<Base.Stats> ();

		Framework.Init ();
		// Order matters. InitModel must register the data models before InitArchive fetches them
		// by ID. InitCfg must run before InitArchive, which reads CarCfg and NicknameCfg.
		// storePanel can only be fetched after InitView has added it.
		Game.Init (delegate {
			InitCfg ();

			InitModel ();
			InitController ();
			InitArchive ();
			InitView ();

			InitState ();

			if (playerData == null) {
				playerData = (PlayerData)Framework.Model.GetData (PlayerData.ID);
			}
			if (carData == null) {
				carData = (CarData)Framework.Model.GetData (CarData.ID);
			}
			if (localData == null) {
				localData = (LocalData)Framework.Model.GetData (LocalData.ID);
			}
			if (storePanel == null) {
				storePanel = (UIStorePanel)Game.UIPanelMgr.GetPanel(UIStorePanel.ID);
			}
		});

	}
	/// <summary>
	/// Per frame: current state first, then Game, then the FPS-based graphics check.
	/// </summary>
	public override void Update()
	{
		if (CurState != null) {
			CurState.Update ();
		}

		Game.Update ();

		AutoGraphicsQuality ();
	}
	
	public override void FixedUpdate()
	{
		if (CurState != null) {
			CurState.FixedUpdate ();
		}
		
		Game.FixedUpdate ();
	}

	public override void OnDrawGizmos()
	{
		Game.OnDrawGizmos ();

	}
	
	public override void OnGUI()
	{
		Game.OnGUI ();
	}

	private void InitCfg()
	{
		LocalizationCfg.Init ();
		NicknameCfg.Init ();

		CarCfg.Init ();

		DailyRewardCfg.Init ();

        VideoRewardCfg.Init();

        // Column 4 of the remove-ads store row is read as its SKU ID and published through
        // GlobalSetting.
        var item = StoreCfg.GetCfg(GlobalSetting.RemoveAds_StoreID);
        GlobalSetting.RemoveAds_SkuID = (string)(item[4]);
    }
	
	private void InitModel()
	{
		// Registered once here; InitArchive and Init later look each model up by its ID.
		Framework.Model.RegisterData (new LocalData());
		Framework.Model.RegisterData (new ProgressData ());
		Framework.Model.RegisterData (new PlayerData ());
		Framework.Model.RegisterData (new CarData ());
	}

	private void InitView()
	{
		Game.UIPanelMgr.AddPanel (new UILoadingPanel());
		Game.UIPanelMgr.AddPanel (new UICommonPanel());
		Game.UIPanelMgr.AddPanel (new UIMainMenuPanel ());
		Game.UIPanelMgr.AddPanel (new UIGaragePanel ());

		Game.UIPanelMgr.AddPanel (new UIStorePanel());

		Game.UIPanelMgr.AddPanel (new UIOptionsPanel());
		Game.UIPanelMgr.AddPanel (new UIHUDPanel ());

        Game.UIPanelMgr.AddPanel(new UIHUDPopupPanel());
        Game.UIPanelMgr.AddPanel(new UIDailyRewardPanel());
        Game.UIPanelMgr.AddPanel(new UIVideoRewardPanel());
    }

	private void InitController()
	{

	}
	
	/// <summary>
	/// Fills each data model's Archive from saved data or builds defaults. It then derives the
	/// default resolution from the screen and applies language, graphics, audio and ad settings.
	/// </summary>
	private void InitArchive()
	{
		if (playerData == null) {
			playerData = (PlayerData)Framework.Model.GetData (PlayerData.ID);
		}
		if (localData == null) {
			localData = (LocalData)Framework.Model.GetData (LocalData.ID);
		}
		if (carData == null) {
			carData = (CarData)Framework.Model.GetData (CarData.ID);
		}

		//localdata

		localData.Archive = LoadArchive<LocalArchive> (localData.SaveKey);

		// First launch: language comes from the system. Chinese and ChineseSimplified map to
		// Simplified_Chinese, ChineseTraditional maps to Traditional_Chinese, and everything else
		// maps to English. Otherwise the saved language is restored.
		if (localData.Archive == null) {
			localData.Archive = new LocalArchive ();
			switch (Tools.GetSystemLanguage ()) {
			case SystemLanguage.Chinese:
			case SystemLanguage.ChineseSimplified:
				LocalizationCfg.CurrentLanguage = LocalizationCfg.Key.Simplified_Chinese;
				localData.Archive.Language = LocalizationCfg.CurrentLanguage;
				break;
			case SystemLanguage.ChineseTraditional:
				LocalizationCfg.CurrentLanguage = LocalizationCfg.Key.Traditional_Chinese;
				localData.Archive.Language = LocalizationCfg.CurrentLanguage;
				break;
			default:
				LocalizationCfg.CurrentLanguage = LocalizationCfg.Key.English;
				localData.Archive.Language = LocalizationCfg.CurrentLanguage;
				break;
			}
		} else {
			LocalizationCfg.CurrentLanguage = localData.Archive.Language;
		}

		//playerdata
		playerData.Archive = LoadArchive<PlayerArchive> (playerData.SaveKey);
		
		// New player: the first car asset in CarCfg is given with one ownership flag per paint
		// colour in column 8. The first colour is owned and the rest are not, so 4 colours give
		// [1, 0, 0, 0]. The nickname is taken from NicknameCfg entry 1000.
		if (playerData.Archive == null) {
			playerData.Archive = new PlayerArchive();
			var list = CarCfg.GetAssetIDs();
			var item = CarCfg.GetCfg(list[0]);
			
			CarArchive car = new CarArchive();
			car.AssetID = list[0];
			car.PaintColorHads.Add(1);
			var PaintColors = (List<Color>)item[8];
			for (int i = 1;i < PaintColors.Count;i++) {
				car.PaintColorHads.Add(0);
			}
			
			playerData.RefreshCar(car);
			
			playerData.Archive.Nickname = NicknameCfg.GetContent(1000);
		}

		//cardata
		if (carData.Archive ==null) {
			// Only when carData has no archive yet, it is taken from the player's current car.
			playerData.GetCarArchive(playerData.Archive.CurrentCarAssetID,out carData.Archive);
		}

		// Width and height are capped independently: portrait at 1080x1920, landscape at
		// 1920x1080. A 1440x2560 portrait screen gives 1080x1920, while 720x1280 stays unchanged.
		if (Screen.orientation == ScreenOrientation.Portrait || Screen.orientation == ScreenOrientation.PortraitUpsideDown) {
			LocalData.Resolution.QualityDefault.Width = Screen.width;
			if (LocalData.Resolution.QualityDefault.Width > 1080) {
				LocalData.Resolution.QualityDefault.Width = 1080;
			}
			LocalData.Resolution.QualityDefault.Height = Screen.height;
			if (LocalData.Resolution.QualityDefault.Height > 1920) {
				LocalData.Resolution.QualityDefault.Height = 1920;
			}	
		} else {
			LocalData.Resolution.QualityDefault.Width = Screen.width;
			if (LocalData.Resolution.QualityDefault.Width > 1920) {
				LocalData.Resolution.QualityDefault.Width = 1920;
			}
			LocalData.Resolution.QualityDefault.Height = Screen.height;
			if (LocalData.Resolution.QualityDefault.Height > 1080) {
				LocalData.Resolution.QualityDefault.Height = 1080;
			}	
		}

		if (Screen.orientation == ScreenOrientation.Portrait || Screen.orientation == ScreenOrientation.PortraitUpsideDown) {
			// The long side over the short one: 1080x1920 portrait gives 1.78.
			LocalData.Resolution.QualityDefault.Ratio = (float)Screen.height /Screen.width;
		} else {
			// The ratio uses the uncapped screen size. A 2340x1080 landscape screen gives about
			// 2.17.
			LocalData.Resolution.QualityDefault.Ratio = (float)Screen.width / Screen.height;
		}

		// Pushes the restored or default archive values into the running game.
		localData.RefreshLanguage (localData.Archive.Language);
		localData.RefreshGraphics (localData.Archive.GraphicsQuality, localData.Archive.GraphicsAuto);
		localData.RefreshAudioTotal (localData.Archive.AudioTotalMute, localData.Archive.AudioTotalVolume);
		localData.RefreshAudioSFX (localData.Archive.AudioSFXMute, localData.Archive.AudioSFXVolume);
		localData.RefreshAudioMusic (localData.Archive.AudioMusicMute, localData.Archive.AudioMusicVolume);

		// Banner and interstitial requests follow the archive's HasAds flag, while rewarded video
		// is always requested. All flags are set before StartRequest.
		if (playerData.Archive.HasAds) {
			Base.Core.ADSMgr.BannerPos = ADSManager.BannerAdPosition.BOTTOM_CENTER;
			Base.Core.ADSMgr.BannerWidth = 320;
			Base.Core.ADSMgr.BannerHeight = 50;
			Base.Core.ADSMgr.RequestBannerOn = true;
			Base.Core.ADSMgr.RequestInterstitialOn = true;

		} else {
			Base.Core.ADSMgr.RequestBannerOn = false;
			Base.Core.ADSMgr.RequestInterstitialOn = false;

		}

		Base.Core.ADSMgr.RequestRewardedVideoOn = true;
		Base.Core.ADSMgr.StartRequest ();


	}

	/// <summary>
	/// Both states must be registered before ChangeState can switch to MenuState by ID.
	/// </summary>
	private void InitState()
	{
		RegisterState (new MenuState ());
		RegisterState (new PlayState ());

		ChangeState (MenuState.ID);
	}

}
