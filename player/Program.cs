// The start: plays Unity's part for the game. It sets the device (screen, language, data folder),
// loads the placeholder Startup scene and steps frames: it clicks the main menu's Play once the
// garage car is shown (after the first second), tilts the device so the user's car steers, and prints one line a second.
// Usage: dotnet run --project player -- FRAMES [FPS]
using System;
using System.Collections.Generic;
using System.IO;
using Base;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;

public static class Program
{
    public static void Main(string[] args)
    {
        int frames = args.Length > 0 ? int.Parse(args[0]) : 600;
        int fps = args.Length > 1 ? int.Parse(args[1]) : 60;

        Screen.width = 1080;
        Screen.height = 1920;
        Screen.orientation = ScreenOrientation.Portrait;
        Application.systemLanguage = SystemLanguage.English;
        Application.persistentDataPath = Environment.GetEnvironmentVariable("GAME_DATA") ?? Path.Combine(AppContext.BaseDirectory, "data");
        Time.deltaTime = 1.0f / fps;

        Placeholders.Register();
        SceneManager.LoadScene("Startup");
        foreach (string axis in new[] { "Horizontal", "Vertical", "Mouse X", "Mouse Y", "Mouse ScrollWheel" })
        {
            Console.WriteLine("[player] axis {0} registered: {1}", axis, CrossPlatformInputManager.AxisExists(axis));
        }

        bool played = false;
        for (int frame = 1; frame <= frames; frame++)
        {
            float t = frame * Time.deltaTime;
            Input.acceleration = new Vector3(0.3f * (float)Math.Sin(t), 0.3f * (float)Math.Cos(t), 0);
            Frame.Step();

            MenuState menuState = Game.App.CurState as MenuState;
            UIPanel mainMenu = Game.UIPanelMgr.GetPanel(UIMainMenuPanel.ID);
            if (!played && frame > fps && menuState != null && mainMenu.IsShowing && menuState.CpCharacter != null)
            {
                played = true;
                Debug.Log("[player] click Play");
                mainMenu.PanelObj.Find("BT_Play").GetComponent<Button>().onClick.Invoke();
            }
            if (frame % fps == 0)
            {
                Print(frame / fps);
            }
        }
    }

    static void Print(int second)
    {
        List<string> panels = new List<string>();
        foreach (UIPanel panel in Game.UIPanelMgr.Panels.Values)
        {
            if (panel.IsShowing) panels.Add(panel.Name);
        }
        string forces = "";
        PlayState playState = Game.App.CurState as PlayState;
        if (playState != null && playState.CpUser != null)
        {
            forces = " user at " + playState.CpUser.ThisTransform.position + " forces user=" + playState.CpUser.Force;
            foreach (Character rival in playState.OtherPlayers) forces += " " + rival.Force;
        }
        LocalData localData = (LocalData)Framework.Model.GetData(LocalData.ID);
        Console.WriteLine("[player] {0}s state={1} panels={2} quality={3}{4}", second, Game.App.CurState.GetType().Name,
            string.Join(",", panels), localData.Archive.GraphicsQuality, forces);
    }
}
