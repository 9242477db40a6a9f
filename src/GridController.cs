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
    static int minX, minY, countX, countY;
    static int[] walls; // per cell: 0 not looked at yet, 1 free, 2 wall

    public static List<Vector3> GetLisPosMove(Vector3 start, Vector3 end)
    {
        if (MyLib.GetTypeOnPosition<Wall>(end) != null)
            return null;
        Bounds bounds = new Bounds(start, Vector3.zero);
        GameObject background = GameObject.FindGameObjectWithTag("Background");
        if (background != null && background.GetComponent<Collider2D>() != null)
            bounds = background.GetComponent<Collider2D>().bounds;
        minX = ToCell(Mathf.Min(Mathf.Min(start.x, end.x) - margin, bounds.min.x));
        minY = ToCell(Mathf.Min(Mathf.Min(start.y, end.y) - margin, bounds.min.y));
        countX = ToCell(Mathf.Max(Mathf.Max(start.x, end.x) + margin, bounds.max.x)) - minX + 1;
        countY = ToCell(Mathf.Max(Mathf.Max(start.y, end.y) + margin, bounds.max.y)) - minY + 1;
        walls = new int[countX * countY];
        int from = (ToCell(start.y) - minY) * countX + ToCell(start.x) - minX;
        int toX = ToCell(end.x) - minX, toY = ToCell(end.y) - minY;
        // Per cell: cost from the start, that cost plus the distance left, the cell before it, and
        // 0 not reached yet, 1 open, 2 done.
        float[] cost = new float[walls.Length], score = new float[walls.Length];
        int[] cameFrom = new int[walls.Length], state = new int[walls.Length];
        cameFrom[from] = from;
        List<int> open = new List<int>();
        open.Add(from);
        while (open.Count > 0)
        {
            int cell = open[0];
            for (int i = 1; i < open.Count; i++)
                if (score[open[i]] < score[cell])
                    cell = open[i];
            open.Remove(cell);
            state[cell] = 2;
            int x = cell % countX, y = cell / countX;
            if (x == toX && y == toY)
            {
                end.z = end.y;
                List<Vector3> path = new List<Vector3>();
                path.Add(end);
                for (cell = cameFrom[cell]; cell != from; cell = cameFrom[cell])
                    path.Insert(0, ToPosition(cell % countX, cell / countX));
                return path;
            }
            for (int i = 0; i < 9; i++)
            {
                int dx = i / 3 - 1, dy = i % 3 - 1, next = cell + dy * countX + dx;
                // A diagonal step may not cut the corner of a wall.
                if ((dx == 0 && dy == 0) || IsBlocked(x + dx, y + dy) || state[next] == 2
                    || (dx != 0 && dy != 0 && (IsBlocked(x + dx, y) || IsBlocked(x, y + dy))))
                    continue;
                float g = cost[cell] + (dx != 0 && dy != 0 ? 1.414f : 1f);
                if (state[next] == 1 && g >= cost[next])
                    continue;
                if (state[next] == 0)
                    open.Add(next);
                state[next] = 1;
                cost[next] = g;
                cameFrom[next] = cell;
                score[next] = g + Mathf.Sqrt(Mathf.Pow(x + dx - toX, 2) + Mathf.Pow(y + dy - toY, 2));
            }
        }
        return null;
    }

    static bool IsBlocked(int x, int y)
    {
        if (x < 0 || x >= countX || y < 0 || y >= countY)
            return true;
        if (walls[y * countX + x] == 0)
            walls[y * countX + x] = MyLib.GetTypeOnPosition<Wall>(ToPosition(x, y)) != null ? 2 : 1;
        return walls[y * countX + x] == 2;
    }

    static int ToCell(float value)
    {
        return Mathf.RoundToInt(value / sizeCell);
    }

    static Vector3 ToPosition(int x, int y)
    {
        return new Vector3((minX + x) * sizeCell, (minY + y) * sizeCell, (minY + y) * sizeCell);
    }
}
