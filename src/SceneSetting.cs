using UnityEngine;

/// <summary>
/// A scene's render settings.
/// </summary>
public class SceneSetting : MonoBehaviour
{
    public Light Sun;

    public void LoadRenderSettings()
    {
        RenderSettings.sun = Sun;
    }
}
