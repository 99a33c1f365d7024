/*
 * Rule checks that call Status, PlayData, Item and LevelGenerator directly instead of through key
 * presses. They cover clamping, rating odds, rolled value ranges and the shape of generated
 * floors. They also test the bounds check of the non-public BufferSetting, which is invoked by
 * reflection.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class RuleTests : GameTest
{
    [Fact]
    public void StatusAndPlayDataClamp()
    {
        // The arguments run max HP, HP, attack, as the clamp of 80 HP to a new max of 50 shows.
        // Attack floors at 0, and AddStatus raises both max HP and HP: 50 + 30 = 80.
        var status = new Status(100, 100, 10);
        status.Hp += 50;
        Assert.Equal(100, status.Hp);
        status.Hp -= 150;
        Assert.Equal(0, status.Hp);
        Assert.True(status.isDead);
        status = new Status(100, 80, 10);
        status.MaxHp = 50;
        Assert.Equal(50, status.Hp);
        status.Attack -= 20;
        Assert.Equal(0, status.Attack);
        status.AddStatus(new Status(30, 30, 0));
        Assert.Equal(80, status.Hp);

        // Hunger clamps to its maximum, lowering the maximum pulls hunger down with it, and
        // reaching 0 sets isGameOver.
        var data = new PlayData(0, 100, 100);
        data.Hungry += 10;
        Assert.Equal(100, data.Hungry);
        data.MaxHungry = 60;
        Assert.Equal(60, data.Hungry);
        data.Hungry -= 100;
        Assert.Equal(0, data.Hungry);
        Assert.True(data.isGameOver);
    }

    [Fact]
    public void RatingsFollowTheirOddsAndValuesTheirInclusiveRanges()
    {
        var counts = new int[4];
        int rare = 0;
        for (int i = 0; i < 20000; i++)
        {
            counts[(int)global::Item.GetRatingOnProbability()]++;
            if (global::Item.GetProbabilityOnRating(ItemRating.Rare))
                rare++;
        }
        // The expected counts over 20000 draws are 8000, 6000, 4000 and 2000, that is 40, 30, 20
        // and 10 percent. The rare check expects about 30 percent.
        Assert.InRange(counts[0], 7600, 8400);
        Assert.InRange(counts[1], 5600, 6400);
        Assert.InRange(counts[2], 3600, 4400);
        Assert.InRange(counts[3], 1700, 2300);
        Assert.InRange(rare, 5600, 6400);

        var crown = Scenes.Prefabs["Crown"].GetComponent<UseItem>().Value;
        var bread = Scenes.Prefabs["Bread"].GetComponent<UseItem>().Value;
        var attacks = new HashSet<int>();
        var hungers = new List<int>();
        for (int i = 0; i < 3000; i++)
        {
            // Each read of Value rolls anew. The 3000 reads must hit every value of the inclusive
            // ranges: attack 1 to 3, hunger 20 to 30.
            attacks.Add(crown.status.Attack);
            hungers.Add(bread.data.Hungry);
        }
        Assert.Equal(new HashSet<int> { 1, 2, 3 }, attacks);
        Assert.Equal(20, hungers.Min());
        Assert.Equal(30, hungers.Max());
    }

    [Fact]
    public void GeneratedFloorsHaveNoDeadEndAndAreConnected()
    {
        var level = Game.Level;
        var dirs = new[] { Vector2Int.up, Vector2Int.down, Vector2Int.left, Vector2Int.right };
        for (int n = 0; n < 30; n++)
        {
            // Each regenerated floor is checked so that no open cell has three or four wall or
            // off-map neighbours. A flood fill from the first open cell must also reach every open
            // cell.
            level.GeneratorLevel();
            var open = new List<Vector2Int>();
            for (int y = 0; y < 16; y++)
            {
                for (int x = 0; x < 16; x++)
                {
                    if (level.Buffer[y, x] == CellType.Wall)
                        continue;
                    open.Add(new Vector2Int(x, y));
                    int walls = 0;
                    foreach (var d in dirs)
                    {
                        var next = new Vector2Int(x, y) + d;
                        if (next.x < 0 || next.x >= 16 || next.y < 0 || next.y >= 16 || level.Buffer[next.y, next.x] == CellType.Wall)
                            walls++;
                    }
                    Assert.True(walls < 3);
                }
            }
            var reached = new HashSet<(int, int)> { (open[0].x, open[0].y) };
            var queue = new Queue<Vector2Int>(new[] { open[0] });
            while (queue.Count > 0)
            {
                var c = queue.Dequeue();
                foreach (var d in dirs)
                {
                    var next = c + d;
                    // The fill indexes neighbours without bounds checks, which holds only because
                    // every generated floor keeps a solid wall border.
                    if (level.Buffer[next.y, next.x] != CellType.Wall && reached.Add((next.x, next.y)))
                        queue.Enqueue(next);
                }
            }
            Assert.Equal(open.Count, reached.Count);
        }
    }

    [Fact]
    public void BufferSettingRejectsARectangleOffTheMap()
    {
        var set = typeof(LevelGenerator).GetMethod("BufferSetting", BindingFlags.Instance | BindingFlags.NonPublic);
        Arena();
        // At x 14 with width 3 the rectangle reaches x 16, off the map, and is rejected whole
        // rather than clipped; so is x -1.
        set.Invoke(Game.Level, new object[] { 14, 3, 3, 1, CellType.Trap });
        set.Invoke(Game.Level, new object[] { -1, 3, 2, 1, CellType.Trap });
        Assert.Equal(0, Count(CellType.Trap));
        // Columns 13 to 15 by rows 3 and 4 give 6 cells. These fit on the map, including the
        // border column, so they are all written.
        set.Invoke(Game.Level, new object[] { 13, 3, 3, 2, CellType.Trap });
        Assert.Equal(6, Count(CellType.Trap));
    }
}
