// The start: does the host's part that the Unity engine would do, and no more: it lists the two
// scenes, runs frames, presses keys and clicks buttons for the typed commands, and prints what is
// shown. It is not Unity.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Host
{
    /// <summary>
    /// At most 10 s of frames are run while waiting for the player's input.
    /// </summary>
    const int MAX_FRAMES = 600;

    static readonly Dictionary<string, KeyCode> keys = new Dictionary<string, KeyCode>
    {
        { "w", KeyCode.UpArrow },
        { "a", KeyCode.LeftArrow },
        { "s", KeyCode.DownArrow },
        { "d", KeyCode.RightArrow },
        { "space", KeyCode.Space },
        { "esc", KeyCode.Escape },
    };

    /// <summary>
    /// Set on GameManager's areaView when the game scene is built.
    /// </summary>
    public static bool AreaView;

    /// <summary>
    /// Lists the scenes in build order and loads scene 0.
    /// </summary>
    public static void Start(bool areaView = false)
    {
        AreaView = areaView;
        SceneManager.AddScene("Title", Scenes.BuildTitle);
        SceneManager.AddScene("Game", Scenes.BuildGame);
        SceneManager.LoadScene(0);
        Engine.Frame();
    }

    /// <summary>
    /// True while the game waits for the player's key; a slipping player moves on without one.
    /// </summary>
    public static bool Awaited()
    {
        return GameManager.instance != null && GameManager.instance.GetState() == GameManager.State.pInputWaiting
            && GameManager.instance.GetPlayer().state != Unit.State.Slip;
    }

    /// <summary>
    /// Runs frames until the player's input is awaited, the program quits, or 10 s have passed.
    /// </summary>
    public static void RunUntilAwaited()
    {
        RunUntil(Awaited);
    }

    /// <summary>
    /// Runs frames until the condition holds, the program quits, or 10 s have passed.
    /// </summary>
    public static void RunUntil(Func<bool> until)
    {
        for (int i = 0; i < MAX_FRAMES && !until() && !Application.QuitRequested; i++)
        {
            Engine.Frame();
        }
    }

    /// <summary>
    /// Waits for the player's input and 0.3 s more, holds the key for one frame, then waits again.
    /// </summary>
    public static void Press(KeyCode key)
    {
        Hold(key);
        RunUntilAwaited();
    }

    /// <summary>
    /// Waits for the player's input and 0.3 s more, then holds the key for one frame.
    /// </summary>
    public static void Hold(KeyCode key)
    {
        RunUntilAwaited();
        float since = Time.time;
        while (Awaited() && Time.time - since <= 0.3f)
        {
            Engine.Frame();
        }
        Input.Press(key);
        Engine.Frame();
        Input.Release(key);
    }

    /// <summary>
    /// A key, or a button of the scene that is shown.
    /// </summary>
    public static void Command(string command)
    {
        if (keys.TryGetValue(command, out var key) && GameManager.instance != null)
        {
            Press(key);
            return;
        }
        if (!Click(command))
        {
            Console.WriteLine("unknown command: " + command);
            return;
        }
        Engine.Frame();
        RunUntilAwaited();
    }

    static bool Click(string button)
    {
        var title = UnityEngine.Object.FindObjectOfType<TitleFunc>();
        var ui = UnityEngine.Object.FindObjectOfType<UIManager>();
        switch (button)
        {
            case "start" when title != null:
                title.Btn_GameStart();
                return true;
            case "description" when title != null:
                title.Btn_GameDescription();
                return true;
            case "quit" when title != null:
                title.Btn_GameQuit();
                return true;
            case "description" when ui != null:
                ui.Btn_Description();
                return true;
            case "menu" when ui != null:
                ui.Btn_Menu();
                return true;
            case "title" when ui != null:
                ui.Btn_Title();
                return true;
            case "restart" when GameManager.instance != null:
                GameManager.instance.Restart();
                return true;
        }
        return false;
    }

    /// <summary>
    /// The map and one line from the UI, or the title's line.
    /// </summary>
    public static void Print()
    {
        Console.WriteLine(GameManager.instance != null ? GameLine() : TitleLine());
    }

    public static string TitleLine()
    {
        var title = UnityEngine.Object.FindObjectOfType<TitleFunc>();
        return "title" + (title != null && title.description.activeSelf ? " | description" : "");
    }

    public static string GameLine()
    {
        GameManager.instance.Level.PrintMap();
        var ui = GameManager.instance.UI;
        string item = ui.img_currItem.color.a > 0 ? ui.img_currItem.sprite.name : "-";
        string line = string.Format("{0} | {1} | {2} | HP {3} | {4} | 아이템: {5}",
            ui.txt_floor.text, ui.txt_score.text, ui.txt_hungry.text, ui.txt_pHp.text, ui.txt_atk.text, item);
        foreach (var panel in new[] { ui.menu, ui.description, ui.gameOverPanel, ui.gameclearPanel })
        {
            if (panel.activeSelf)
                line += " | " + panel.name;
        }
        if (ui.gameclearPanel.activeSelf && ui.txt_bestScore.activeSelf)
            line += " | " + ui.txt_bestScore.name;
        return line;
    }
}
