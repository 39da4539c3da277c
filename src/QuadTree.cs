/*
 * A complete quadtree over a square area. CreateTree builds every level down to a fixed depth,
 * Search descends to the leaf whose quadrant holds a point, and EnumTree raises EnumEvent for
 * every node. Each node stores its centre, half side length and a value of type T.
 */
using UnityEngine;

public class QuadTreeNode<T>
{
    public float X;
    public float Y;
    /// <summary>
    /// Half the side length. Children get half of this value, and their centres are offset from
    /// this node's centre by that same amount.
    /// </summary>
    public float halfWidth;
    public QuadTreeNode<T> EN;
    public QuadTreeNode<T> WN;
    public QuadTreeNode<T> ES;
    public QuadTreeNode<T> WS;
    internal T Value;

    internal QuadTreeNode(float x, float y, float halfWidth, T value)
    {
        X = x;
        Y = y;
        this.halfWidth = halfWidth;
        Value = value;
    }
}

public class QuadTree<T>
{
    public delegate void enumHandler(QuadTreeNode<T> node);
    public event enumHandler EnumEvent;

    public QuadTreeNode<T> Root;

    public void CreateTree(float x, float y, float halfWidth, int stopDepth)
    {
        // Replaces any existing tree. stopDepth 0 gives one node, and each further level
        // multiplies the leaves by four, so depth 2 gives 16 leaves and 21 nodes. Every value
        // starts as default(T).
        Root = createNode(Root, x, y, halfWidth, stopDepth, default(T));

    }

    public QuadTreeNode<T> Search(float x, float y)
    {
        return searchNode(Root, x, y);
    }

    public void EnumTree()
    {
        enumGrid(Root);
    }

    private QuadTreeNode<T> createNode(QuadTreeNode<T> current, float x, float y, float halfWidth, int stopDepth, T value)
    {
        // A negative depth marks the level below the leaves. The current argument is overwritten,
        // so its incoming value has no effect.
        if (stopDepth < 0)
        {
            return null;
        }

        current = new QuadTreeNode<T>(x, y, halfWidth, value);

        // Example: a node at (0,0) with halfWidth 8 gets children centred at (±4, ±4) with
        // halfWidth 4.
        float half = halfWidth * 0.5f;
        float x1 = x - half;
        float y1 = y + half;
        current.WN = createNode(current.WN, x1, y1, half, stopDepth - 1, default(T));
        float x2 = x + half;
        float y2 = y + half;
        current.EN = createNode(current.EN, x2, y2, half, stopDepth - 1, default(T));
        float x3 = x - half;
        float y3 = y - half;
        current.WS = createNode(current.WS, x3, y3, half, stopDepth - 1, default(T));
        float x4 = x + half;
        float y4 = y - half;
        current.ES = createNode(current.ES, x4, y4, half, stopDepth - 1, default(T));
        return current;
    }



    /// <summary>
    /// Walks toward the quadrant holding x, y and returns the leaf it reaches. A point on a centre
    /// line goes to the higher side (E or N).
    /// </summary>
    private QuadTreeNode<T> searchNode(QuadTreeNode<T> current, float x, float y)
    {
        // There is no bounds check, so a point outside the root square still ends at a border leaf
        // on the point's side.
        if (current != null)
        {
            // A null WN marks a leaf, because createNode builds all four children or none.
            if (current.WN == null)
            {
                return current;
            }
            else if (current.X > x)
            {
                if (current.Y > y)
                {
                    return searchNode(current.WS, x, y);
                }
                else
                {
                    return searchNode(current.WN, x, y);
                }
            }
            else
            {
                if (current.Y > y)
                {
                    return searchNode(current.ES, x, y);
                }
                else
                {
                    return searchNode(current.EN, x, y);
                }
            }
        }
        return null;
    }

    private void enumGrid(QuadTreeNode<T> current)
    {
        if (current != null)
        {
            // Preorder walk: each node is reported before its WN, EN, WS and ES children.
            if (EnumEvent != null)
            {
                EnumEvent(current);
            }
            enumGrid(current.WN);
            enumGrid(current.EN);
            enumGrid(current.WS);
            enumGrid(current.ES);
        }
    }
}
