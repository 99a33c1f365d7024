/*
 * Runs a turn-based dungeon floor as a per-frame state machine: Preparing advances a turn counter
 * through player, item and enemy phases, each phase lets its actors act, and Excuting drains the
 * queued commands before control returns to Preparing. MapInit builds each floor by generating the
 * level, placing the player and stairs, and respawning items and enemies scaled by the floor
 * number. The preparing flag, turnLock with lockActor, and the open menu all hold the cycle in
 * place. NextFloor, GameClear and GameOver set these to freeze play during fades and end panels.
 * Score and hunger live in data, and every change is pushed straight to UIManager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Excuting is where queued commands run; each input state hands off to it once its actors have
    /// acted, and it returns to Preparing when no command remains.
    /// </summary>
    public enum State
    {
        Preparing,
        pInputWaiting,
        iInputWating,
        eInputWating,
        Excuting
    }
    /// <summary>
    /// Values 0, 1 and 2 are the turn counter's cycle order, so setting the counter to Enemy makes
    /// Player the next phase.
    /// </summary>
    public enum Turn
    {
        Player,
        Item,
        Enemy
    }
    public static GameManager instance;
    /// <summary>
    /// The first GameManager registers itself as the instance, and any later one destroys its own
    /// GameObject.
    /// </summary>
    private void Awake()
    {
        if (instance == null)
            instance = this;
        else
            Destroy(gameObject);
    }


    public PlayData data = new PlayData(0, 100, 100);
    public bool areaView;

    [SerializeField] GameObject playerPrefab;
    [SerializeField] GameObject stairsPrefab;
    [SerializeField] List<GameObject> itemPrefabList = new List<GameObject>();
    [SerializeField] List<GameObject> enemyPrefabList = new List<GameObject>();
    [SerializeField] GameObject magicKey;

    [SerializeField] State state;
    [SerializeField] int floor = 1;
    [SerializeField] CameraCtrl cam;

    LevelGenerator generator;
    UIManager ui;
    Player player;
    EquipItem equip;
    Actor stairs;
    List<Item> itemList = new List<Item>();
    List<Enemy> enemyList = new List<Enemy>();
    List<Command> commandList = new List<Command>();
    List<Command> tempCommandList = new List<Command>();
    Actor lockActor;

    /// <summary>
    /// When true, Preparing stops advancing the turn, which freezes play during floor fades and
    /// end panels; the open menu freezes it too.
    /// </summary>
    bool preparing;
    /// <summary>
    /// While set, Preparing keeps the same turn, and the item and enemy phases run only lockActor;
    /// the player phase ignores lockActor.
    /// </summary>
    bool turnLock;
    bool isGameEnd;
    /// <summary>
    /// Holds a Turn value as an int; Preparing increments it modulo 3 before picking the input
    /// state.
    /// </summary>
    int turn;

    public LevelGenerator Level { get => generator; }
    public UIManager UI { get => ui; }
    public int Floor { get => floor; }
    /// <summary>
    /// Setting Equip also refreshes the equipped-item icon, and MapInit spares this item's
    /// GameObject when it clears the floor's items.
    /// </summary>
    public EquipItem Equip
    {
        get { return equip; }
        set
        {
            equip = value;
            UI.SetTrapItem(value);
        }
    }
    public void SetTurnLock(bool value, Actor a)
    {
        turnLock = value;
        lockActor = a;
    }
    public Player GetPlayer()
    {
        return player;
    }

    /// <summary>
    /// UI.Init reads the player's status, so it has to run after MapInit has created the player.
    /// </summary>
    void Start()
    {
        generator = GetComponent<LevelGenerator>();
        ui = FindObjectOfType<UIManager>();

        SetState(GameManager.State.Preparing);
        MapInit();
        UI.Init();
    }

    void Update()
    {
        // Escape is ignored once the game has ended, so the menu cannot be toggled over the end
        // panels.
        if (Input.GetKeyDown(KeyCode.Escape) && !isGameEnd)
            OnMenu();

        switch (state)
        {
            case State.Preparing:
                // Only advance while not paused and while the menu is closed; a locked turn repeats
                // the same phase instead of moving on.
                if (!preparing && !UI.menu.activeSelf)
                {
                    if (!turnLock)
                        turn = (turn + 1) % 3;

                    if (turn == (int)Turn.Player)
                        SetState(State.pInputWaiting);
                    else if (turn == (int)Turn.Item)
                        SetState(State.iInputWating);
                    else if (turn == (int)Turn.Enemy)
                        SetState(State.eInputWating);
                }
                break;

            case State.pInputWaiting:
                pInputWating();
                break;

            case State.iInputWating:
                iInputWating();
                break;

            case State.eInputWating:
                eInputWating();
                break;

            case State.Excuting:
                Excuting();
                break;
        }
    }


    /// <summary>
    /// Sets the counter directly; because Preparing increments before dispatch, the phase that runs
    /// next is the one after the given turn unless turnLock is set.
    /// </summary>
    public void SetTurn(Turn turn)
    {
        this.turn = (int)turn;
    }
    /// <summary>
    /// Commands go to a holding list and join commandList at the start of the next Excuting pass,
    /// so this call never changes the list Excuting iterates.
    /// </summary>
    public void SetCommand(Command command)
    {
        tempCommandList.Add(command);
    }


    /// <summary>
    /// preparing stops the turn cycle until NextFloorCo finishes, and turn is set to Enemy so play
    /// resumes with the player's phase; the score bonus and state change happen at once, before the
    /// fade.
    /// </summary>
    public void NextFloor()
    {
        SoundManager.instance.Play("NextFloor");

        preparing = true;
        turn = (int)Turn.Enemy;

        AddScore(1000);
        SetState(State.Preparing);

        StartCoroutine(NextFloorCo());
    }
    /// <summary>
    /// Fades out, rebuilds the floor behind the curtain, then fades in; each wait polls the static
    /// FadeEnd flag that UIManager.Fade clears and FadeCo sets.
    /// </summary>
    IEnumerator NextFloorCo()
    {
        UI.Fade(true);
        yield return new WaitUntil(() => UIManager.FadeEnd);

        floor++;
        UI.SetFloor(floor);

        // The map grows by 2 in each direction on every even floor while the width is under 48:
        // from the starting 16, floor 2 gives 18 and floor 4 gives 20, and growth stops once floor
        // 32 reaches 48.
        if (floor % 2 == 0 && LevelGenerator.LEVEL_WIDTH < 48)
        {
            LevelGenerator.LEVEL_HEIGHT += 2;
            LevelGenerator.LEVEL_WIDTH += 2;
        }
        MapInit();

        UI.Fade(false);
        yield return new WaitUntil(() => UIManager.FadeEnd);

        preparing = false;
    }
    public void AddScore(int value)
    {
        data.Score += value;
        UI.SetScore(data.Score);
    }
    public void AddHungry(int value)
    {
        data.Hungry += value;
        UI.SetHungry(data.Hungry, data.MaxHungry);
    }
    public void AddMaxHungry(int value)
    {
        data.MaxHungry += value;
        UI.SetHungry(data.Hungry, data.MaxHungry);
    }
    /// <summary>
    /// Merges another PlayData into data and refreshes both the hunger and score texts, since
    /// either may have changed.
    /// </summary>
    public void AddData(PlayData d)
    {
        data.AddData(d);
        UI.SetHungry(data.Hungry, data.MaxHungry);
        UI.SetScore(data.Score);
    }
    /// <summary>
    /// The level size is static, so it survives the scene reload and has to be set back to the
    /// starting 16 by 16 here.
    /// </summary>
    public void Restart()
    {
        SoundManager.instance.Play("Click");

        LevelGenerator.LEVEL_HEIGHT = 16;
        LevelGenerator.LEVEL_WIDTH = 16;
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }
    /// <summary>
    /// Spawns a copy of the given item's GameObject, so a prefab component can be passed; the copy
    /// is added to itemList and placed on the level before Init.
    /// </summary>
    public void PutItem(Item item, Vector3 pos)
    {
        var go = Instantiate(item.gameObject, pos, Quaternion.identity);
        var i = go.GetComponent<Item>();
        i.SetPos(pos);
        itemList.Add(i);
        Level.SetActor(i);
        i.Init();
    }
    /// <summary>
    /// Unlike PutItem, this does not instantiate: the caller passes an already spawned enemy, as
    /// SpawnEnemy does.
    /// </summary>
    public void PutEnemy(Enemy enemy, Vector3 pos)
    {
        enemy.SetPos(pos);
        enemyList.Add(enemy);
        Level.SetActor(enemy);
        enemy.Init();

    }
    /// <summary>
    /// Freezes the turn cycle like GameOver, then saves the score under the Best key only when it
    /// beats the stored value; best tells the panel whether to show the new-best text.
    /// </summary>
    public void GameClear()
    {
        isGameEnd = true;
        preparing = true;

        SetState(State.Preparing);
        var best = false;

        var bestScore = PlayerPrefs.GetInt("Best", 0);
        if (bestScore < data.Score)
        {
            best = true;
            bestScore = data.Score;
        }

        PlayerPrefs.SetInt("Best", bestScore);

        UI.OpenGameClearPanel(best);
    }
    /// <summary>
    /// The level is generated first because every placement draws a position from it. The player
    /// and stairs are created once and only moved on later floors, with both the actor position and
    /// the transform set.
    /// </summary>
    void MapInit()
    {
        Level.GeneratorLevel(areaView);

        if (player == null)
        {
            var pos = Level.GetRandomPos();
            var p = Instantiate(playerPrefab, pos, Quaternion.identity);

            player = p.GetComponent<Player>();
            player.SetPos(pos);
            player.Init();
        }
        else
        {
            var pos = Level.GetRandomPos();
            player.SetPos(pos);
            player.transform.position = pos;
        }
        // Each freshly generated level must be told about the player again, whether it was just
        // created or only moved.
        Level.SetActor(player);
        cam.SetTarget(player.transform);

        if (stairs == null)
        {
            var pos = Level.GetRandomPos();
            var s = Instantiate(stairsPrefab, pos, Quaternion.identity);
            stairs = s.GetComponent<Actor>();
            stairs.SetPos(pos);
        }
        else
        {
            var pos = Level.GetRandomPos();
            stairs.SetPos(pos);
            stairs.transform.position = pos;
        }
        Level.SetActor(stairs);

        // The equipped item's GameObject is kept, but it still leaves itemList with the Clear
        // below.
        foreach (var i in itemList)
        {
            if (i != Equip)
                Destroy(i.gameObject);
        }
        itemList.Clear();
        {
            // Random.Range with ints excludes the max, so floor 1 spawns 1 normal item and deeper
            // floors up to 5 to 14.
            int n = 1 + Floor / 2;

            SpawnItem(n > 5 ? 5 : n, 2 + Floor / 2 > 15 ? 15 : 2 + Floor / 2, false);
            // Adds 1 to 3 items whose rating is drawn by Item.GetRatingOnProbability.
            SpawnItem(1, 4, true);

            // From floor 21 on, each floor also gets one copy of the magic key.
            if(Floor > 20)
                PutItem(magicKey.GetComponent<MagicKey>(), Level.GetRandomPos());
        }

        foreach (var e in enemyList)
        {
            Destroy(e.gameObject);
        }
        enemyList.Clear();
        {
            // Range(1, 0) spawns nothing and Range(1, 1) spawns one, so rank D enemies appear
            // from floor 5; the cap of 6 allows up to 5.
            if (floor >= 2)
                SpawnEnemy(1, floor / 5 < 6 ? floor / 5 : 6, false);
            // Random-rank enemies likewise appear from floor 5, and at most 2 spawn.
            if (floor > 3)
                SpawnEnemy(1, floor / 5 < 3 ? floor / 5 : 3, true);
        }
    }
    /// <summary>
    /// Each item takes its own random position; the non-random path always uses Normal-rated
    /// prefabs.
    /// </summary>
    void SpawnItem(int minCnt, int maxCnt, bool random = false)
    {
        var cnt = Random.Range(minCnt, maxCnt);
        for(int i = 0; i < cnt; i++)
        {
            var pos = Level.GetRandomPos();
            if (random)
                PutItem(GetRandomItem().
                    GetComponent<Item>(), pos);
            else
                PutItem(GetItem(ItemRating.Normal).GetComponent<Item>(), pos);
        }
    }
    /// <summary>
    /// Instantiates the chosen prefab at the drawn position and hands it to PutEnemy, which
    /// registers and initialises it.
    /// </summary>
    void SpawnEnemy(int minCnt, int maxCnt, bool random = false)
    {
        var cnt = Random.Range(minCnt, maxCnt);
        for(int i = 0; i < cnt; i++)
        {
            GameObject go = null;
            if(random)
                go = GetRandomEnemy();
            else
                go = GetEnemy(Enemy.eRank.D);

            var pos = Level.GetRandomPos();
            var enemy = Instantiate(go, pos, Quaternion.identity).GetComponent<Enemy>();
            PutEnemy(enemy, pos);
        }
    }

    /// <summary>
    /// Picks uniformly among prefabs whose Item component has the given rating.
    /// </summary>
    GameObject GetItem(ItemRating rating)
    {
        var list = itemPrefabList.FindAll(
            i => i.GetComponent<Item>().Rating == rating);

        return list[Random.Range(0, list.Count)];
    }
    GameObject GetRandomItem()
    {
        var rating = Item.GetRatingOnProbability();
        
        return GetItem(rating);
    }

    GameObject GetEnemy(Enemy.eRank rank)
    {
        var list = enemyPrefabList.FindAll(
            o => o.GetComponent<Enemy>().Rank == rank);

        return list[Random.Range(0, list.Count)];
    }
    GameObject GetRandomEnemy()
    {
        var prop = Random.Range(0, 100);

        Enemy.eRank rank = Enemy.eRank.D;

        // Draws 0 to 99: below 40 gives rank D (40%), 40 to 69 gives C (30%), 70 to 94 gives B
        // (25%) and 95 to 99 gives A (5%).
        if (prop < 40)
            rank = Enemy.eRank.D;
        else if (prop < 70)
            rank = Enemy.eRank.C;
        else if (prop < 95)
            rank = Enemy.eRank.B;
        else if (prop < 100)
            rank = Enemy.eRank.A;

        var list = enemyPrefabList.FindAll(e => e.GetComponent<Enemy>().Rank == rank);
        // If no prefab has the drawn rank, the first prefab in the list is used.
        if (list == null || list.Count == 0)
            return enemyPrefabList[0];

        return list[Random.Range(0, list.Count)];
    }

    public void SetState(State state) { this.state = state; }
    public State GetState() { return state; }

    /// <summary>
    /// Runs every frame until the player's ActorUpdate reports true, which is what moves play on to
    /// Excuting.
    /// </summary>
    void pInputWating()
    {
        if (player.ActorUpdate())
            SetState(State.Excuting);
    }
    /// <summary>
    /// Each enemy gets one ActorUpdate per enemy phase, or only lockActor does while turnLock is
    /// set, and control passes to Excuting in the same frame.
    /// </summary>
    void eInputWating()
    {
        foreach (var e in enemyList)
        {
            if (turnLock)
            {
                if (e.Equals(lockActor)) e.ActorUpdate();
            }
            else
            {
                e.ActorUpdate();
            }
        }
        SetState(State.Excuting);
    }
    /// <summary>
    /// Same pattern as the enemy phase, applied to the items on the floor.
    /// </summary>
    void iInputWating()
    {
        foreach (var i in itemList)
        {
            if (turnLock)
            {
                if (i.Equals(lockActor)) i.ActorUpdate();
            }
            else
            {
                i.ActorUpdate();
            }
        }
        SetState(State.Excuting);
    }

    /// <summary>
    /// Done commands are filtered out before this frame's run, so the state returns to Preparing
    /// only on a frame that starts with none left. Example: a command finishing in its first Excute
    /// is dropped on the next frame, which then finds the list empty.
    /// </summary>
    void Excuting()
    {
        if (tempCommandList.Count != 0)
        {
            foreach (var i in tempCommandList)
                commandList.Add(i);
            tempCommandList.Clear();
        }

        commandList = commandList.FindAll(c => !c.done);
        foreach (var c in commandList)
            c.Excute();

        if (commandList.Count == 0)
        {
            // Defeat is checked only after every command has finished, so the last actions play
            // out before the game-over panel.
            if (IsGameOver())
            {
                GameOver();
                return;
            }
            SetState(State.Preparing);
        }
    }

    void GameOver()
    {
        isGameEnd = true;
        preparing = true;

        SetState(State.Preparing);
        UI.OpenGameOverPanel();
        SoundManager.instance.Play("Die");
    }
    /// <summary>
    /// Either the play data's own flag or the player's death ends the run.
    /// </summary>
    bool IsGameOver()
    {
        if (data.isGameOver || player.isDead())
            return true;
        return false;
    }
    void OnMenu()
    {
        // Escape opens and closes the menu with the same call, and play waits while it is open.
        // A player's turn still waiting for input is taken again on resume, as in NextFloor.
        if (state == State.pInputWaiting && !turnLock)
            turn = (int)Turn.Enemy;

        SetState(State.Preparing);
        UI.Btn_Menu();
    }
}
