/*
 * Lays out follower slots in square rings around a leader unit and keeps them matched to the map
 * and to their occupants. Slots are stored in SiteList as offsets from the leader, ring by ring
 * from the inside out, and ring n holds 8n jittered points. OnAttach builds the first ring and
 * AddSites appends more. GetIdleSites is the step a caller repeats. It drops occupants that now
 * follow another leader and checks each slot against Game.App.CpGridGraph. It moves occupants'
 * destinations along with the leader, reseats units whose slot is blocked, and returns the free
 * usable slots as a queue.
 */
using System.Collections.Generic;
using UnityEngine;

public class GroupFormation
{
    /// <summary>
    /// One formation slot. X and Y are offsets from the leader on the world x and z axes.
    /// GetIdleSites rewrites Available and Unit on every pass, and the occupant's FormationSite
    /// points back here.
    /// </summary>
    public class SiteData
    {
        public float X;
        public float Y;
        public bool Available;
        public Unit Unit;

        public SiteData(float x, float y)
        {
            X = x;
            Y = y;
        }
    }

    /// <summary>
    /// Set by Init. GetIdleSites and OnDrawGizmos read its transform, so Init must come before
    /// either of them.
    /// </summary>
    private Unit _leader;
    /// <summary>
    /// Half the spacing between neighbouring sites, also used as the gizmo sphere size. With 0.21,
    /// sites sit 0.42 apart and each coordinate is jittered by up to 0.105.
    /// </summary>
    public float Radius = 0.21f;
    public List<SiteData> SiteList = new List<SiteData>();
    public Vector3 LeaderPosition = Vector3.zero;
    private Vector3 _tempPosition = Vector3.zero;
    /// <summary>
    /// The next ring to build. CreateSites and AddSites both advance it, so later rings are appended
    /// further out.
    /// </summary>
    public int CurrentCircle = 1;

    /// <summary>
    /// GetIdleSites clears and refills this on every call and returns this same object, so its
    /// contents hold only until the next call.
    /// </summary>
    Queue<SiteData> IdleSites = new Queue<SiteData>();  //每圈可用位置
    List<Unit> LostSiteUnits = new List<Unit>();  //失去位置的unit

    public GroupFormation()
    {
    }

    public void Init(Unit leader)
    {
        _leader = leader;
    }

    /// <summary>
    /// Builds the first ring only when no sites exist, so attaching again keeps the current layout.
    /// </summary>
    public void OnAttach()
    {
        if (SiteList.Count == 0)
        {
            InitData();
        }
    }

    private void InitData()
    {
        CreateSites(1);
    }

    public void OnDetach()
    {

    }

    public Queue<SiteData> GetIdleSites()
    {
        LeaderPosition = _leader.ThisTransform.position;
        IdleSites.Clear();
        LostSiteUnits.Clear();
        for (int i = 0; i < SiteList.Count; i++)
        {
            SiteData temp = SiteList[i];
            if (temp.Unit != null)   //如果某位置上是unit
            {
                // A unit that has since moved to another leader gives up this site, and its back
                // link is cleared if it still points here, so a site it took since is kept.
                if (temp.Unit.Leader == null || temp.Unit.Leader.UID != _leader.UID)   //判断是不是此组领队的unit
                {
                    if (temp.Unit.FormationSite == temp)
                    {
                        temp.Unit.FormationSite = null;
                    }
                    temp.Unit = null;
                }
            }
            float x = temp.X + LeaderPosition.x;
            float y = temp.Y + LeaderPosition.z;

            // A site is usable only when the grid has a node at its world position and that node
            // is available. A position off the grid yields null and counts as blocked.
            NodeData node = Game.App.CpGridGraph.Get(x, y);
            if (node != null && node.Available)   //是否可用
            {
                temp.Available = true;
                if (temp.Unit == null)   //是否已经有unit,没有的话此位置可用
                {
                    IdleSites.Enqueue(temp);
                }
                else {
                    // Occupants of usable sites have their destination moved with the leader. Only
                    // x and z change; y keeps its previous value.
                    temp.Unit.Destination.x = x; temp.Unit.Destination.z = y;
                }
            }
            else
            {
                temp.Available = false;
                if (temp.Unit != null)
                {
                    LostSiteUnits.Add(temp.Unit);   //unit无位置,加入无位置列表
                    temp.Unit = null;
                }
            }
        }
        // Displaced units are reseated in list order onto free sites in SiteList order, so inner
        // rings fill first. Every site taken here is removed from the queue that is returned.
        for (int i = 0; i < LostSiteUnits.Count; i++)
        {
            // With fewer free sites than displaced units, the rest are left without a site until
            // the caller adds rings, for example by calling AddSites.
            if (IdleSites.Count == 0)
            {
                LostSiteUnits[i].FormationSite = null;
                continue;
            }
            SiteData site = IdleSites.Dequeue();
            site.Unit = LostSiteUnits[i];
            LostSiteUnits[i].FormationSite = site;
            LostSiteUnits[i].Destination.x = site.X + LeaderPosition.x;
            LostSiteUnits[i].Destination.z = site.Y + LeaderPosition.z;
        }
        return IdleSites;
    }

    public void OnDrawGizmos()
    {
        if (SiteList.Count == 0)
        {
            return;
        }
        for (int i = 0; i < SiteList.Count; i++)
        {
            if (!SiteList[i].Available)
            {
                Gizmos.color = Color.red;
            }
            else if (SiteList[i].Unit == null)
            {
                Gizmos.color = Color.green;
            }
            else
            {
                Gizmos.color = Color.yellow;
            }
            _tempPosition.x = SiteList[i].X + _leader.ThisTransform.position.x;
            _tempPosition.z = SiteList[i].Y + _leader.ThisTransform.position.z;
            Gizmos.DrawWireSphere(_tempPosition, Radius);
        }
    }

    /// <summary>
    /// Clears SiteList, then appends whole rings until it holds at least unitCount sites, so one
    /// ring is built even for unitCount 0. CurrentCircle is not reset. Starting from 1, unitCount 1
    /// gives ring 1 (8 sites), while unitCount 10 also adds ring 2, 24 sites in all.
    /// </summary>
    public void CreateSites(int unitCount)
    {
        SiteList.Clear();
        while (true)
        {
            GetSquareFormation(CurrentCircle);
            CurrentCircle++;
            if (SiteList.Count >= unitCount)
            {
                break;
            }
        }
    }

    /// <summary>
    /// Appends the next ring of 8 × CurrentCircle sites and leaves existing sites untouched, so
    /// current occupants keep their slots.
    /// </summary>
    public void AddSites()
    {
        GetSquareFormation(CurrentCircle);
        CurrentCircle++;
    }

    /// <summary>
    /// Appends the perimeter of square ring number circle, spaced Radius * 2 apart, with each point
    /// jittered by up to Radius / 2.
    /// </summary>
    private void GetSquareFormation(int circle)
    {
        //                 white row
        //                   0
        //         2  3  4  5  6  7  5  4  3  2
        //         1  2  3  4  5  6  4  3  2  1
        //         0 -1 -2 -3 -4 -5 -3 -2 -1  0                white column
        //         1  0 -1 -2 -3 -4 -2 -1  0  1
        //         2  1  0 -1 -2 -3 -1  0  1  2
        //blue row 3  2  1  0 -1 -2  0  1  2  3 blue row
        //         2  1  0 -1 -2 -3 -1  0  1  2
        //         1  0 -1 -2 -3 -4 -2 -1  0  1
        //         0 -1 -2 -3 -4 -5 -3 -2 -1  0
        //         1  2  3  4  5  6  4  3  2  1
        //         2  3  4  5  6  7  5  4  3  2
        //                  -5                         black column
        //                 black row

        float randomRange = Radius * 0.5f;
        float temp_column;
        float temp_row = 0;

        // The eight loops walk the ring in (column, row) steps of Radius * 2. They cover the west
        // column (column -circle) for rows 0..circle, the top edge (row +circle) for columns
        // 0..-(circle-1), the east column for rows 0..circle, and the top edge for columns
        // 1..circle-1. Then come the same pieces for negative rows. This totals 8 × circle sites;
        // for circle 1 it gives the eight cells around the centre.
        for (int i = 0; i <= circle; i++)  //white row
        {
            temp_row = i * Radius * 2;
            temp_column = -circle * Radius * 2 + Random.Range(-randomRange, randomRange);
            temp_row += Random.Range(-randomRange, randomRange);
            SiteList.Add(new SiteData(temp_column, temp_row));
        }
        for (short i = 0; i < circle; i++)  //blue row
        {
            temp_column = -i * Radius * 2;
            temp_column += Random.Range(-randomRange, randomRange);
            temp_row = circle * Radius * 2 + Random.Range(-randomRange, randomRange);
            SiteList.Add(new SiteData(temp_column, temp_row));
        }
        for (short i = 0; i <= circle; i++)  //blue row
        {
            temp_row = i * Radius * 2;
            temp_column = circle * Radius * 2 + Random.Range(-randomRange, randomRange);
            temp_row += Random.Range(-randomRange, randomRange);
            SiteList.Add(new SiteData(temp_column, temp_row));
        }
        for (short i = 1; i < circle; i++)  //blue row
        {
            temp_column = i * Radius * 2;
            temp_column += Random.Range(-randomRange, randomRange);
            temp_row = circle * Radius * 2 + Random.Range(-randomRange, randomRange);
            SiteList.Add(new SiteData(temp_column, temp_row));
        }
        for (short i = 1; i <= circle; i++)  //black row
        {
            temp_row = -i * Radius * 2;
            temp_column = -circle * Radius * 2 + Random.Range(-randomRange, randomRange);
            temp_row += Random.Range(-randomRange, randomRange);
            SiteList.Add(new SiteData(temp_column, temp_row));
        }
        for (short i = 0; i < circle; i++)  //blue    row
        {
            temp_column = -i * Radius * 2;
            temp_column += Random.Range(-randomRange, randomRange);
            temp_row = -circle * Radius * 2 + Random.Range(-randomRange, randomRange);
            SiteList.Add(new SiteData(temp_column, temp_row));
        }
        for (short i = 1; i <= circle; i++)  //blue    row
        {
            temp_row = -i * Radius * 2;
            temp_column = circle * Radius * 2 + Random.Range(-randomRange, randomRange);
            temp_row += Random.Range(-randomRange, randomRange);
            SiteList.Add(new SiteData(temp_column, temp_row));
        }
        for (short i = 1; i < circle; i++)  //blue    row
        {
            temp_column = i * Radius * 2;
            temp_column += Random.Range(-randomRange, randomRange);
            temp_row = -circle * Radius * 2 + Random.Range(-randomRange, randomRange);
            SiteList.Add(new SiteData(temp_column, temp_row));
        }
    }
}
