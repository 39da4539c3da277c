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
        Assert.Equal(10, Game.UIPanelMgr.Panels.Count);
        Assert.NotNull(GameHost.Data<CarData>(CarData.ID).Archive);
        Assert.Equal("remove_ads", GlobalSetting.RemoveAds_SkuID);
    }
}
