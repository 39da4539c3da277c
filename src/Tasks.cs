using System;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Loads the scene beside the ones loaded, then raises SceneCreatedEvent.
/// </summary>
public class CreateSceneTask : Base.Task
{
    public Action<string> SceneCreatedEvent;
    public string SceneName;

    public override void Start()
    {
        base.Start();
        SceneManager.LoadScene(SceneName, LoadSceneMode.Additive);
        Done();
        if (SceneCreatedEvent != null)
        {
            SceneCreatedEvent(SceneName);
        }
    }
}

/// <summary>
/// Creates a character with the setting at the position and rotation, then raises CreatedEvent.
/// </summary>
public class CreateCarTask : Base.Task
{
    public Action<int> CreatedEvent;
    public CharacterSetting Setting;
    public Vector3 Position = Vector3.zero;
    public Quaternion Rotation = Quaternion.identity;

    public override void Start()
    {
        base.Start();
        int uid = CharacterManager.Instance.CreateCharacter(Setting);
        Character character = CharacterManager.Instance.GetCharacter(uid);
        character.ThisTransform.position = Position;
        character.ThisTransform.rotation = Rotation;
        Debug.LogFormat("[CreateCarTask:Start] {0} {1}", character.Name, Setting.AssetName);
        Done();
        if (CreatedEvent != null)
        {
            CreatedEvent(uid);
        }
    }
}
