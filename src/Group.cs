using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A leader's followers, each holding a site of the leader's formation.
/// </summary>
public class Group
{
    public Unit Leader;
    public List<Unit> Units = new List<Unit>();
    public GroupFormation Formation = new GroupFormation();

    public int UnitCount
    {
        get { return Units.Count; }
    }

    public void Init(Unit leader)
    {
        Leader = leader;
        Formation.Init(leader);
    }

    /// <summary>
    /// The unit joins and takes an idle site.
    /// </summary>
    public void Attach(Unit unit)
    {
        Units.Add(unit);
        unit.OnAttachGroup(this);
        Formation.OnAttach();
        SeatUnits();
    }

    public void Detach(Unit unit)
    {
        if (unit.FormationSite != null)
        {
            unit.FormationSite.Unit = null;
        }
        Units.Remove(unit);
        unit.OnDetachGroup(this);
    }

    /// <summary>
    /// Refreshes the formation and gives siteless followers a site, then moves each follower toward
    /// its destination and updates it.
    /// </summary>
    public void Update()
    {
        SeatUnits();
        foreach (Unit unit in Units.ToArray())
        {
            unit.ThisTransform.position = Vector3.MoveTowards(unit.ThisTransform.position, unit.Destination, unit.Setting.Attribute.TopSpeed * Time.deltaTime);
            unit.Update();
        }
    }

    /// <summary>
    /// GetIdleSites re-seats the units whose site got blocked on free sites, so it needs at least as
    /// many walkable sites as units: rings are added until there are, within a bound for a leader
    /// that has left the grid.
    /// </summary>
    void SeatUnits()
    {
        int walkable = WalkableSiteCount();
        while (walkable < UnitCount && Formation.SiteList.Count < UnitCount * 4 + 8)
        {
            Formation.AddSites();
            walkable = WalkableSiteCount();
        }
        if (walkable < UnitCount)
        {
            return;
        }
        Queue<GroupFormation.SiteData> idleSites = Formation.GetIdleSites();
        foreach (Unit unit in Units)
        {
            if (unit.FormationSite == null && idleSites.Count > 0)
            {
                TakeSite(unit, idleSites.Dequeue());
            }
        }
    }

    int WalkableSiteCount()
    {
        Vector3 leaderPosition = Leader.ThisTransform.position;
        int count = 0;
        foreach (GroupFormation.SiteData site in Formation.SiteList)
        {
            NodeData node = Game.App.CpGridGraph.Get(site.X + leaderPosition.x, site.Y + leaderPosition.z);
            if (node != null && node.Available)
            {
                count++;
            }
        }
        return count;
    }

    void TakeSite(Unit unit, GroupFormation.SiteData site)
    {
        site.Unit = unit;
        unit.FormationSite = site;
        unit.Destination.x = site.X + Formation.LeaderPosition.x;
        unit.Destination.z = site.Y + Formation.LeaderPosition.z;
    }

    public void OnDrawGizmos()
    {
        Formation.OnDrawGizmos();
    }
}
