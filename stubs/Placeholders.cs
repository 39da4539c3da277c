// Placeholder scenes and prefabs, standing in for the Unity project's scenes and assets: blank
// objects carrying only the names, components and spawn points the game's code looks up. No art,
// no town: every model is an empty object.
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

public static class Placeholders
{
    /// <summary>
    /// Makes the placeholder scenes loadable by name and the prefabs by resource path.
    /// </summary>
    public static void Register()
    {
        SceneManager.Scenes["Startup"] = Startup;
        SceneManager.Scenes["GameLevel-SimpleTown"] = SimpleTown;
        Resources.Prefabs["Camera/PlayerCamera"] = PlayerCamera;
        foreach (string car in new[] { "Car_01", "Car_02", "Car_03" })
        {
            Resources.Prefabs["Character/Player/" + car] = () => new GameObject(car);
        }
        foreach (string panel in new[] { "UIGaragePanel", "UIStorePanel", "UIOptionsPanel", "UIHUDPopupPanel", "UIDailyRewardPanel", "UIVideoRewardPanel" })
        {
            Resources.Prefabs["UI/" + panel] = () => new GameObject(panel);
        }
        Resources.Prefabs["UI/UILoadingPanel"] = LoadingPanel;
        Resources.Prefabs["UI/UICommonPanel"] = CommonPanel;
        Resources.Prefabs["UI/UIMainMenuPanel"] = MainMenuPanel;
        Resources.Prefabs["UI/UIHUDPanel"] = HUDPanel;
    }

    /// <summary>
    /// The object at path under parent, made where missing.
    /// </summary>
    static GameObject Add(GameObject parent, string path)
    {
        Transform current = parent.transform;
        foreach (string name in path.Split('/'))
        {
            Transform next = current.Find(name);
            if (next == null)
            {
                next = new GameObject(name).transform;
                next.parent = current;
            }
            current = next;
        }
        return current.gameObject;
    }

    static void Startup()
    {
        GameObject startup = new GameObject("Startup");
        // Built inactive so that the inputs' options are set before their OnEnable, as Unity does.
        startup.SetActive(false);
        Add(startup, "DP_Player/Menu");
        Add(startup, "DP_Player/Play");
        Add(startup, "DP_Area/Root/DP_NPC");
        Add(startup, "GUIRoot/UICamera").AddComponent<Camera>();
        new GameObject("Canvas", typeof(RectTransform)).transform.parent = Add(startup, "GUIRoot").transform;
        startup.AddComponent<AudioList>().Sources.Add(startup.AddComponent<AudioSource>());
        startup.AddComponent<Base.Stats>();
        startup.AddComponent<InputGSensor>().RegisterOnEnable = true;
        startup.AddComponent<InputTouchDrag>().AutoRegister = true;
        startup.AddComponent<InputTouchPinch>();
        startup.AddComponent<Main>();
        startup.SetActive(true);
    }

    static void SimpleTown()
    {
        GameObject town = new GameObject("GameLevel-SimpleTown");
        town.AddComponent<SceneOrbit>();
        town.AddComponent<SceneSetting>().Sun = Add(town, "Sun").AddComponent<Light>();
        Add(town, "Scene/GridGraph").AddComponent<GridGraph>();
        for (int i = 0; i < 10; i++)
        {
            Add(town, "Scene/DP_Cars/DP_" + i).transform.position = OnCircle(30, i * 36);
        }
        for (int i = 0; i < 6; i++)
        {
            Add(town, "Scene/DP_NPCs/DP_" + i).transform.position = OnCircle(45, i * 60 + 30);
        }
        new GameObject("Downtown_1");
    }

    static Vector3 OnCircle(float radius, float degrees)
    {
        double angle = degrees * System.Math.PI / 180;
        return new Vector3((float)(radius * System.Math.Cos(angle)), 0, (float)(radius * System.Math.Sin(angle)));
    }

    static GameObject PlayerCamera()
    {
        GameObject rig = new GameObject("PlayerCamera");
        rig.AddComponent<FixedFollowCamera>();
        GameObject mainCamera = Add(rig, "Pivot/MainCamera");
        mainCamera.AddComponent<Camera>();
        mainCamera.AddComponent<ColorCorrectionCurves>();
        mainCamera.AddComponent<ScreenSpaceAmbientOcclusion>();
        mainCamera.AddComponent<Antialiasing>();
        mainCamera.AddComponent<BloomOptimized>();
        mainCamera.AddComponent<Grayscale>();
        return rig;
    }

    static GameObject LoadingPanel()
    {
        GameObject panel = new GameObject("UILoadingPanel");
        Add(panel, "TX_Progress").AddComponent<Text>();
        return panel;
    }

    static GameObject CommonPanel()
    {
        GameObject panel = new GameObject("UICommonPanel");
        Add(panel, "WaittingDlg/Frame/TX_Status").AddComponent<Text>();
        Add(panel, "WaittingDlg").SetActive(false);
        Add(panel, "MessageBoxDlg/Frame/Title/Text").AddComponent<Text>();
        Add(panel, "MessageBoxDlg/Frame/Title/BT_Back").AddComponent<Button>();
        Add(panel, "MessageBoxDlg/Frame/Content/TX_Desc").AddComponent<Text>();
        Add(panel, "MessageBoxDlg/Frame/Content/Buttons");
        Add(panel, "MessageBoxDlg/Frame/Content/Button_Prefab/Text").AddComponent<Text>();
        Add(panel, "MessageBoxDlg/Frame/Content/Button_Prefab").SetActive(false);
        Add(panel, "MessageBoxDlg").SetActive(false);
        return panel;
    }

    static GameObject MainMenuPanel()
    {
        GameObject panel = new GameObject("UIMainMenuPanel");
        Add(panel, "BT_Play").AddComponent<Button>();
        return panel;
    }

    static GameObject HUDPanel()
    {
        GameObject panel = new GameObject("UIHUDPanel");
        Add(panel, "Players");
        return panel;
    }
}
