/*
 * Each panel passes a fixed ID and a name to the UIPanel base. The loading panel prints
 * ProgressData as a percentage, the main menu's Play button switches the App to PlayState and
 * showing the menu reloads the car model, and the HUD can show or hide its elements and empty its
 * Players list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Base;

/// <summary>
/// Shows the loading progress while MenuState loads.
/// </summary>
public class UILoadingPanel : UIPanel
{
    public static int ID = 692791001;
    Text _txProgress;

    public UILoadingPanel()
        : base(ID, "UILoadingPanel")
    {
    }

    /// <summary>
    /// ProgressData is the only data listed here. OnNotified ignores its dataID argument and reads
    /// ProgressData back from Framework.Model.
    /// </summary>
    public override List<int> ObserveDataIDs()
    {
        return new List<int> { ProgressData.ID };
    }

    public override void OnNotified(int dataID)
    {
        // _txProgress is only set in OnAdd, and a hidden panel is not refreshed.
        if (!IsShowing) return;
        ProgressData progressData = (ProgressData)Framework.Model.GetData(ProgressData.ID);
        // The cast truncates: a ProgressValue of 0.456 gives 45.6, then 45, shown as "45%".
        _txProgress.text = (int)(progressData.ProgressValue * 100) + "%";
        Debug.LogFormat("[UILoadingPanel:OnNotified] {0}", _txProgress.text);
    }

    protected override void OnAdd()
    {
        _txProgress = PanelObj.Find("TX_Progress").GetComponent<Text>();
    }
}

/// <summary>
/// The garage's main menu: it shows the current car, and Play starts a round.
/// </summary>
public class UIMainMenuPanel : UIPanel
{
    public static int ID = 692791002;

    public UIMainMenuPanel()
        : base(ID, "UIMainMenuPanel")
    {
    }

    protected override void OnAdd()
    {
        PanelObj.Find("BT_Play").GetComponent<Button>().onClick.AddListener(() => Game.App.ChangeState(PlayState.ID));
    }

    protected override void OnShow()
    {
        MenuState menuState = (MenuState)Game.App.GetState(MenuState.ID);
        CarData carData = (CarData)Framework.Model.GetData(CarData.ID);
        // Each showing rebuilds the car model from the archive in CarData, with
        // RefreshCurrentCharacter as the callback.
        menuState.SwitchCarModel(carData.Archive, menuState.RefreshCurrentCharacter);
    }
}

/// <summary>
/// The round's HUD: its elements, and an entry per player under Players.
/// </summary>
public class UIHUDPanel : UIPanel
{
    public static int ID = 692791003;

    public UIHUDPanel()
        : base(ID, "UIHUDPanel")
    {
    }

    public void ToggleAll(bool show)
    {
        // Only direct children are toggled, and grandchildren keep their own active flag.
        for (int i = 0; i < PanelObj.childCount; i++)
        {
            PanelObj.GetChild(i).gameObject.SetActive(show);
        }
    }

    public void ClearAllPlayerHUD()
    {
        Transform players = PanelObj.Find("Players");
        // DestroyImmediate removes the child at once, so childCount drops during the loop.
        // Counting down keeps each remaining index valid, while counting up would skip every other
        // entry.
        for (int i = players.childCount - 1; i >= 0; i--)
        {
            GameObject.DestroyImmediate(players.GetChild(i).gameObject);
        }
    }
}

/// <summary>
/// This panel and those below carry only their ID and name.
/// </summary>
public class UIHUDPopupPanel : UIPanel
{
    public static int ID = 692791004;

    public UIHUDPopupPanel()
        : base(ID, "UIHUDPopupPanel")
    {
    }
}

public class UIGaragePanel : UIPanel
{
    public static int ID = 692791005;

    public UIGaragePanel()
        : base(ID, "UIGaragePanel")
    {
    }
}

public class UIStorePanel : UIPanel
{
    public static int ID = 692791006;

    public UIStorePanel()
        : base(ID, "UIStorePanel")
    {
    }
}

public class UIOptionsPanel : UIPanel
{
    public static int ID = 692791007;

    public UIOptionsPanel()
        : base(ID, "UIOptionsPanel")
    {
    }
}

public class UIDailyRewardPanel : UIPanel
{
    public static int ID = 692791008;

    public UIDailyRewardPanel()
        : base(ID, "UIDailyRewardPanel")
    {
    }
}

public class UIVideoRewardPanel : UIPanel
{
    public static int ID = 692791009;

    public UIVideoRewardPanel()
        : base(ID, "UIVideoRewardPanel")
    {
    }
}
