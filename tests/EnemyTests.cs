/*
 * Plays enemy turns through the input host and checks them cell by cell. Each test places the
 * player and enemies by grid cell, advances turns with arrow-key presses (mostly through Wait),
 * and compares positions, hit points, score, UI bars, sprite colours and per-turn sequences
 * against fixed numbers. Most checks count exact turns, so adding or removing a Wait shifts every
 * later expectation.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class EnemyTests : GameTest
{
    /// <summary>
    /// One turn with the player bumping the left wall.
    /// </summary>
    static void Wait()
    {
        Host.Press(KeyCode.LeftArrow);
    }

    [Fact]
    public void PlayerAttackShowsTheBarAndAKillScoresByRank()
    {
        Arena();
        Place(Player, 5, 5);
        var slime = Enemy<Slime>("Slime", 6, 5);
        // Pressing into the slime's cell attacks it instead of moving, which is why the player is
        // still at (5,5) afterwards.
        Host.Press(KeyCode.RightArrow);
        var hpbar = slime.GetComponentInChildren<UnityEngine.UI.Image>();
        Assert.Equal(20, slime.GetStatus().Hp);
        // 20 HP with the bar at 2/3 means a maximum of 30, so the first hit took 10.
        Assert.Equal(2f / 3, hpbar.fillAmount, 3);
        Assert.True(hpbar.gameObject.activeInHierarchy);
        Assert.Equal(Cell(5, 5), Player.pos);
        Frames(180);
        Assert.False(hpbar.gameObject.activeInHierarchy);
        Host.Press(KeyCode.RightArrow);
        Host.Press(KeyCode.RightArrow);
        // A destroyed slime compares equal to null through the engine's Object operator, so either
        // removal or deactivation passes.
        Assert.True(slime == null || !slime.gameObject.activeSelf);
        Assert.InRange(Game.data.Score, 90, 110);
        var left = Game.Level.FindActorByPos(Cell(6, 5));
        // A kill may leave a SlimeTrapItem in the slime's cell; the cell type must agree with
        // whichever happened.
        Assert.True(left == null || left.name == "SlimeTrapItem");
        Assert.Equal(left == null ? CellType.None : CellType.Item, Game.Level.GetType(Cell(6, 5)));
    }

    [Fact]
    public void PathGoesAroundWallsOrIsEmpty()
    {
        Arena();
        for (int y = 1; y < 14; y++)
            Game.Level.SetBuffer(Cell(7, y), CellType.Wall);
        var astar = Enemy<Slime>("Slime", 3, 3).GetComponent<AStar>();
        astar.PathFinding(Cell(3, 3), Cell(11, 3));
        var path = astar.FinalNodeList;
        // Walls at x = 7 for y 1..13 force the route through y = 14: 11 steps down, 8 across and
        // 11 up make 30 moves, so 31 nodes counting both ends.
        Assert.Equal(31, path.Count);
        Assert.Equal((3, 3), (path[0].x, path[0].y));
        Assert.Equal((11, 3), (path[30].x, path[30].y));
        for (int i = 1; i < path.Count; i++)
        {
            // Each step changes x or y by exactly one, so no diagonal moves.
            Assert.Equal(1, Mathf.Abs(path[i].x - path[i - 1].x) + Mathf.Abs(path[i].y - path[i - 1].y));
            Assert.NotEqual(CellType.Wall, Game.Level.GetType(Cell(path[i].x, path[i].y)));
        }
        Game.Level.SetBuffer(Cell(7, 14), CellType.Wall);
        astar.PathFinding(Cell(3, 3), Cell(11, 3));
        // Closing (7,14) leaves no route, and an empty FinalNodeList is how that is reported.
        Assert.Empty(astar.FinalNodeList);
    }

    [Fact]
    public void SlimeActsEveryOtherTurnWithinItsTraceDistance()
    {
        Arena();
        Place(Player, 1, 1);
        var slime = Enemy<Slime>("Slime", 1, 4);
        var far = Enemy<Slime>("Slime", 6, 1);
        var seen = new List<Vector3>();
        for (int i = 0; i < 4; i++)
        {
            Wait();
            seen.Add(slime.pos);
        }
        // The slime moves on the first and third turns only, stepping from (1,4) toward the player
        // at (1,1).
        Assert.Equal(new[] { Cell(1, 3), Cell(1, 3), Cell(1, 2), Cell(1, 2) }, seen);
        Assert.Equal(100, Player.GetStatus().Hp);
        Wait();
        // At (1,2) it is next to the player, and the fifth turn hits for 5.
        Assert.Equal(95, Player.GetStatus().Hp);
        // The slime at (6,1) never moves in these five turns.
        Assert.Equal(Cell(6, 1), far.pos);
    }

    [Fact]
    public void SpaiderChasesElseWandersLayingWebsAfterTenTurnsThenEveryFive()
    {
        Arena();
        Place(Player, 1, 1);
        var chaser = Enemy<Spaider>("Spaider", 1, 5);
        Wait();
        Assert.Equal(Cell(1, 4), chaser.pos);
        chaser.Damaged(new Status(0, 0, 100));

        var room = new Area(new Vector2Int(8, 8), 6, 6, 0);
        room.room = new Room(new Vector2Int(8, 8), 6, 6);
        Game.Level.AreaList = new List<Area> { room };
        var spaider = Enemy<Spaider>("Spaider", 10, 10);
        Said();
        var laid = new List<int>();
        for (int turn = 1; turn <= 15; turn++)
        {
            PressUntil(KeyCode.LeftArrow, () => Game.GetState() == GameManager.State.eInputWating);
            int webs = Count(CellType.Trap);
            // Counting trap cells around one frame ties each new web to the turn just begun; laid
            // = {10, 15} means the first web on turn 10, then one every five turns.
            Engine.Frame();
            if (Count(CellType.Trap) > webs)
                laid.Add(turn);
            Host.RunUntilAwaited();
        }
        Assert.Equal(new[] { 10, 15 }, laid);
        Assert.DoesNotContain("FootStep1", Said());

        spaider.Damaged(new Status(0, 0, 100));
        room.room = new Room(new Vector2Int(3, 12), 1, 1);
        Item("Bread", 2, 12);
        var stuck = Enemy<Spaider>("Spaider", 1, 12);
        for (int turn = 1; turn <= 10; turn++)
            Wait();
        // With the wall at (0,12) and the Bread at (2,12) beside it, the spaider stays at (1,12)
        // for all ten turns.
        Assert.Equal(Cell(1, 12), stuck.pos);
        Assert.Equal(CellType.Wall, Game.Level.GetType(Cell(0, 12)));
    }

    [Fact]
    public void TurtleHidesThreeTurnsUnhurtAndAttacksEverySecondTurnWhenOut()
    {
        Arena();
        Place(Player, 1, 1);
        var turtle = Enemy<Turtle>("Turtle", 2, 1);
        var render = turtle.GetComponentInChildren<SpriteRenderer>();
        Assert.Equal(0.2f, render.color.r);
        turtle.Damaged(new Status(0, 0, 10));
        // Starting hidden (red 0.2), the turtle is at 60 after this hit; the same hit at 601, once
        // it is out, takes the full 10.
        Assert.Equal(60, turtle.GetStatus().Hp);
        var hidden = new List<bool>();
        var hurt = new List<bool>();
        for (int i = 0; i < 16; i++)
        {
            int hp = Player.GetStatus().Hp;
            Wait();
            hidden.Add(render.color.r < 1);
            hurt.Add(Player.GetStatus().Hp < hp);
        }
        int appear = hidden.IndexOf(false);
        Assert.InRange(appear, 0, 3);
        var expectHidden = new[] { false, false, false, false, true, true, true, false, false, false, false, true };
        var expectHurt = new[] { false, false, true, false, true, false, false, false, false, true, false, true };
        // From the first turn out, the window reads four turns out, three hidden, four out, then
        // hidden again; hits land on the third turn out and on the turn it shows as hidden, two
        // turns apart.
        Assert.Equal(expectHidden, hidden.GetRange(appear, 12));
        Assert.Equal(expectHurt, hurt.GetRange(appear, 12));
        // Waiting until the red channel is back to 1 makes the last hit land while the turtle is
        // out.
        while (render.color.r < 1)
            Wait();
        turtle.Damaged(new Status(0, 0, 10));
        Assert.Equal(50, turtle.GetStatus().Hp);
    }

    [Fact]
    public void WormAppearsNearChasesAttacksEveryThirdTurnAndHides()
    {
        Arena();
        Place(Player, 1, 1);
        var worm = Enemy<Worm>("Worm", 7, 1);
        var render = worm.GetComponentInChildren<SpriteRenderer>();
        Wait();
        // Six cells away, the worm stays invisible (alpha 0).
        Assert.Equal(0, render.color.a);
        Place(worm, 3, 1);
        Wait();
        Assert.Equal(1, render.color.a);
        // Placed two cells away, it shows itself but does not move that turn; on the next turn it
        // steps next to the player.
        Assert.Equal(Cell(3, 1), worm.pos);
        Wait();
        Assert.Equal(Cell(2, 1), worm.pos);
        var hurt = new List<bool>();
        for (int i = 0; i < 6; i++)
        {
            int hp = Player.GetStatus().Hp;
            Wait();
            hurt.Add(Player.GetStatus().Hp < hp);
        }
        Assert.Equal(new[] { false, false, true, false, false, true }, hurt);
        // Hits come on every third turn, and the two hits take 24 in all, from 100 to 76.
        Assert.Equal(76, Player.GetStatus().Hp);
        Place(Player, 10, 10);
        Wait();
        // With the player moved far away, the worm hides again.
        Assert.Equal(0, render.color.a);
    }

    [Fact]
    public void EnemyAttackTakesThePlayersHpAndTheBarFollows()
    {
        Arena();
        Place(Player, 1, 1);
        var spaider = Enemy<Spaider>("Spaider", 2, 1);
        Said();
        Wait();
        // A spaider next to the player hits for 8, and the HP text and bar follow: 92/100 and
        // 0.92.
        Assert.Equal(92, Player.GetStatus().Hp);
        Assert.Equal("92/100", UI.txt_pHp.text);
        Assert.Equal(0.92f, UI.img_pHp.fillAmount, 3);
        Assert.Contains("♪ Hit", Said());
        Assert.Equal(Cell(2, 1), spaider.pos);
    }

    [Fact]
    public void FloorsSpawnTheComputedEnemiesAndTheKeyFromFloor21()
    {
        for (int floor = 1; floor <= 21; floor++)
        {
            int d = 0;
            int all = 0;
            bool key = false;
            for (int x = 0; x < LevelGenerator.LEVEL_WIDTH; x++)
            {
                for (int y = 0; y < LevelGenerator.LEVEL_HEIGHT; y++)
                {
                    var actor = Game.Level.FindActorByPos(Cell(x, y));
                    if (actor is Enemy e)
                    {
                        all++;
                        // global:: selects the Enemy type, since plain Enemy here binds to the
                        // inherited Enemy<T> helper.
                        if (e.Rank == global::Enemy.eRank.D)
                            d++;
                    }
                    key |= actor is MagicKey;
                }
            }
            // For example, on floor 12 dMax = max(min(2,6)-1, 1) = 1 and rMax = max(min(2,3)-1, 1)
            // = 1, so d is 1..2 and all is exactly 2; floors 1 to 4 allow no enemies.
            int dMax = floor < 2 ? 0 : System.Math.Max(System.Math.Min(floor / 5, 6) - 1, floor >= 5 ? 1 : 0);
            int rMax = floor <= 3 ? 0 : System.Math.Max(System.Math.Min(floor / 5, 3) - 1, floor >= 5 ? 1 : 0);
            int dMin = floor >= 5 ? 1 : 0;
            Assert.InRange(d, dMin, dMax + rMax);
            // From floor 5 on, at least two enemies are expected, at least one of them of rank D.
            Assert.InRange(all, dMin + (floor >= 5 && floor > 3 ? 1 : 0), dMax + rMax);
            // A MagicKey is expected only on floor 21.
            Assert.Equal(floor > 20, key);
            Game.NextFloor();
            Host.RunUntilAwaited();
        }
    }
}
