using System;
using System.IO;
using Base;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as the player does: the device, the placeholder Startup scene, frames stepped.
/// </summary>
static class GameHost
{
    public static string NewDataFolder()
    {
        return Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString());
    }

    public static void Start(string dataFolder = null, SystemLanguage language = SystemLanguage.English,
        int width = 1080, int height = 1920, ScreenOrientation orientation = ScreenOrientation.Portrait)
    {
        Screen.width = width;
        Screen.height = height;
        Screen.orientation = orientation;
        Application.systemLanguage = language;
        Application.persistentDataPath = dataFolder ?? NewDataFolder();
        Time.deltaTime = 1.0f / 60;
        Input.touches = new Touch[0];
        Input.acceleration = Vector3.zero;
        Placeholders.Register();
        SceneManager.LoadScene("Startup");
        Step(1);
    }

    public static void Step(int frames)
    {
        for (int i = 0; i < frames; i++)
        {
            Frame.Step();
        }
    }

    /// <summary>
    /// Started, with the main menu showing and the garage car made.
    /// </summary>
    public static MenuState StartMenu(string dataFolder = null)
    {
        Start(dataFolder);
        Step(4);
        return (MenuState)Game.App.CurState;
    }

    /// <summary>
    /// From the main menu's Play button into a round, with every rival made.
    /// </summary>
    public static PlayState StartRound()
    {
        StartMenu();
        Panel<UIMainMenuPanel>(UIMainMenuPanel.ID).PanelObj.Find("BT_Play").GetComponent<Button>().onClick.Invoke();
        Step(12);
        return (PlayState)Game.App.CurState;
    }

    public static T Panel<T>(int id) where T : UIPanel
    {
        return (T)Game.UIPanelMgr.GetPanel(id);
    }

    public static T Data<T>(int id) where T : Data
    {
        return (T)Framework.Model.GetData(id);
    }
}
