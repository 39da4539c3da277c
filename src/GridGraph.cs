using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One cell of the grid: the units in it, and whether cars can drive there.
/// </summary>
public class NodeData
{
    public List<int> UnitIDs = new List<int>();
    public bool Available = true;
}

/// <summary>
/// The level's cells: a QuadTree whose leaves hold a NodeData each, centred on this object.
/// </summary>
public class GridGraph : MonoBehaviour
{
    public float HalfWidth = 64;
    public int Depth = 6;
    public QuadTree<NodeData> Tree;

    public void Init()
    {
        Tree = new QuadTree<NodeData>();
        Tree.CreateTree(transform.position.x, transform.position.z, HalfWidth, Depth);
        Tree.EnumEvent += node =>
        {
            if (node.WN == null)
            {
                node.Value = new NodeData();
            }
        };
        Tree.EnumTree();
    }

    /// <summary>
    /// The cell at x, z, or null outside the level.
    /// </summary>
    public NodeData Get(float x, float z)
    {
        QuadTreeNode<NodeData> root = Tree.Root;
        if (x < root.X - root.halfWidth || x > root.X + root.halfWidth || z < root.Y - root.halfWidth || z > root.Y + root.halfWidth)
        {
            return null;
        }
        return Tree.Search(x, z).Value;
    }
}
