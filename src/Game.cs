using System;
using Base;

/// <summary>
/// The running game: the App, the panel manager and the managers of the characters.
/// </summary>
public static class Game
{
    public static App App;
    public static UIPanelManager UIPanelMgr;

    public static void Init(Action callback)
    {
        UIPanelMgr = new UIPanelManager();
        CharacterManager.Instance = new CharacterManager();
        NPCManager.Instance = new NPCManager();
        callback();
    }

    public static void Update()
    {
        CharacterManager.Instance.Update();
    }

    public static void FixedUpdate()
    {
    }

    public static void OnGUI()
    {
    }

    public static void OnDrawGizmos()
    {
        CharacterManager.Instance.OnDrawGizmos();
    }
}
