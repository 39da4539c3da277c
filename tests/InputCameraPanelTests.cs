/*
 * Drives the started game through GameHost and checks three areas: the virtual axes that tilt,
 * drag and pinch feed into CrossPlatformInputManager, the reuse and placement of the player camera
 * rig, and the common panel's waiting dialog and message box. Every test begins with Start or
 * StartMenu, which reloads the Startup scene and resets the touches and tilt, so input left by an
 * earlier test does not leak in. The tests run one at a time because the engine state they share
 * is static.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityStandardAssets.CrossPlatformInput;
using Xunit;

public class InputTests
{
    /// <summary>
    /// Builds a touch that has only a screen position; on each step the test replaces Input.touches
    /// with the touches down in that frame.
    /// </summary>
    static Touch At(float x, float y)
    {
        Touch touch = new Touch();
        touch.position = new Vector2(x, y);
        return touch;
    }

    [Fact]
    public void TiltGivesHorizontalAndVerticalWithinLimits()
    {
        GameHost.Start();

        // The tilt is read on the next step: an x of -0.3 is expected to give the full -1 on
        // Horizontal, and a y of 0.1 to give 0.5 on Vertical, to three decimals.
        Input.acceleration = new Vector3(-0.3f, 0.1f, 0);
        GameHost.Step(1);

        Assert.Equal(-1f, CrossPlatformInputManager.GetAxis("Horizontal"));
        Assert.Equal(0.5f, CrossPlatformInputManager.GetAxis("Vertical"), 3);
    }

    [Fact]
    public void DragGivesThePixelOffsetUntilItEnds()
    {
        GameHost.Start();

        Input.touches = new[] { At(100, 100) };
        GameHost.Step(1);
        // The finger moves from (100, 100) to (150, 80) between two frames, so the axes are
        // expected to hold the offset in pixels, 50 and -20, not a value scaled to the screen.
        Input.touches = new[] { At(150, 80) };
        GameHost.Step(1);
        Assert.Equal(50f, CrossPlatformInputManager.GetAxis("Mouse X"), 1);
        Assert.Equal(-20f, CrossPlatformInputManager.GetAxis("Mouse Y"), 1);

        // With no touch left the drag ends, and Mouse X falls back to 0.
        Input.touches = new Touch[0];
        GameHost.Step(1);
        Assert.Equal(0f, CrossPlatformInputManager.GetAxis("Mouse X"));
    }

    [Fact]
    public void PinchGivesTheScrollWheelUntilItEnds()
    {
        GameHost.Start();

        Input.touches = new[] { At(100, 100), At(200, 100) };
        GameHost.Step(1);
        // The gap between the two fingers grows from 100 to 200 pixels, and the scroll axis is
        // expected to read exactly 1 for that step.
        Input.touches = new[] { At(100, 100), At(300, 100) };
        GameHost.Step(1);
        Assert.Equal(1f, CrossPlatformInputManager.GetAxis("Mouse ScrollWheel"));

        Input.touches = new Touch[0];
        GameHost.Step(1);
        Assert.Equal(0f, CrossPlatformInputManager.GetAxis("Mouse ScrollWheel"));
    }

    [Fact]
    public void UnRegisterRemovesTheAxes()
    {
        GameHost.Start();
        GameObject startup = GameObject.Find("Startup");
        Assert.True(CrossPlatformInputManager.AxisExists("Horizontal") && CrossPlatformInputManager.AxisExists("Mouse X"));

        // The three input components sit on the Startup root; unregistering each one must remove
        // the axes it registered, so none of the five exists afterwards.
        startup.GetComponent<InputGSensor>().UnRegister();
        startup.GetComponent<InputTouchDrag>().UnRegister();
        startup.GetComponent<InputTouchPinch>().UnRegister();

        foreach (string axis in new[] { "Horizontal", "Vertical", "Mouse X", "Mouse Y", "Mouse ScrollWheel" })
        {
            Assert.False(CrossPlatformInputManager.AxisExists(axis));
        }
    }
}

public class CameraTests
{
    [Fact]
    public void CameraRigIsLoadedOnceThenReused()
    {
        MenuState menu = GameHost.StartMenu();
        GameObject rig = menu.PlayerCamera.Obj;
        Assert.Equal("PlayerCamera", rig.name);
        Assert.Same(Game.App.DP_Player, rig.transform.parent);

        // After UnInit drops the component reference, Init with null is expected to reuse the rig
        // already made rather than load another, reset its local position and leave the grayscale
        // effect off.
        menu.PlayerCamera.UnInit();
        Assert.Null(menu.PlayerCamera.Cp);
        menu.PlayerCamera.Init(null);

        Assert.Same(rig, menu.PlayerCamera.Obj);
        Assert.Equal(Vector3.zero, rig.transform.localPosition);
        Assert.False(menu.PlayerCamera.CpGrayscale.enabled);
    }

    [Fact]
    public void SwitchViewPlacesPivotAndCamera()
    {
        MenuState menu = GameHost.StartMenu();
        ViewSettingManager views = new ViewSettingManager();
        views.Settings.Add(new ViewSetting { PivotPos = new Vector3(0, 3, 0), PivotRot = new Vector3(0, 90, 0), MainCameraPos = new Vector3(0, 0, -6), MainCameraRot = new Vector3(20, 0, 0) });

        // View 0 is copied directly into the local position and Euler angles of the pivot and of
        // the main camera, as the four assertions check.
        menu.PlayerCamera.SwitchView(views, 0);

        Assert.Equal(new Vector3(0, 3, 0), menu.PlayerCamera.TfPivot.localPosition);
        Assert.Equal(new Vector3(0, 90, 0), menu.PlayerCamera.TfPivot.localEulerAngles);
        Assert.Equal(new Vector3(0, 0, -6), menu.PlayerCamera.TfMainCamera.localPosition);
        Assert.Equal(new Vector3(20, 0, 0), menu.PlayerCamera.TfMainCamera.localEulerAngles);
    }
}

public class CommonPanelTests
{
    static UICommonPanel Panel()
    {
        GameHost.StartMenu();
        return GameHost.Panel<UICommonPanel>(UICommonPanel.ID);
    }

    static string Text(UICommonPanel panel, string path)
    {
        return panel.PanelObj.Find(path).GetComponent<UnityEngine.UI.Text>().text;
    }

    [Fact]
    public void WaitingDialogShowsAStatusAndHides()
    {
        UICommonPanel panel = Panel();
        GameObject dialog = panel.PanelObj.Find("WaittingDlg").gameObject;

        panel.ToggleWaitingDlg(true, "Loading");
        Assert.True(dialog.activeSelf);
        Assert.Equal("Loading", Text(panel, "WaittingDlg/Frame/TX_Status"));

        panel.ToggleWaitingDlg(false, null);
        Assert.False(dialog.activeSelf);
    }

    [Fact]
    public void TouchingTheButtonClosesTheBoxAndCallsBackOnceWithZero()
    {
        UICommonPanel panel = Panel();
        List<int> results = new List<int>();
        panel.ShowMessageBoxDlg1(results.Add, "Title", "Text", "OK");
        Assert.Equal("Title", Text(panel, "MessageBoxDlg/Frame/Title/Text"));
        Assert.Equal("Text", Text(panel, "MessageBoxDlg/Frame/Content/TX_Desc"));
        Transform button = panel.PanelObj.Find("MessageBoxDlg/Frame/Content/Buttons/Item_0");
        Assert.Equal("OK", Text(panel, "MessageBoxDlg/Frame/Content/Buttons/Item_0/Text"));

        // The second touch must not call back again: the box has closed and its buttons were
        // removed, so the results hold a single 0 and the Buttons container is empty.
        button.GetComponent<IPointerDownHandler>().OnPointerDown(new PointerEventData());
        button.GetComponent<IPointerDownHandler>().OnPointerDown(new PointerEventData());

        Assert.Equal(new List<int> { 0 }, results);
        Assert.False(panel.PanelObj.Find("MessageBoxDlg").gameObject.activeSelf);
        Assert.Equal(0, panel.PanelObj.Find("MessageBoxDlg/Frame/Content/Buttons").childCount);
    }

    [Fact]
    public void BackButtonCallsBackOnceWithMinusOne()
    {
        UICommonPanel panel = Panel();
        List<int> results = new List<int>();
        panel.ShowMessageBoxDlg1(results.Add, "Title", "Text", "OK");
        UnityEngine.UI.Button back = panel.PanelObj.Find("MessageBoxDlg/Frame/Title/BT_Back").GetComponent<UnityEngine.UI.Button>();

        // The back button gives -1 instead of a button index, and again only once however often it
        // is clicked.
        back.onClick.Invoke();
        back.onClick.Invoke();

        Assert.Equal(new List<int> { -1 }, results);
        Assert.Equal(0, panel.PanelObj.Find("MessageBoxDlg/Frame/Content/Buttons").childCount);
    }
}
