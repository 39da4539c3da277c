using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The NPC cars: the trains of the leaders and the free cars that roam the town.
/// </summary>
public class NPCManager
{
    public static NPCManager Instance = new NPCManager();

    List<Character> _npcs = new List<Character>();
    List<Character> _leaders = new List<Character>();

    public void Init()
    {
        _npcs.Clear();
        _leaders.Clear();
    }

    public void UnInit()
    {
        Init();
    }

    public void SpawnNPC(Character character)
    {
        character.ThisTransform.parent = Game.App.DP_NPC;
        _npcs.Add(character);
    }

    /// <summary>
    /// The leader's train: count NPC cars; a leader other than the user roams as well.
    /// </summary>
    public void SpawnCarForPlayer(Character leader, int count)
    {
        if (leader.Setting.ControlType != CharacterSetting.CharacterControlType.User && !_leaders.Contains(leader))
        {
            _leaders.Add(leader);
        }
        AppendCharacter(leader, count);
    }

    /// <summary>
    /// Count new NPC cars join the leader's group; none when count is not positive.
    /// </summary>
    public void AppendCharacter(Character leader, int count)
    {
        for (int i = 0; i < count; i++)
        {
            Spawn(leader.ThisTransform.position, leader);
        }
    }

    void Spawn(Vector3 position, Character leader)
    {
        CharacterSetting setting = CarCfg.GetPlayerSetting(CarCfg.GetAssetIDs()[0]);
        setting.ControlType = CharacterSetting.CharacterControlType.NPC;
        setting.Attribute.TopSpeed = GlobalSetting.NPCTopSpeed;

        SpawnNPCTask task = new SpawnNPCTask();
        task.Setting = setting;
        task.Position = position;
        task.Leader = leader;
        task.Start();
    }

    /// <summary>
    /// A free NPC car at each NPC spawn point; OnIdle then has them roam.
    /// </summary>
    public void Start()
    {
        foreach (Transform dp in Game.App.DpNPCs)
        {
            Spawn(dp.position, null);
        }
    }

    /// <summary>
    /// Each roaming leader that reached its destination, or has none yet, gets an NPC spawn point to
    /// drive to.
    /// </summary>
    public void OnIdle()
    {
        foreach (Character character in _leaders)
        {
            Roam(character);
        }
        foreach (Character character in _npcs)
        {
            Roam(character);
        }
    }

    void Roam(Character character)
    {
        if (character.Leader == null && character.IsStart && Game.App.DpNPCs.Count > 0 &&
            (character.Destination == Unit.DestinationInitPos || Vector3.Distance(character.ThisTransform.position, character.Destination) < 1f))
        {
            character.Destination = Game.App.DpNPCs[Random.Range(0, Game.App.DpNPCs.Count)].position;
        }
    }

    public void Pause()
    {
        foreach (Character leader in _leaders)
        {
            leader.Pause();
        }
        foreach (Character npc in _npcs)
        {
            npc.Pause();
        }
    }

    public void Continue()
    {
        foreach (Character leader in _leaders)
        {
            leader.Continue();
        }
        foreach (Character npc in _npcs)
        {
            npc.Continue();
        }
    }

    /// <summary>
    /// Removes every NPC car; the round's start spawns the free ones again.
    /// </summary>
    public void Restart()
    {
        foreach (Character npc in _npcs)
        {
            if (npc.Leader != null)
            {
                npc.Leader.SubordinateGroup.Detach(npc);
            }
            CharacterManager.Instance.DestroyCharacter(npc.UID);
        }
        _npcs.Clear();
    }
}

/// <summary>
/// The round's clock.
/// </summary>
public class GameRule
{
    public float PlayTime;
    public bool IsPlaying;

    public void Init()
    {
        PlayTime = 0;
        IsPlaying = false;
    }

    public void Play()
    {
        IsPlaying = true;
    }

    public void Pause()
    {
        IsPlaying = false;
    }

    public void Continue()
    {
        IsPlaying = true;
    }

    public void OnIdle()
    {
        if (IsPlaying)
        {
            PlayTime += Time.deltaTime;
        }
    }

    public void Stop()
    {
        IsPlaying = false;
    }

    public void UnInit()
    {
        PlayTime = 0;
    }
}
