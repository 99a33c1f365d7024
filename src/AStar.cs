/*
 * Finds a shortest four-way route across the level grid with A*. Each Node holds a cell, its cost
 * from the start (G), a Manhattan-distance estimate to the target (H) and a parent link.
 * PathFinding reads the grid from GameManager.instance.Level.Buffer, expands the open node with
 * the lowest F, and walks parent links back from the target. The result goes into FinalNodeList,
 * which callers read after the call returns.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 経路探索のノード
/// </summary>
public class Node
{
    public int x;
    public int y;
    // スタートからのコスト
    public int G;
    // ターゲットまでの推定コスト
    public int H;
    public Node parent;

    public Node(int x, int y)
    {
        this.x = x;
        this.y = y;
    }

    public int F { get => G + H; }
}

/// <summary>
/// Finds the shortest way between two cells of the current level by A*, in four directions; walls
/// block and every other cell is open.
/// </summary>
public class AStar : MonoBehaviour
{
    /// <summary>
    /// The way from the start cell to the target cell, both included; empty when none leads there.
    /// </summary>
    public List<Node> FinalNodeList = new List<Node>();

    Vector2Int[] dir = new Vector2Int[]
    {
        Vector2Int.up,
        Vector2Int.right,
        Vector2Int.down,
        Vector2Int.left
    };

    public void PathFinding(Vector3 start, Vector3 target)
    {
        // A fresh list means a failed search leaves the list empty rather than holding the
        // previous route.
        FinalNodeList = new List<Node>();
        CellType[,] buffer = GameManager.instance.Level.Buffer;
        int width = LevelGenerator.LEVEL_WIDTH;
        int height = LevelGenerator.LEVEL_HEIGHT;
        // The cast truncates toward zero, so a position of (3.7, 2.2) becomes cell (3, 2).
        int sx = (int)start.x;
        int sy = (int)start.y;
        int tx = (int)target.x;
        int ty = (int)target.y;
        if (!IsOpen(buffer, sx, sy, width, height) || !IsOpen(buffer, tx, ty, width, height))
        {
            return;
        }

        // Both arrays are indexed [y, x], the same order as the buffer.
        Node[,] nodes = new Node[height, width];
        bool[,] closed = new bool[height, width];
        List<Node> openList = new List<Node>();

        Node startNode = new Node(sx, sy);
        startNode.H = Mathf.Abs(tx - sx) + Mathf.Abs(ty - sy);
        nodes[sy, sx] = startNode;
        openList.Add(startNode);

        while (openList.Count > 0)
        {
            // F が最小のノードを選ぶ、同じなら H が小さい方
            Node current = openList[0];
            foreach (var n in openList)
            {
                // Ties on F go to the smaller H. For example, F 6 with H 2 is chosen over F 6 with
                // H 4, which favours nodes nearer the target.
                if (n.F < current.F || (n.F == current.F && n.H < current.H))
                {
                    current = n;
                }
            }
            openList.Remove(current);
            closed[current.y, current.x] = true;

            if (current.x == tx && current.y == ty)
            {
                // ターゲットから親をたどってスタートまで戻る
                for (Node n = current; n != null; n = n.parent)
                {
                    // Inserting at the front turns the target-to-start walk into start-to-target
                    // order. The loop ends at the start node, whose parent is null.
                    FinalNodeList.Insert(0, n);
                }
                return;
            }

            foreach (var d in dir)
            {
                int nx = current.x + d.x;
                int ny = current.y + d.y;
                if (!IsOpen(buffer, nx, ny, width, height) || closed[ny, nx])
                {
                    continue;
                }

                Node next = nodes[ny, nx];
                if (next == null)
                {
                    next = new Node(nx, ny);
                    // A first-seen cell starts at int.MaxValue, so the check below always sets its
                    // real G and parent.
                    next.G = int.MaxValue;
                    next.H = Mathf.Abs(tx - nx) + Mathf.Abs(ty - ny);
                    nodes[ny, nx] = next;
                    openList.Add(next);
                }
                if (current.G + 1 < next.G)
                {
                    next.G = current.G + 1;
                    next.parent = current;
                }
            }
        }
    }

    /// <summary>
    /// Inside the level and not a wall.
    /// </summary>
    bool IsOpen(CellType[,] buffer, int x, int y, int width, int height)
    {
        // The bounds tests come first, and short-circuiting keeps the buffer from being indexed
        // out of range.
        return x >= 0 && x < width && y >= 0 && y < height && buffer[y, x] != CellType.Wall;
    }
}
