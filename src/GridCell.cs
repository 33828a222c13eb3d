/*
 * Immutable grid coordinate pair that serves as a value key, with equality on both coordinates and
 * a hash of x times 10000 plus y.
 */
using UnityEngine;

public struct GridCell
{
    int coordx;
    int coordy;

    public GridCell(int x, int y)
    {
        coordx = x;
        coordy = y;
    }

    public int X { get { return coordx; } }
    public int Y { get { return coordy; } }

    public override int GetHashCode()
    {
        // For example, (3, 7) hashes to 30007.
        return coordx * 10000 + coordy;
    }

    public override bool Equals(object obj)
    {
        if (obj is GridCell)
        {
            GridCell c = (GridCell)obj;
            return c.coordx == coordx && c.coordy == coordy;
        }
        return false;
    }
}
