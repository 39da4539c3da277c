using UnityEngine;

/// <summary>
/// The start: on the Startup object, it creates the App and hands it each frame.
/// </summary>
public class Main : MonoBehaviour
{
    void Start()
    {
        Debug.Log("[Main:Start] App starts");
        Game.App = new App();
        Game.App.Init();
    }

    void Update()
    {
        Game.App.Update();
    }

    void FixedUpdate()
    {
        Game.App.FixedUpdate();
    }

    void OnGUI()
    {
        Game.App.OnGUI();
    }

    void OnDrawGizmos()
    {
        Game.App.OnDrawGizmos();
    }
}
