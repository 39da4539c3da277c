using UnityEngine;

/// <summary>
/// The garage scene's orbit; the game calls nothing on it yet.
/// </summary>
public class SceneOrbit : MonoBehaviour
{
}
