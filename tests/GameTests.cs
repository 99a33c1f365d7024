/*
 * End-to-end checks that drive the game through host key presses and commands. They inspect the
 * map buffer, actor positions, UI text and the printed sound lines of the form "♪ name number".
 * Most tests first use Arena and Place to fix a known layout, then press a key and let the host
 * run until it awaits input again. A turn passes through item, enemy and player phases, each going
 * Excuting, Preparing, then waiting. DebugTests reuses the fixture with area view switched on.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class GameTests : GameTest
{
    [Fact]
    public void FloorHasRoomsInAreasWithActorsOnRoomCells()
    {
        var level = Game.Level;
        Assert.InRange(level.AreaList.Count, 2, 4);
        var roomCells = new HashSet<Vector3>();
        foreach (var area in level.AreaList)
        {
            Assert.True(area.width >= Area.AREA_SIZE_MIN && area.height >= Area.AREA_SIZE_MIN);
            var room = area.room;
            // The comparisons are strict, so every room keeps at least one cell of margin inside
            // its area on each side.
            Assert.True(room.pos.x > area.pos.x && room.pos.x + room.width < area.pos.x + area.width);
            Assert.True(room.pos.y > area.pos.y && room.pos.y + room.height < area.pos.y + area.height);
            for (int x = room.pos.x; x < room.pos.x + room.width; x++)
            {
                for (int y = room.pos.y; y < room.pos.y + room.height; y++)
                {
                    Assert.NotEqual(CellType.Wall, level.GetType(Cell(x, y)));
                    roomCells.Add(Cell(x, y));
                }
            }
        }
        Assert.Equal(1, Count(CellType.Player));
        Assert.Equal(1, Count(CellType.Stairs));
        Assert.InRange(Count(CellType.Item), 2, 4);
        Assert.Equal(0, Count(CellType.Enemy));
        for (int x = 0; x < 16; x++)
        {
            for (int y = 0; y < 16; y++)
            {
                // The > comparison treats every cell type declared after Wall as an occupant, and
                // each occupant must sit on a room cell.
                if (level.GetType(Cell(x, y)) > CellType.Wall)
                    Assert.Contains(Cell(x, y), roomCells);
            }
        }
        // This is the exact status line of a fresh first floor; changing any starting value or the
        // line's format breaks it.
        Assert.Equal("B1 | 점수: 0 | 공복: 100/100 | HP 100/100 | 공격력: 10 | 아이템: -", Host.GameLine());
    }

    [Fact]
    public void TurnRunsItemsThenEnemiesThenThePlayer()
    {
        Arena();
        Place(Player, 5, 5);
        var slime = Enemy<Slime>("Slime", 6, 8);
        var states = new List<GameManager.State>();
        Vector3 playerAtEnemyPhase = Vector3.zero;
        PressUntil(KeyCode.RightArrow, () =>
        {
            var state = Game.GetState();
            // The predicate runs every frame, so a state is recorded only when it differs from the
            // last one. The list therefore holds the sequence of distinct states.
            if (states.Count == 0 || states[states.Count - 1] != state)
            {
                states.Add(state);
                if (state == GameManager.State.eInputWating)
                    playerAtEnemyPhase = Player.transform.position;
            }
            return state == GameManager.State.pInputWaiting;
        });
        // Three phases, each Excuting, Preparing, then waiting: items, then enemies, then the
        // player.
        Assert.Equal(new[]
        {
            GameManager.State.Excuting, GameManager.State.Preparing, GameManager.State.iInputWating,
            GameManager.State.Excuting, GameManager.State.Preparing, GameManager.State.eInputWating,
            GameManager.State.Excuting, GameManager.State.Preparing, GameManager.State.pInputWaiting
        }, states);
        // The player is already on (6,5) when the enemy phase opens, so its move resolves first.
        // The slime then steps one cell from (6,8) to (6,7), toward the player.
        Assert.Equal(Cell(6, 5), playerAtEnemyPhase);
        Assert.Equal(Cell(6, 7), slime.transform.position);
    }

    [Fact]
    public void MoveGlidesOneCellCostsHungerAndStopsAtWalls()
    {
        Arena();
        Place(Player, 5, 5);
        Game.Level.SetBuffer(Cell(7, 5), CellType.Wall);
        Host.RunUntilAwaited();
        Frames(19);
        // Right and Up are pressed in the same frame, but the asserted cell shows only the right
        // move is taken.
        Input.Press(KeyCode.RightArrow);
        Input.Press(KeyCode.UpArrow);
        Engine.Frame();
        Input.Release(KeyCode.RightArrow);
        Input.Release(KeyCode.UpArrow);
        Frames(8);
        // Eight frames into the move the x position is strictly between cells, so the move glides
        // rather than jumps.
        Assert.InRange(Player.transform.position.x, 5.1f, 5.9f);
        Host.RunUntilAwaited();
        Assert.Equal(Cell(6, 5), Player.pos);
        Assert.Equal(Cell(6, 5), Player.transform.position);
        Assert.InRange(Game.data.Hungry, 98, 99);
        Assert.Contains("♪ FootStep0", Said());
        int hungry = Game.data.Hungry;
        // A move into the wall placed at (7,5) leaves both the position and the hunger unchanged.
        Host.Press(KeyCode.RightArrow);
        Assert.Equal(Cell(6, 5), Player.pos);
        Assert.Equal(hungry, Game.data.Hungry);
    }

    [Fact]
    public void UseItemsAddTheirRolledValues()
    {
        Arena();
        Place(Player, 5, 5);
        // Hunger drops to 50, and HP drops from 100 to 40 (attack 60 used as damage), so no item
        // gain is cut off by a maximum.
        Game.AddHungry(-50);
        Player.Damaged(new Status(0, 0, 60));
        Item("Bread", 6, 5);
        Item("Crown", 4, 5);
        Item("Potion", 5, 6);
        Said();
        // Stepping toward an adjacent item uses it without moving there; the player ends on (5,5).
        // The bread adds 20 to 30 hunger, giving 70 to 80.
        Host.Press(KeyCode.RightArrow);
        Assert.InRange(Game.data.Hungry, 70, 80);
        Assert.Equal(string.Format("공복: {0}/100", Game.data.Hungry), UI.txt_hungry.text);
        Assert.Matches("♪ Eat[01] 1", Said());
        Host.Press(KeyCode.LeftArrow);
        Assert.InRange(Game.data.Score, 500, 1000);
        Assert.InRange(Player.GetStatus().Attack, 11, 13);
        Assert.Equal(string.Format("공격력: {0}", Player.GetStatus().Attack), UI.txt_atk.text);
        Assert.Matches("♪ Treasure[01] 1", Said());
        // The potion adds 10 to 20 max HP and 30 to 50 HP to the 40 left, giving 70 to 90.
        Host.Press(KeyCode.UpArrow);
        var status = Player.GetStatus();
        Assert.InRange(status.MaxHp, 110, 120);
        Assert.InRange(status.Hp, 70, 90);
        Assert.Equal(string.Format("{0}/{1}", status.Hp, status.MaxHp), UI.txt_pHp.text);
        Assert.Matches("♪ Drink[01] 1", Said());
        Assert.Equal(0, Count(CellType.Item));
        Assert.Equal(Cell(5, 5), Player.pos);
    }

    [Fact]
    public void EquipItemIsHeldArmedAndLaidOrPutBack()
    {
        Arena();
        Place(Player, 5, 5);
        Item("SlimeTrapItem", 6, 5);
        Host.Press(KeyCode.RightArrow);
        Assert.Equal("SlimeTrapItem", UI.img_currItem.sprite.name);
        Assert.Equal(1, UI.img_currItem.color.a);
        Assert.Contains("♪ PickUp", Said());
        // Space arms the held item: Equip becomes null and the icon's alpha goes to 0. The next
        // direction lays the trap in the adjacent cell (5,6) while the player stays put.
        Host.Press(KeyCode.Space);
        Assert.Null(Game.Equip);
        Assert.Equal(0, UI.img_currItem.color.a);
        Assert.Contains("♪ Equip 1", Said());
        Host.Press(KeyCode.UpArrow);
        Assert.Equal(CellType.Trap, Game.Level.GetType(Cell(5, 6)));
        Assert.Equal(Cell(5, 5), Player.pos);
        Assert.Contains("♪ PickUp", Said());

        Item("WormTrapItem", 4, 5);
        Host.Press(KeyCode.LeftArrow);
        Host.Press(KeyCode.Space);
        // (5,6) already holds the slime trap, so the worm trap is not laid and stays in Equip,
        // with its icon shown again.
        Host.Press(KeyCode.UpArrow);
        Assert.Contains("♪ Stun 0.5", Said());
        Assert.Equal("WormTrapItem", Game.Equip.name);
        Assert.Equal(1, UI.img_currItem.color.a);
    }

    [Fact]
    public void SlimeTrapSlipsTheLockedPlayerUntilABumpThenStuns()
    {
        Arena();
        Place(Player, 3, 5);
        Item("SlimeTrap", 4, 5);
        var spaider = Enemy<Spaider>("Spaider", 10, 12);
        Host.Press(KeyCode.RightArrow);
        // The slide carries the player across the open row to (14,5), the last cell before the
        // border wall at x 15. It leaves 85 HP and a stun.
        Assert.Equal(Cell(14, 5), Player.pos);
        Assert.Equal(85, Player.GetStatus().Hp);
        Assert.Equal(Unit.State.Stun, Player.state);
        Assert.Contains("♪ Slip", Said());
        Vector3 moved = spaider.pos - Cell(10, 12);
        // During the slide the spaider makes exactly one orthogonal step.
        Assert.Equal(1, Mathf.Abs(moved.x) + Mathf.Abs(moved.y));
        for (int i = 0; i < 4; i++)
            Host.Press(KeyCode.LeftArrow);
        Assert.Equal(Cell(14, 5), Player.pos);
        Assert.Contains("♪ Stun", Said());
        Host.Press(KeyCode.LeftArrow);
        Assert.Equal(Cell(13, 5), Player.pos);
    }

    [Fact]
    public void SlipLockEndsWhenTheSlipperDiesOrIsStunnedByAWeb()
    {
        Arena();
        Place(Player, 1, 5);
        var spaider = Enemy<Spaider>("Spaider", 4, 5);
        spaider.GetStatus().Hp = 10;
        Item("SlimeTrap", 3, 5);
        Item("WormTrap", 2, 5);
        // Pressing left into the wall at x 0. After this one press, the 10-HP spaider, with the
        // slime and worm traps between it and the player, is inactive and the host awaits input
        // again.
        Host.Press(KeyCode.LeftArrow);
        Assert.False(spaider.gameObject.activeSelf);
        Assert.True(Host.Awaited());

        Place(Player, 5, 8);
        Item("SlimeTrap", 6, 8);
        Item("SpaiderTrap", 8, 8);
        Host.Press(KeyCode.RightArrow);
        Assert.Equal(Cell(8, 8), Player.pos);
        Assert.Equal(Unit.State.Stun, Player.state);
        // The slide stops on the web at (8,8) with a stun. The next press still reaches the enemy
        // phase, so the turn order continues.
        PressUntil(KeyCode.RightArrow, () => Game.GetState() == GameManager.State.eInputWating);
        Assert.Equal(GameManager.State.eInputWating, Game.GetState());
    }

    [Fact]
    public void WebStunsWormTrapHurtsShellFliesIntoAUnit()
    {
        Arena();
        Place(Player, 3, 5);
        Item("SpaiderTrap", 4, 5);
        Host.Press(KeyCode.RightArrow);
        // The first step onto the web stuns. The five further presses keep the player on (4,5),
        // and only the seventh press moves on.
        for (int i = 0; i < 5; i++)
            Host.Press(KeyCode.RightArrow);
        Assert.Equal(Cell(4, 5), Player.pos);
        Host.Press(KeyCode.RightArrow);
        Assert.Equal(Cell(5, 5), Player.pos);

        Item("WormTrap", 6, 5);
        // Stepping onto the worm trap costs 20 HP, leaving 80.
        Host.Press(KeyCode.RightArrow);
        Assert.Equal(80, Player.GetStatus().Hp);

        Item("TurtleTrapItem", 7, 5);
        Host.Press(KeyCode.RightArrow);
        Host.Press(KeyCode.Space);
        var spaider = Enemy<Spaider>("Spaider", 6, 8);
        // The armed shell is fired up from (6,5) and hits the spaider at (6,8), leaving it 10 to
        // 20 HP. No TurtleTrap object remains afterwards.
        Host.Press(KeyCode.UpArrow);
        Assert.InRange(spaider.GetStatus().Hp, 10, 20);
        Assert.Null(Object.FindObjectOfType<TurtleTrap>());
    }

    [Fact]
    public void StairsFadeToTheNextWiderFloorKeepingTheHeldItem()
    {
        // The stairs actor is looked up before Arena clears the map, then put back beside the
        // player with Place.
        Actor stairs = null;
        for (int x = 0; x < 16; x++)
        {
            for (int y = 0; y < 16; y++)
            {
                if (Game.Level.GetType(Cell(x, y)) == CellType.Stairs)
                    stairs = Game.Level.FindActorByPos(Cell(x, y));
            }
        }
        Arena();
        Place(Player, 5, 5);
        Place(stairs, 6, 5);
        Item("SlimeTrapItem", 4, 5);
        Host.Press(KeyCode.LeftArrow);
        var held = Game.Equip;
        // The run stops mid-fade, once the curtain is over half opaque; the floor text still reads
        // B1 at that point.
        PressUntil(KeyCode.RightArrow, () => UI.curtain.color.a > 0.5f);
        Assert.Equal("B1", UI.txt_floor.text);
        Assert.Contains("♪ NextFloor", Said());
        Host.RunUntilAwaited();
        Assert.Equal("B2", UI.txt_floor.text);
        Assert.Equal(1000, Game.data.Score);
        Assert.Equal(0, UI.curtain.color.a);
        // The next floor is 18 by 18, two cells wider each way than the first, and the held item
        // is the same object.
        Assert.Equal(18, Game.Level.Buffer.GetLength(0));
        Assert.Equal(18, Game.Level.Buffer.GetLength(1));
        Assert.Equal(1, Count(CellType.Player));
        Assert.Same(held, Game.Equip);
        Assert.True(held != null);
    }

    [Fact]
    public void HungerOrHpAtZeroEndsTheGame()
    {
        Arena();
        Place(Player, 5, 5);
        // Hunger is left at 1, so one move empties it and shows the game-over panel. Escape then
        // does not open the menu.
        Game.AddHungry(-99);
        Host.Press(KeyCode.RightArrow);
        Assert.True(UI.gameOverPanel.activeSelf);
        Assert.Contains("♪ Die", Said());
        Host.Press(KeyCode.Escape);
        Assert.False(UI.menu.activeSelf);

        Host.Command("restart");
        Assert.False(UI.gameOverPanel.activeSelf);
        // After a restart, 100 damage from full HP ends the game within five frames without any
        // key press.
        Player.Damaged(new Status(0, 0, 100));
        Frames(5);
        Assert.True(UI.gameOverPanel.activeSelf);
    }

    [Fact]
    public void MagicKeyClearsTheGameAndKeepsTheBestScore()
    {
        // A stored best of 500 is beaten by 700. After the restart, a clear with a score below 700
        // hides the best-score label and keeps 700.
        PlayerPrefs.SetInt("Best", 500);
        Arena();
        Place(Player, 5, 5);
        Game.AddScore(700);
        Item("MagicKey", 6, 5);
        Host.Press(KeyCode.RightArrow);
        Assert.True(UI.gameclearPanel.activeSelf);
        Assert.True(UI.txt_bestScore.activeSelf);
        Assert.Contains("♪ Clear", Said());
        Assert.Equal(700, PlayerPrefs.GetInt("Best", 0));

        Host.Command("restart");
        Arena();
        Place(Player, 5, 5);
        Item("MagicKey", 6, 5);
        Host.Press(KeyCode.RightArrow);
        Assert.True(UI.gameclearPanel.activeSelf);
        Assert.False(UI.txt_bestScore.activeSelf);
        Assert.Equal(700, PlayerPrefs.GetInt("Best", 0));
    }

    [Fact]
    public void MenuPausesAndItsButtonsWork()
    {
        Arena();
        Place(Player, 5, 5);
        var spaider = Enemy<Spaider>("Spaider", 12, 12);
        Host.Press(KeyCode.Escape);
        Assert.True(UI.menu.activeSelf);
        // While the menu is open, 60 frames pass without the host awaiting input, and the spaider
        // stays at (12,12).
        Frames(60);
        Assert.False(Host.Awaited());
        Host.Press(KeyCode.Escape);
        Assert.False(UI.menu.activeSelf);
        Assert.True(Host.Awaited());
        Assert.Equal(Cell(12, 12), spaider.pos);
        Host.Press(KeyCode.Escape);
        // The "menu" command closes an open menu here and opens it later, so it toggles.
        Host.Command("menu");
        Assert.False(UI.menu.activeSelf);
        Assert.True(Host.Awaited());
        Host.Command("description");
        Assert.True(UI.description.activeSelf);
        Host.Command("description");
        Assert.False(UI.description.activeSelf);

        Game.NextFloor();
        Host.RunUntil(() => UI.curtain.color.a > 0.5f);
        // Escape pressed during the fade still takes effect. After the fade the host is not
        // awaiting input until Escape is pressed again.
        Input.Press(KeyCode.Escape);
        Engine.Frame();
        Input.Release(KeyCode.Escape);
        Host.RunUntil(() => UI.curtain.color.a == 0);
        Frames(10);
        Assert.Equal("B2", UI.txt_floor.text);
        Assert.False(Host.Awaited());
        Host.Press(KeyCode.Escape);
        Assert.True(Host.Awaited());
        Host.Command("menu");
        Assert.True(UI.menu.activeSelf);
        // Restart, and later title then start, both return to B1 at 16 by 16, so the width growth
        // does not carry over.
        Host.Command("restart");
        Assert.Equal("B1", UI.txt_floor.text);
        Assert.Equal(16, Game.Level.Buffer.GetLength(0));
        Assert.Equal(16, Game.Level.Buffer.GetLength(1));
        Game.NextFloor();
        Host.RunUntilAwaited();
        Assert.Equal(18, Game.Level.Buffer.GetLength(0));
        Host.Command("title");
        Assert.Equal("Title", SceneManager.GetActiveScene().name);
        Assert.NotNull(Object.FindObjectOfType<TitleFunc>());
        Host.Command("start");
        Assert.Equal("B1", UI.txt_floor.text);
        Assert.Equal(16, Game.Level.Buffer.GetLength(0));
        Assert.Equal(16, Game.Level.Buffer.GetLength(1));
    }

    [Fact]
    public void CameraFollowsSmoothlyInsideTheLevel()
    {
        var cam = Object.FindObjectOfType<CameraCtrl>();
        Place(Player, 1, 1);
        cam.SetTarget(Player.transform);
        Frames(120);
        // The camera stops at x 6.61 and y 3.5 near (1,1), and at 8.39 and 11.5 near (14,14). Both
        // pairs sum to 15, so the clamp is symmetric about 7.5.
        Assert.Equal(6.61f, cam.transform.position.x, 2);
        Assert.Equal(3.5f, cam.transform.position.y, 2);
        Player.transform.position = Cell(14, 14);
        Engine.Frame();
        // One frame after the jump the camera has moved only part of the way, so it eases rather
        // than snaps.
        Assert.InRange(cam.transform.position.x, 6.7f, 8.3f);
        Frames(120);
        Assert.Equal(8.39f, cam.transform.position.x, 2);
        Assert.Equal(11.5f, cam.transform.position.y, 2);
    }

    [Fact]
    public void HpbarEffectTrailsThePlayersBarDown()
    {
        var effect = Object.FindObjectOfType<HpbarEffect>();
        Player.Damaged(new Status(0, 0, 50));
        // The main bar drops to half at once. The effect image is partway after one frame and
        // reaches 0.5 within 60 frames.
        Assert.Equal(0.5f, UI.img_pHp.fillAmount);
        Engine.Frame();
        Assert.InRange(effect.img_effect.fillAmount, 0.51f, 0.99f);
        Frames(60);
        Assert.Equal(0.5f, effect.img_effect.fillAmount);
    }

    [Fact]
    public void SoundsPlayByNameWithPitchAndEnemyDistance()
    {
        var sound = SoundManager.instance;
        var source = sound.GetComponentInChildren<AudioSource>();
        Said();
        sound.Play("Click", true, 0.7f);
        // With the second argument true, the pitch falls in 0.8 to 1.2; without it, the pitch is
        // 1. An unknown name prints nothing. The printed number is the third argument, not the
        // pitch.
        Assert.InRange(source.pitch, 0.8f, 1.2f);
        sound.Play("Click");
        Assert.Equal(1, source.pitch);
        sound.Play("Nothing");
        Assert.Equal("♪ Click 0.7\n♪ Click 1\n", Said());

        Arena();
        Place(Player, 1, 1);
        var slime = Enemy<Slime>("Slime", 1, 4);
        // From the player at (1,1), the stun sound prints 0.5 at (1,4) and 0.3 at (5,4), and
        // nothing at (12,1).
        slime.Stuning();
        Place(slime, 5, 4);
        slime.Stuning();
        Place(slime, 12, 1);
        slime.Stuning();
        Assert.Equal("♪ Stun 0.5\n♪ Stun 0.3\n", Said());
    }
}

public class DebugTests : GameTest
{
    /// <summary>
    /// Same start, but with area view on.
    /// </summary>
    public DebugTests() : base(true, true)
    {
    }

    [Fact]
    public void AreaViewNumbersAreasAndPrintMapPrintsTheMap()
    {
        var number = Game.Level.GetComponentInChildren<Text>();
        // The first Text child is parsed as an index into AreaList, and its label sits on that
        // area's border row or column.
        var area = Game.Level.AreaList[int.Parse(number.text)];
        var p = number.transform.position;
        Assert.True(p.x == area.pos.x || p.x == area.pos.x + area.width - 1 || p.y == area.pos.y || p.y == area.pos.y + area.height - 1);

        Said();
        Game.Level.PrintMap();
        var lines = Said().Split('\n');
        // PrintMap writes 16 lines of 16 characters, each ending in a newline, so the seventeenth
        // split part is empty. Exactly one ☆ appears, since splitting on it yields two parts.
        Assert.Equal(16, lines[0].Length);
        Assert.Equal("", lines[16]);
        Assert.Equal(2, string.Concat(lines).Split('☆').Length);
    }
}
