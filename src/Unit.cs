/*
 * A game unit that can lead followers or follow a leader, and that resolves contact with other
 * units on a shared grid. Init must run first, and Update does nothing until Play or a group
 * change sets IsStart. Each update moves the unit's UID between grid cells and, on entering an
 * occupied cell, compares Force with each unit listed there. The weaker side is moved into the
 * stronger side's top-level group. OnAttachGroup and OnDetachGroup adjust speed, agent and model
 * for a unit joining or leaving a group.
 */
using System;
using UnityEngine;
using UnityEngine.AI;

public class Unit
{
    /// <summary>
    /// Shared by all units; Init copies it into Destination.
    /// </summary>
    public static Vector3 DestinationInitPos = new Vector3(1000, 0, 1000);
    public int UID;
    public Transform DP_Name;
    public string Name;

    public bool IsStart;

    public Unit Leader;
    public GroupFormation.SiteData FormationSite;   //无人机保留自己的位置信息，领队人取消自己的位置信息
    public Vector3 Destination;   //跟随或走到某个目标点，agent的destination为_destination移动的路径点

    public Transform TfGroupFlag;   //群体标识标识
    public NodeData GridNode;  //格子节点
    public Transform ThisTransform;  //位置
    public Transform TfCharacter;   //模型载体
    public NavMeshAgent ThisAgent;

    private Character _thisCharacter;
    private Character _chaUnitL;
    private Character _chaUnitS;
    public CharacterSetting Setting=new CharacterSetting();
    public Group SubordinateGroup = new Group();  //下属组

    public event System.Action<Character> AttachedEvent;
    public event System.Action<Character,Character> KilledEvent;

    public float Radius = 1f;

    /// <summary>
    /// A follower reports its leader's force. A leader counts its followers, plus itself unless it
    /// is NPC-controlled, so a player with 3 followers has 4 and an NPC leader with 3 has 3.
    /// </summary>
    public int Force
    {
        get
        {
            if (Leader != null)
            {
                return Leader.Force;
            }
            else
            {
                return Setting.ControlType == CharacterSetting.CharacterControlType.NPC ? (SubordinateGroup.UnitCount) : (SubordinateGroup.UnitCount + 1);
            }
        }
    }
    

    private Vector3 _tempPosition = Vector3.zero;

    //Init:本身初始化
    //Play:初始化完成


    public virtual void Init()
    {
        // The cast succeeds only when this object is a Character; any other Unit makes it throw
        // InvalidCastException.
        _thisCharacter = (Character)this;
        Destination = DestinationInitPos;
        SubordinateGroup.Init(this);
    }

    public virtual void Play()
    {
        IsStart = true;   //控制更新


    }

    public virtual void Update()
    {
        if (!IsStart)
            return;
        if (SubordinateGroup.UnitCount > 0)
        {
            SubordinateGroup.Update();
        }
        _tempPosition = ThisTransform.position;
        NodeData node = Game.App.CpGridGraph.Get(_tempPosition.x, _tempPosition.z);  //判断自己在格子中的下标变化
        CheckNode(node);
    }

    private void CheckNode(NodeData node)  //index变化
    {
        // Work happens only on the frame the unit enters a different cell. A position off the grid
        // yields null and is ignored, which leaves GridNode unchanged.
        if (node != null && node != GridNode)
        {
            if (Leader != null)   //有领队
            {
                // A follower skips a cell that already lists its own UID, while a unit with no
                // leader checks every listed unit.
                if (node.UnitIDs.Count != 0 && !node.UnitIDs.Contains(this.UID))
                {
                    for (int i = 0; i < node.UnitIDs.Count; i++)
                    {
                        OnHitOther(node.UnitIDs[i]);
                    }
                }
            }
            else
            {
                if (node.UnitIDs.Count != 0)
                {
                    for (int i = 0; i < node.UnitIDs.Count; i++)
                    {
                        OnHitOther(node.UnitIDs[i]);
                    }
                }
            }
            // The UID moves from the old cell's list to the new one, so each cell lists the units
            // standing in it.
            if (GridNode != null)
            {
                GridNode.UnitIDs.Remove(UID);   //从原来格子中移除
            }

            GridNode = node;
            GridNode.UnitIDs.Add(UID);
        }

    }

    public void OnAttachGroup(Group group)
    {
        // Joining a group always makes the unit NPC-controlled.
        if (_thisCharacter.Setting.ControlType != CharacterSetting.CharacterControlType.NPC)
        {
            _thisCharacter.Setting.ControlType = CharacterSetting.CharacterControlType.NPC;
        }

        Leader = group.Leader;
        FormationSite = null;   //当有领队者时，取消自己的位置信息

        Character ownerCharacter = (Character)group.Leader;
        // Followers match the leader's top speed and take acceleration 15. The agent is then
        // disabled and the model switched to the leader's asset before AttachedEvent fires.
        _thisCharacter.Setting.Attribute.TopSpeed = ownerCharacter.Setting.Attribute.TopSpeed;
        ThisAgent.speed = ownerCharacter.Setting.Attribute.TopSpeed;
        ThisAgent.acceleration = 15f;
        ThisAgent.enabled = false;
        _thisCharacter.ChangeModel(ownerCharacter.Setting.AssetName);
        if (AttachedEvent != null)
        {
            AttachedEvent(_thisCharacter);
        }
    }

    public void OnDetachGroup(Group group)
    {
        // Leaving restores the global NPC top speed, acceleration 3 and the NavMeshAgent.
        Leader = null;
        FormationSite = null;
        _thisCharacter.Setting.Attribute.TopSpeed = GlobalSetting.NPCTopSpeed;
        ThisAgent.speed = _thisCharacter.Setting.Attribute.TopSpeed;
        ThisAgent.acceleration = 3f;
        ThisAgent.enabled = true;
    }

    public virtual void OnDrawGizmos()
    {
        SubordinateGroup.OnDrawGizmos();
        // Draws the agent's destination when there is an agent, otherwise the Destination field.
        if (ThisAgent != null)
        {
            Gizmos.color = Color.green;
            Gizmos.DrawLine(ThisTransform.position, ThisAgent.destination);
            Gizmos.color = Color.white;
            Gizmos.DrawWireSphere(ThisAgent.destination, 0.3f);
        }
        else
        {
            Gizmos.color = Color.green;
            Gizmos.DrawLine(ThisTransform.position, Destination);
            Gizmos.color = Color.white;
            Gizmos.DrawWireSphere(Destination, 0.3f);
        }
    }

    private void OnHitOther(int uid)
    {
        Character otherUnit = CharacterManager.Instance.GetCharacter(uid);
        if (otherUnit != null)
        {
            // Contact is ignored between a leader and its own follower, in either direction, and
            // between two followers of the same leader.
            if ((otherUnit.Leader != null && (otherUnit.Leader.UID == _thisCharacter.UID)) ||
                (_thisCharacter.Leader != null && (_thisCharacter.Leader.UID == otherUnit.UID) ||
                (otherUnit.Leader != null && _thisCharacter.Leader != null && otherUnit.Leader.UID == _thisCharacter.Leader.UID)))
            {
                return;
            }
            else if (_thisCharacter.Force > otherUnit.Force)
            {
                // The stronger unit takes the weaker one, and equal forces change nothing. A
                // player or NPC loser is taken only when it has no followers. The loser first
                // raises its KilledEvent with (winner, loser), and afterwards the winner's top
                // leader goes to NPCManager.AppendCharacter with 9. A loser of any other control
                // type is taken without these steps.
                if (otherUnit.Setting.ControlType == CharacterSetting.CharacterControlType.Player)
                {
                    if (otherUnit.SubordinateGroup.UnitCount == 0)
                    {
                        if (otherUnit.KilledEvent != null)
                        {
                            otherUnit.KilledEvent(_thisCharacter,otherUnit);
                        }
                        OnGroupAttach(_thisCharacter, otherUnit);
                        Unit leader = _thisCharacter.Leader == null ? _thisCharacter : _thisCharacter.Leader;
                        NPCManager.Instance.AppendCharacter((Character)leader,9);
                    }
                }
                else if (otherUnit.Setting.ControlType == CharacterSetting.CharacterControlType.NPC)
                {
                    if (otherUnit.SubordinateGroup.UnitCount == 0)
                    {
                        if (otherUnit.KilledEvent != null)
                        {
                            otherUnit.KilledEvent(_thisCharacter, otherUnit);
                        }
                        OnGroupAttach(_thisCharacter, otherUnit);
                        Unit leader = _thisCharacter.Leader == null ? _thisCharacter : _thisCharacter.Leader;
                        NPCManager.Instance.AppendCharacter((Character)leader,9);
                    }
                }
                else
                {
                    OnGroupAttach(_thisCharacter, otherUnit);
                }
            }
            else if (_thisCharacter.Force < otherUnit.Force)
            {
                // Mirror of the branch above, with this unit as the weaker side.
                if (_thisCharacter.Setting.ControlType == CharacterSetting.CharacterControlType.Player)
                {
                    if (_thisCharacter.SubordinateGroup.UnitCount == 0)
                    {
                        if (_thisCharacter.KilledEvent != null)
                        {
                            _thisCharacter.KilledEvent(otherUnit, _thisCharacter);
                        }
                        OnGroupAttach(otherUnit, _thisCharacter);
                        Unit leader = otherUnit.Leader == null ? otherUnit : otherUnit.Leader;
                        NPCManager.Instance.AppendCharacter((Character)leader,9);
                    }
                }
                else if (_thisCharacter.Setting.ControlType == CharacterSetting.CharacterControlType.NPC)
                {
                    if (_thisCharacter.SubordinateGroup.UnitCount == 0)
                    {
                        if (_thisCharacter.KilledEvent != null)
                        {
                            _thisCharacter.KilledEvent(otherUnit, _thisCharacter);
                        }
                        OnGroupAttach(otherUnit, _thisCharacter);
                        Unit leader = otherUnit.Leader == null ? otherUnit : otherUnit.Leader;
                        NPCManager.Instance.AppendCharacter((Character)leader,9);
                    }
                }
                else
                {
                    OnGroupAttach(otherUnit, _thisCharacter);
                }
            }
        }
    }

    private void OnGroupAttach(Unit unitL, Unit unitS)
    {
        // The winner and loser are held in fields until OnAfterAnimAttack applies them, which here
        // happens at once.
        _chaUnitL = (Character)unitL;
        _chaUnitS = (Character)unitS;
        OnAfterAnimAttack();
    }

    public void OnAfterAnimAttack()
    {
        // With no pending pair this does nothing, so a call after the pair is cleared has no
        // effect.
        if (_chaUnitS == null || _chaUnitL == null)
        {
            return;
        }
        // The loser leaves its current leader's group first. It then joins the group of the
        // winner's leader, or the winner's own group when the winner leads.
        if (_chaUnitS.Leader != null)
        {
            _chaUnitS.Leader.SubordinateGroup.Detach(_chaUnitS);
        }
        if (_chaUnitL.Leader != null)
        {
            _chaUnitL.Leader.SubordinateGroup.Attach(_chaUnitS);
        }
        else
        {
            _chaUnitL.SubordinateGroup.Attach(_chaUnitS);
        }
        // Both units are restarted so their updates run again, and the pair is cleared.
        _chaUnitL.IsStart = true;
        _chaUnitS.IsStart = true;
        _chaUnitL = null;
        _chaUnitS = null;
    }
}
