/*
 * Base fixture for every test class. Its constructor resets the engine, fixes the level at 16 by
 * 16, sends console output into a writer, starts the host and, by default, issues "start", so each
 * test begins on a fresh floor. The static helpers then reshape that floor into a walled arena,
 * place actors and spawn enemies or items, and drive play by frames or key presses. Said reads and
 * empties the captured output between steps. Parallel runs are disabled because all of this state
 * is static and shared.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as example/ does: scene 0, then Start, with the speaker's lines kept.
/// </summary>
public abstract class GameTest
{
    /// <summary>
    /// Everything written through Console lands here once the constructor redirects it; Said drains
    /// it.
    /// </summary>
    protected StringWriter output = new StringWriter();

    protected GameTest(bool start = true, bool areaView = false)
    {
        Engine.Reset();
        // The sizes are set before the host starts, so the first floor is built at 16 by 16, which
        // the tests hard-code.
        LevelGenerator.LEVEL_WIDTH = 16;
        LevelGenerator.LEVEL_HEIGHT = 16;
        Console.SetOut(output);
        Host.Start(areaView);
        if (start)
            Host.Command("start");
    }

    protected static GameManager Game { get => GameManager.instance; }
    protected static Player Player { get => Game.GetPlayer(); }
    protected static UIManager UI { get => Game.UI; }

    protected static Vector3 Cell(int x, int y)
    {
        // The z coordinate stays zero, so the same value serves both as a logical position and as
        // a transform position.
        return new Vector3(x, y);
    }

    /// <summary>
    /// Takes every actor off the map and leaves open floor inside a wall border.
    /// </summary>
    protected static void Arena()
    {
        Game.Level.AllDeleteActor();
        for (int y = 0; y < LevelGenerator.LEVEL_HEIGHT; y++)
        {
            for (int x = 0; x < LevelGenerator.LEVEL_WIDTH; x++)
            {
                // With width 16, columns 0 and 15 and rows 0 and 15 become wall, leaving an open
                // 14 by 14 interior from 1 to 14.
                bool edge = x == 0 || y == 0 || x == LevelGenerator.LEVEL_WIDTH - 1 || y == LevelGenerator.LEVEL_HEIGHT - 1;
                Game.Level.SetBuffer(Cell(x, y), edge ? CellType.Wall : CellType.None);
            }
        }
    }

    protected static void Place(Actor actor, int x, int y)
    {
        // The old cell is cleared before moving; otherwise it would keep the actor's marker. Both
        // the logical position and the transform are set because tests compare both.
        Game.Level.SetBuffer(actor.pos, CellType.None);
        actor.SetPos(Cell(x, y));
        actor.transform.position = Cell(x, y);
        Game.Level.SetActor(actor);
    }

    protected static T Enemy<T>(string name, int x, int y) where T : Enemy
    {
        // Spawns a new copy of the named prefab at the cell and then registers it on the level.
        var enemy = UnityEngine.Object.Instantiate(Scenes.Prefabs[name], Cell(x, y), Quaternion.identity).GetComponent<T>();
        Game.PutEnemy(enemy, Cell(x, y));
        return enemy;
    }

    protected static void Item(string name, int x, int y)
    {
        Game.PutItem(Scenes.Prefabs[name].GetComponent<Item>(), Cell(x, y));
    }

    protected static void Frames(int n)
    {
        for (int i = 0; i < n; i++)
            Engine.Frame();
    }

    /// <summary>
    /// Presses a key as the host does, then runs frames until the predicate holds.
    /// </summary>
    protected static void PressUntil(KeyCode key, Func<bool> until)
    {
        Host.Hold(key);
        // The key is held and frames run until the predicate is true, so the caller chooses where
        // in the turn to stop.
        Host.RunUntil(until);
    }

    protected static int Count(CellType type)
    {
        int n = 0;
        foreach (var cell in Game.Level.Buffer)
        {
            if (cell == type)
                n++;
        }
        return n;
    }

    protected string Said()
    {
        var text = output.ToString();
        // Clearing after reading means each call returns only what was written since the previous
        // call, so a bare Said() discards earlier lines.
        output.GetStringBuilder().Clear();
        return text;
    }
}
