using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The path a hero walks: an A* search over a grid of cells sizeCell apart, round the cells that a
/// Wall collider covers, inside the background (or the box of the two points with a margin).
/// Returns the cell centres after the start, the last one replaced by the end itself; null when
/// the end lies in a wall or no path reaches it.
/// </summary>
public class GridController
{
    const float sizeCell = 0.2f;
    const float margin = 2f;

    public static List<Vector3> GetLisPosMove(Vector3 start, Vector3 end)
    {
        if (IsWall(end))
            return null;
        float minX = Mathf.Min(start.x, end.x) - margin, maxX = Mathf.Max(start.x, end.x) + margin;
        float minY = Mathf.Min(start.y, end.y) - margin, maxY = Mathf.Max(start.y, end.y) + margin;
        GameObject background = GameObject.FindGameObjectWithTag("Background");
        if (background != null && background.GetComponent<Collider2D>() != null)
        {
            Bounds bounds = background.GetComponent<Collider2D>().bounds;
            minX = Mathf.Min(minX, bounds.min.x); maxX = Mathf.Max(maxX, bounds.max.x);
            minY = Mathf.Min(minY, bounds.min.y); maxY = Mathf.Max(maxY, bounds.max.y);
        }
        (int, int) from = ToCell(start), to = ToCell(end);
        (int, int) low = ToCell(new Vector3(minX, minY)), high = ToCell(new Vector3(maxX, maxY));
        Dictionary<(int, int), bool> walls = new Dictionary<(int, int), bool>();
        System.Func<(int, int), bool> blocked = cell =>
        {
            if (cell.Item1 < low.Item1 || cell.Item1 > high.Item1 || cell.Item2 < low.Item2 || cell.Item2 > high.Item2)
                return true;
            if (!walls.TryGetValue(cell, out bool wall))
                walls[cell] = wall = IsWall(ToPosition(cell));
            return wall;
        };
        Dictionary<(int, int), float> cost = new Dictionary<(int, int), float> { [from] = 0 };
        Dictionary<(int, int), (int, int)> cameFrom = new Dictionary<(int, int), (int, int)>();
        HashSet<(int, int)> closed = new HashSet<(int, int)>();
        PriorityQueue<(int, int), float> open = new PriorityQueue<(int, int), float>();
        open.Enqueue(from, 0);
        while (open.Count > 0)
        {
            (int, int) cell = open.Dequeue();
            if (cell == to)
            {
                List<Vector3> path = new List<Vector3>();
                for ((int, int) c = to; c != from; c = cameFrom[c])
                    path.Insert(0, ToPosition(c));
                end.z = end.y;
                if (path.Count == 0)
                    path.Add(end);
                path[path.Count - 1] = end;
                return path;
            }
            if (!closed.Add(cell))
                continue;
            for (int dx = -1; dx <= 1; dx++)
            {
                for (int dy = -1; dy <= 1; dy++)
                {
                    (int, int) next = (cell.Item1 + dx, cell.Item2 + dy);
                    if ((dx == 0 && dy == 0) || closed.Contains(next) || blocked(next))
                        continue;
                    // A diagonal step may not cut the corner of a wall.
                    if (dx != 0 && dy != 0 && (blocked((cell.Item1 + dx, cell.Item2)) || blocked((cell.Item1, cell.Item2 + dy))))
                        continue;
                    float g = cost[cell] + (dx != 0 && dy != 0 ? 1.414f : 1f);
                    if (!cost.TryGetValue(next, out float old) || g < old)
                    {
                        cost[next] = g;
                        cameFrom[next] = cell;
                        open.Enqueue(next, g + Mathf.Sqrt(Mathf.Pow(next.Item1 - to.Item1, 2) + Mathf.Pow(next.Item2 - to.Item2, 2)));
                    }
                }
            }
        }
        return null;
    }

    static bool IsWall(Vector3 position)
    {
        return MyLib.GetTypeOnPosition<Wall>(position) != null;
    }

    static (int, int) ToCell(Vector3 position)
    {
        return (Mathf.RoundToInt(position.x / sizeCell), Mathf.RoundToInt(position.y / sizeCell));
    }

    static Vector3 ToPosition((int, int) cell)
    {
        return new Vector3(cell.Item1 * sizeCell, cell.Item2 * sizeCell, cell.Item2 * sizeCell);
    }
}
