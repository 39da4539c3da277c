/*
 * Tests that boot the game through the GameHost helper and check what a start leaves behind: the
 * menu state and panels, the saved archives, language and resolution choices, ads requests,
 * automatic graphics quality and payment. Most tests start the game first and then read shared
 * static objects such as Game.App, Core.ADSMgr and LocalizationCfg. The TaskManager and
 * serialization tests work on their own objects and start nothing. Two tests reuse one folder from
 * NewDataFolder across two starts, so the second start has to read back what the first saved.
 */
using System;
using System.Collections.Generic;
using Base;
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void StartReachesTheMainMenu()
    {
        GameHost.StartMenu();

        Assert.IsType<MenuState>(Game.App.CurState);
        Assert.True(GameHost.Panel<UIPanel>(UIMainMenuPanel.ID).IsShowing);
        Assert.False(GameHost.Panel<UIPanel>(UILoadingPanel.ID).IsShowing);
        // Pins the number of registered panels at 10, so this count changes whenever a panel is
        // added or removed.
        Assert.Equal(10, Game.UIPanelMgr.Panels.Count);
        Assert.NotNull(GameHost.Data<CarData>(CarData.ID).Archive);
        Assert.Equal("remove_ads", GlobalSetting.RemoveAds_SkuID);
    }

    [Fact]
    public void TaskManagerRunsTasksInTurnAndStopDropsThem()
    {
        TaskManager tasks = new TaskManager();
        List<int> ran = new List<int>();
        // AsyncState carries the int given as the second constructor argument, so each callback
        // records which task ran.
        tasks.AddTask(new CallbackTask(ar => ran.Add((int)ar.AsyncState), 1));
        tasks.AddTask(new CallbackTask(ar => ran.Add((int)ar.AsyncState), 2));
        tasks.Start();

        // One Update runs only the first of the two tasks, so progress is 1 of 2, which is 0.5.
        tasks.Update();
        Assert.Equal(new List<int> { 1 }, ran);
        Assert.Equal(0.5f, tasks.GetCurTaskProgress());

        // After Stop the second task is dropped: another Update adds nothing and IsDone already
        // reports true.
        tasks.Stop();
        tasks.Update();
        Assert.Equal(new List<int> { 1 }, ran);
        Assert.True(tasks.IsDone());
    }
}

public class ArchiveTests
{
    [Theory]
    [InlineData(SystemLanguage.ChineseSimplified, LocalizationCfg.Key.Simplified_Chinese, "确定")]
    [InlineData(SystemLanguage.ChineseTraditional, LocalizationCfg.Key.Traditional_Chinese, "確定")]
    [InlineData(SystemLanguage.French, LocalizationCfg.Key.English, "OK")]
    public void FirstLaunchTakesTheSystemLanguage(SystemLanguage system, LocalizationCfg.Key language, string ok)
    {
        GameHost.Start(language: system);

        Assert.Equal(language, GameHost.Data<LocalData>(LocalData.ID).Archive.Language);
        // Reading entry 2001 checks that the text table itself switched, not only the stored
        // language key.
        Assert.Equal(ok, LocalizationCfg.GetContent(2001));
    }

    [Fact]
    public void FirstLaunchMakesANewPlayerWithTheFirstCar()
    {
        GameHost.Start();

        PlayerArchive player = GameHost.Data<PlayerData>(PlayerData.ID).Archive;
        CarArchive car = Assert.Single(player.Cars);
        Assert.Equal(1001, car.AssetID);
        Assert.Equal(new List<int> { 1, 0, 0 }, car.PaintColorHads);
        Assert.Equal(1001, player.CurrentCarAssetID);
        // Same, not Equal: the car data's archive must be the very object held in the player's car
        // list.
        Assert.Same(car, GameHost.Data<CarData>(CarData.ID).Archive);
        Assert.Equal("Driver", player.Nickname);
    }

    [Theory]
    [InlineData(1440, 2560, ScreenOrientation.Portrait, 1080, 1920)]
    [InlineData(2560, 1440, ScreenOrientation.LandscapeLeft, 1920, 1080)]
    public void DefaultResolutionIsCapped(int width, int height, ScreenOrientation orientation, int cappedWidth, int cappedHeight)
    {
        GameHost.Start(width: width, height: height, orientation: orientation);

        Assert.Equal(cappedWidth, LocalData.Resolution.QualityDefault.Width);
        Assert.Equal(cappedHeight, LocalData.Resolution.QualityDefault.Height);
        Assert.Equal(cappedWidth, Screen.width);
        Assert.Equal(16f / 9f, LocalData.Resolution.QualityDefault.Ratio, 3);
    }

    [Fact]
    public void SecondStartReadsWhatTheFirstSaved()
    {
        string folder = GameHost.NewDataFolder();
        Application.persistentDataPath = folder;
        // Null here shows the fresh folder holds no player archive before the first start.
        Assert.Null(App.LoadArchive<PlayerArchive>("PlayerData"));
        GameHost.Start(folder);
        GameHost.Data<LocalData>(LocalData.ID).RefreshLanguage(LocalizationCfg.Key.Traditional_Chinese);
        GameHost.Data<PlayerData>(PlayerData.ID).RefreshCar(new CarArchive { AssetID = 1002, CountIndex = 2 });

        GameHost.Start(folder);

        Assert.Equal(LocalizationCfg.Key.Traditional_Chinese, LocalizationCfg.CurrentLanguage);
        PlayerArchive player = GameHost.Data<PlayerData>(PlayerData.ID).Archive;
        Assert.Equal(new[] { 1001, 1002 }, player.Cars.ConvertAll(c => c.AssetID));
        Assert.Equal(2, player.Cars[1].CountIndex);
        // Adding car 1002 extends the list, but the current car read back is still 1001.
        Assert.Equal(1001, GameHost.Data<CarData>(CarData.ID).Archive.AssetID);
    }

    [Fact]
    public void SerializeRoundTripsAnArchive()
    {
        CarArchive car = new CarArchive { AssetID = 1003, PaintColorIndex = 1, TopSpeedIndex = 2 };
        // Putting an entry in the list checks that collections survive the round trip, not only
        // scalar fields.
        car.PaintColorHads.Add(1);

        CarArchive copy = App.UnSerialize<CarArchive>(App.Serialize(car));

        Assert.Equal(1003, copy.AssetID);
        Assert.Equal(1, copy.PaintColorIndex);
        Assert.Equal(2, copy.TopSpeedIndex);
        Assert.Equal(new List<int> { 1 }, copy.PaintColorHads);
    }
}

public class AppTests
{
    [Fact]
    public void AdsAreRequestedOnlyWhileThePlayerHasAds()
    {
        string folder = GameHost.NewDataFolder();
        GameHost.StartMenu(folder);

        Assert.True(Core.ADSMgr.RequestBannerOn && Core.ADSMgr.RequestInterstitialOn && Core.ADSMgr.BannerShowing);
        Assert.Equal(ADSManager.BannerAdPosition.BOTTOM_CENTER, Core.ADSMgr.BannerPos);
        Assert.Equal(320, Core.ADSMgr.BannerWidth);
        Assert.Equal(50, Core.ADSMgr.BannerHeight);

        PlayerData playerData = GameHost.Data<PlayerData>(PlayerData.ID);
        playerData.Archive.HasAds = false;
        // Saving straight to the folder before restarting makes the next start read HasAds as
        // false.
        App.SaveArchive(playerData.SaveKey, playerData.Archive);
        GameHost.StartMenu(folder);

        Assert.False(Core.ADSMgr.RequestBannerOn || Core.ADSMgr.RequestInterstitialOn || Core.ADSMgr.BannerReady);
        Assert.True(Core.ADSMgr.RequestRewardedVideoOn && Core.ADSMgr.RewardedVideoReady);
    }

    [Fact]
    public void LowFrameRateLowersGraphicsQualityAfterFiveSeconds()
    {
        GameHost.StartMenu();
        LocalArchive local = GameHost.Data<LocalData>(LocalData.ID).Archive;

        // 80 frames at 1/20 s is 4 seconds, one fast frame follows, then 4 more slow seconds, and
        // quality is still 3 afterwards.
        Time.deltaTime = 1.0f / 20;
        GameHost.Step(80);
        Time.deltaTime = 1.0f / 60;
        GameHost.Step(1);
        Time.deltaTime = 1.0f / 20;
        GameHost.Step(80);
        Assert.Equal(3, local.GraphicsQuality);

        // 40 more slow frames add 2 seconds, making 6 in a row, and quality drops to 2 with hard
        // sun shadows.
        GameHost.Step(40);
        Assert.Equal(2, local.GraphicsQuality);
        Assert.Equal(LightShadows.Hard, RenderSettings.sun.shadows);

        // 240 slow frames, 12 seconds, leave a quality already set to 0 at 0.
        GameHost.Data<LocalData>(LocalData.ID).RefreshGraphics(0, true);
        GameHost.Step(240);
        Assert.Equal(0, local.GraphicsQuality);

        GameHost.Data<LocalData>(LocalData.ID).RefreshGraphics(3, true);
        // With the automatic switch off, the same 12 slow seconds leave quality at 3.
        App.StartAutoGraphicsQuality = false;
        GameHost.Step(240);
        Assert.Equal(3, local.GraphicsQuality);
    }

    [Fact]
    public void PayCompletesFailsOrOffersTheStore()
    {
        GameHost.StartMenu();
        GameHost.Data<PlayerData>(PlayerData.ID).Archive.Currencies[1] = 100;
        List<string> completed = new List<string>();
        Action<bool, int, int> onCompleted = (ok, type, count) => completed.Add(ok + " " + type + " " + count);

        // Currency 1 holds 100, so paying 100 succeeds, while currency 2 was never funded and
        // paying 50 fails; both report through the callback.
        Game.App.Pay(1, 100, onCompleted);
        Game.App.Pay(2, 50, onCompleted);
        Assert.Equal(new List<string> { "True 1 100", "False 2 50" }, completed);

        // Currency 1 is now 0, so paying 600 opens the message box with a shortfall of 500 instead
        // of calling the callback, and the count stays 2.
        Game.App.Pay(1, 600, onCompleted);
        Transform box = GameHost.Panel<UIPanel>(UICommonPanel.ID).PanelObj.Find("MessageBoxDlg");
        Assert.True(box.gameObject.activeSelf);
        // The double space before 500 is part of the exact expected text.
        Assert.Equal("Not enough currency, short by  500", box.Find("Frame/Content/TX_Desc").GetComponent<UnityEngine.UI.Text>().text);
        Assert.Equal("OK", box.Find("Frame/Content/Buttons/Item_0/Text").GetComponent<UnityEngine.UI.Text>().text);
        Assert.Equal(2, completed.Count);
    }
}
