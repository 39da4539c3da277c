/*
 * Creates and drives the cars. CharacterManager builds each car with a fresh UID, its own
 * GameObject with a NavMeshAgent and a model loaded from Resources, then keeps it in a table; each
 * frame it updates only started cars with no leader. Such a car either moves itself under user
 * input or hands its Destination to the agent.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityStandardAssets.CrossPlatformInput;

public class CharacterSetting
{
    public enum CharacterControlType
    {
        NPC,
        Player,
        User
    }

    public string AssetName;
    public CharacterAttribute Attribute = new CharacterAttribute();
    public CharacterControlType ControlType;
}

public class CharacterAttribute
{
    public int Count;
    public float TopSpeed;
}

public class CharacterStatus
{
    public float Speed;
}

public class CharacterAsyncRequest
{
    public float Progress;
}

/// <summary>
/// A car. The user's car steers by the Horizontal/Vertical axes while it has control; other leaders
/// drive their agent to the destination NPCManager gives; followers are moved by their leader's group.
/// </summary>
public class Character : Unit
{
    public CharacterStatus Status = new CharacterStatus();
    public bool CanControl;
    public bool IsDetectionOn;
    Vector3 _heading = Vector3.forward;

    public override void Play()
    {
        base.Play();
        ThisAgent.isStopped = false;
    }

    /// <summary>
    /// Pause and Continue flip IsStart, so a paused car is also skipped by CharacterManager.Update,
    /// and stop or restart the agent along with it.
    /// </summary>
    public void Pause()
    {
        IsStart = false;
        ThisAgent.isStopped = true;
    }

    public void Continue()
    {
        IsStart = true;
        ThisAgent.isStopped = false;
    }

    public void Reset()
    {
        // Reset puts the speed straight at top speed, so a user car then drives at full speed
        // rather than ramping up.
        Status.Speed = Setting.Attribute.TopSpeed;
        ThisAgent.speed = Setting.Attribute.TopSpeed;
    }

    /// <summary>
    /// Swaps the model child for an instance of the asset.
    /// </summary>
    public void ChangeModel(string assetName)
    {
        if (TfCharacter != null)
        {
            Object.Destroy(TfCharacter.gameObject);
            TfCharacter = null;
        }
        // If the asset is missing the car keeps no model, yet AssetName still records the
        // requested name.
        Object model = Resources.Load(assetName);
        if (model != null)
        {
            TfCharacter = ((GameObject)Object.Instantiate(model)).transform;
            TfCharacter.parent = ThisTransform;
            TfCharacter.localPosition = Vector3.zero;
        }
        Setting.AssetName = assetName;
    }

    public override void Update()
    {
        base.Update();
        if (!IsStart || Leader != null)
        {
            return;
        }
        if (Setting.ControlType == CharacterSetting.CharacterControlType.User && CanControl)
        {
            Vector3 axis = new Vector3(CrossPlatformInputManager.GetAxis("Horizontal"), 0, CrossPlatformInputManager.GetAxis("Vertical"));
            // A 0.1 dead zone: inside it the car keeps its last heading instead of turning toward
            // a zero vector, which has no direction.
            if (axis.magnitude > 0.1f)
            {
                _heading = axis.normalized;
                ThisTransform.rotation = Quaternion.LookRotation(_heading);
            }
            // Speed ramps toward top speed at the agent's acceleration per second; with
            // acceleration 8, top speed 10 and 60 fps, a speed of 3 becomes about 3.13 after one
            // frame.
            Status.Speed = Mathf.MoveTowards(Status.Speed, Setting.Attribute.TopSpeed, ThisAgent.acceleration * Time.deltaTime);
            // The user car is moved by setting its position, not through the agent.
            ThisTransform.position = ThisTransform.position + _heading * (Status.Speed * Time.deltaTime);
        }
        else if (Setting.ControlType != CharacterSetting.CharacterControlType.User)
        {
            // Set every frame, so a changed Destination is picked up on the next update; a user
            // car without control does neither branch.
            ThisAgent.destination = Destination;
        }
    }
}

/// <summary>
/// Creates, finds and destroys the characters, and updates the started ones that lead themselves.
/// </summary>
public class CharacterManager
{
    public static CharacterManager Instance = new CharacterManager();
    public static int PlayerUID;

    Dictionary<int, Character> _characters = new Dictionary<int, Character>();
    static int _lastUID;

    /// <summary>
    /// A new character with a new UID, on an object named "Cha_" + UID.
    /// </summary>
    public int CreateCharacter(CharacterSetting setting)
    {
        Character character = new Character();
        // Pre-increment makes the first UID 1, so 0 can mean no character; the counter is static
        // and UIDs are never reused after DestroyCharacter.
        character.UID = ++_lastUID;
        GameObject obj = new GameObject("Cha_" + character.UID);
        character.Name = obj.name;
        character.Setting = setting;
        // Transform and agent are set before ChangeModel, which parents the model to
        // ThisTransform, and before Init.
        character.ThisTransform = obj.transform;
        character.ThisAgent = obj.AddComponent<NavMeshAgent>();
        character.ChangeModel(setting.AssetName);
        character.Init();
        _characters[character.UID] = character;
        return character.UID;
    }

    public Character GetCharacter(int uid)
    {
        Character character;
        _characters.TryGetValue(uid, out character);
        return character;
    }

    public void DestroyCharacter(int uid)
    {
        Character character = GetCharacter(uid);
        if (character != null)
        {
            Object.Destroy(character.ThisTransform.gameObject);
            _characters.Remove(uid);
        }
    }

    public void ClearAllCharacters()
    {
        // Keys are copied because DestroyCharacter removes entries while the loop runs.
        foreach (int uid in new List<int>(_characters.Keys))
        {
            DestroyCharacter(uid);
        }
    }

    public void Reset()
    {
        foreach (Character character in _characters.Values)
        {
            character.Reset();
        }
    }

    /// <summary>
    /// Followers are updated by their leader's group.
    /// </summary>
    public void Update()
    {
        // Iterates a copy, so an update that creates or destroys a car does not break the loop.
        foreach (Character character in new List<Character>(_characters.Values))
        {
            if (character.IsStart && character.Leader == null)
            {
                character.Update();
            }
        }
    }

    public void OnDrawGizmos()
    {
        foreach (Character character in _characters.Values)
        {
            character.OnDrawGizmos();
        }
    }
}
