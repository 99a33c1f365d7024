/*
 * Builds a grid map of rooms and corridors in a CellType buffer indexed [y, x] and shows it with
 * pooled floor and wall objects. GeneratorLevel runs the steps in order: reset the buffer to Wall,
 * recursively halve the whole map into areas, carve one random room per area, open corridors along
 * area edges, dig a door path from every room to each side of its area, fill dead ends back in,
 * then place floor and wall objects. Actors added through SetActor are listed in actorList and
 * written into the same buffer, so each generation removes them first. Awake must run before
 * GeneratorLevel, because it creates the parent groups and fills both pools.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class LevelGenerator : MonoBehaviour
{
    // ゲームの横幅
    public static int LEVEL_WIDTH = 16;
    // ゲームの縦幅
    public static int LEVEL_HEIGHT = 16;

    // セルのプレハブ(0が床で1が壁)
    [SerializeField]
    private GameObject[] cellPrefabs;

    // デバッグ用のプレハブ
    [SerializeField]
    private GameObject debugPrefab;

    /// <summary>
    /// Indexed [y, x]; GeneratorLevel replaces it with a new array sized from the current
    /// LEVEL_HEIGHT and LEVEL_WIDTH.
    /// </summary>
    private CellType[,] buffer = new CellType[LEVEL_HEIGHT, LEVEL_WIDTH];
    /// <summary>
    /// Entry 0 always covers the whole map before splitting; SpritArea appends the other areas.
    /// </summary>
    private List<Area> areaList = new List<Area>();

    /// <summary>
    /// GetPos adds this offset to grid coordinates; it stays zero here, so the world positions
    /// GetPos returns equal the grid indices that SetBuffer and GetType then use on Buffer.
    /// </summary>
    private Vector3 generatePos = Vector3.zero;

    /// <summary>
    /// The queues hold inactive pooled objects; the matching active lists hold those handed out in
    /// the current generation so AllClear can give them back.
    /// </summary>
    private Queue<GameObject> wallQueue = new Queue<GameObject>();
    private Queue<GameObject> backgoundQueue = new Queue<GameObject>();
    private List<GameObject> activeWalls = new List<GameObject>();
    private List<GameObject> activeBacks = new List<GameObject>();

    /// <summary>
    /// Actors written into Buffer; GeneratorLevel clears their cells before it rebuilds the map.
    /// </summary>
    private List<Actor> actorList = new List<Actor>();

    private Transform backGroundGroup;
    private Transform wallGroup;
    private Transform debugGroup;

    /// <summary>
    /// オブジェクトがインスタンスされたときに最初に呼ばれる
    /// 初期化処理を行う
    /// </summary>
    private void Awake()
    {
        // Parent objects that group the spawned cells in the hierarchy; AllClear destroys and
        // recreates only the debug group.
        wallGroup = new GameObject("Wall").transform;
        debugGroup = new GameObject("Debug").transform;
        backGroundGroup = new GameObject("Background").transform;

        backGroundGroup.parent = transform;
        wallGroup.parent = transform;
        debugGroup.parent = transform;

        // Prewarms one wall per grid cell, enough for a map that is all wall; index 1 of
        // cellPrefabs is the wall prefab and index 0 the floor.
        for (int i = 0; i < LEVEL_HEIGHT * LEVEL_WIDTH; i++)
        {
            var wall = Instantiate(cellPrefabs[1], wallGroup);
            wall.SetActive(false);
            wallQueue.Enqueue(wall);
        }

        // BackgoundSetting takes exactly one floor per cell per generation, and AllClear returns
        // them first, so this pool does not need to grow.
        for (int i = 0; i < LEVEL_HEIGHT * LEVEL_WIDTH; i++)
        {
            var back = Instantiate(cellPrefabs[0], backGroundGroup);
            back.SetActive(false);
            backgoundQueue.Enqueue(back);
        }
    }
    /// <summary>
    /// 生成用バファー
    /// </summary>
    public CellType[,] Buffer { get => buffer; set => buffer = value; }
    /// <summary>
    /// エリアのリスト
    /// </summary>
    public List<Area> AreaList { get => areaList; set => areaList = value; }

    /// <summary>
    /// マップを自動生成
    /// </summary>
    /// <param name="useDebug">デバッグを使用するかどうか</param>
    public void GeneratorLevel(bool useDebug = false)
    {
        // マップの配列の初期化
        Buffer = new CellType[LEVEL_HEIGHT, LEVEL_WIDTH];

        // エリアの配列の初期化
        AreaList.Clear();

        // エリアのインスタンスを生成
        Area area = new Area(Vector2Int.zero, LEVEL_WIDTH, LEVEL_HEIGHT, 0);
        // Area 0 is the whole map, which SpritArea(0) starts from. Buffer is already a new array
        // here, so AllDeleteActor writes None into it, and BufferInit then overwrites every cell
        // with Wall.
        AreaList.Add(area);

        // 全てのアクターをバッファーから外して削除する
        AllDeleteActor();

        // バッファーを壁で初期化
        BufferInit(CellType.Wall);

        // 全て削除してリセット
        AllClear();

        // エリアを再帰を使って分割
        SpritArea(0);

        // デバッグをプレハブで表示
        if (useDebug)
        {
            // Runs before any room exists, so the numbers show the area outlines produced by
            // splitting; AllClear has already removed the previous markers.
            DisplayAreaNum();
        }

        // 部屋を作成
        CreateRoom();

        // 部屋と部屋の間の道を作成
        CreateHall();

        // 部屋や通路に出入り口を作成
        CreateDoor();

        // 行き止まりを壁で埋める
        FillTheSpace();

        // 床を作る処理
        BackgoundSetting();

        // Bufferの値に基づいて壁のプレハブを生成
        BufferPrint();
    }
    /// <summary>
    /// マップ上のランダムな座標を返す
    /// </summary>
    /// <returns>ランダムな座標</returns>
    public Vector3 GetRandomPos()
    {
        // Needs rooms assigned, so it only works after GeneratorLevel. Random.Range with ints
        // excludes the maximum: a room at pos.x 3 with width 4 gives rx in 3..6.
        int rx = 0;
        int ry = 0;
        do
        {
            // Picks a random area and then a random cell of its room; it retries until the cell is
            // None, so it skips cells that hold walls or actors.
            int roomRandom = Random.Range(0, AreaList.Count);
            rx = Random.Range(AreaList[roomRandom].room.pos.x, AreaList[roomRandom].room.width + AreaList[roomRandom].room.pos.x);
            ry = Random.Range(AreaList[roomRandom].room.pos.y, AreaList[roomRandom].room.height + AreaList[roomRandom].room.pos.y);
        } while (Buffer[ry, rx] != CellType.None);

        return GetPos(rx, ry);
    }
    /// <summary>
    /// 指定した位置が指定したタイプか調べる
    /// </summary>
    /// <param name="pos">位置</param>
    /// <param name="cell">調べるタイプ</param>
    /// <returns>true指定したタイプ、false指定してないタイプ</returns>
    public bool CheckBuffer(Vector3 pos, CellType cell)
    {
        // Compares the type at the truncated grid cell of pos, read through GetType.
        if (GetType(pos) == cell)
        {
            return true;
        }

        return false;
    }
    /// <summary>
    /// 指定した位置のバッファーを変更する
    /// </summary>
    /// <param name="pos">位置</param>
    /// <param name="cell">変更するタイプ</param>
    public void SetBuffer(Vector3 pos, CellType cell)
    {
        // The position is truncated to whole cells before indexing, so (2.7, 3.9) writes cell [3,
        // 2].
        var newPos = GetPos(pos);
        Buffer[(int)newPos.y, (int)newPos.x] = cell;
    }
    /// <summary>
    /// アクターをバッファーに設定する
    /// </summary>
    /// <param name="actor">アクター</param>
    public void SetActor(Actor actor)
    {
        // Adds the actor to the list only once, but writes its type at actor.pos on every call;
        // only that cell is written.
        if (!actorList.Contains(actor))
        {
            actorList.Add(actor);
        }

        SetBuffer(actor.pos, actor.type);
    }
    /// <summary>
    /// 指定した座標に存在するアクター
    /// </summary>
    /// <param name="pos">位置</param>
    /// <returns>アクター</returns>
    public Actor FindActorByPos(Vector3 pos)
    {
        // List.Find returns the first actor whose pos equals the truncated position, or null when
        // none matches.
        return actorList.Find(a => a.pos == GetPos(pos));
    }
    /// <summary>
    /// アクターを削除する
    /// </summary>
    /// <param name="actor">アクター</param>
    public void DeleteActor(Actor actor)
    {
        // The cell is set to None rather than to what lay under the actor.
        SetBuffer(actor.pos, CellType.None);
        actorList.Remove(actor);
    }
    /// <summary>
    /// 全てのアクターを削除する
    /// </summary>
    public void AllDeleteActor()
    {
        // Clears each actor's cell before emptying the list, so no actor type remains in Buffer.
        foreach (var actor in actorList)
        {
            SetBuffer(actor.pos, CellType.None);
        }
        actorList.Clear();
    }

    /// <summary>
    /// 指定した座標のマップ上に存在するタイプを返す
    /// </summary>
    /// <param name="pos">座標</param>
    /// <returns>タイプ</returns>
    public CellType GetType(Vector3 pos)
    {
        // Each component is cast to int first, so fractional positions map to the cell they fall
        // in.
        var newPos = GetPos((int)pos.x, (int)pos.y);
        return Buffer[(int)newPos.y, (int)newPos.x];
    }
    /// <summary>
    /// コンソールにマップを表示
    /// </summary>
    public void PrintMap()
    {
        string map = "";

        // Rows run from the highest y down so the console text has the same up direction as the
        // world.
        for (int y = LEVEL_HEIGHT - 1; y >= 0; y--)
        {
            for (int x = 0; x < LEVEL_WIDTH; x++)
            {
                var cell = GetType(GetPos(x, y));

                switch (cell)
                {
                    // One full-width character per CellType, so every row has LEVEL_WIDTH
                    // characters.
                    case CellType.None:
                        map += "＊";
                        break;
                    case CellType.Wall:
                        map += "＠";
                        break;
                    case CellType.Player:
                        map += "☆";
                        break;
                    case CellType.Enemy:
                        map += "★";
                        break;
                    case CellType.Item:
                        map += "♧";
                        break;
                    case CellType.Stairs:
                        map += "♤";
                        break;
                    case CellType.Trap:
                        map += "※";
                        break;
                }
            }

            // Ends the row so the next y starts a new line of the log.
            map += "\n";
        }

        Debug.Log(map);
    }

    /// <summary>
    /// 壁クラスを取得する
    /// </summary>
    /// <param name="pos">ワールド座標</param>
    /// <returns>壁クラス</returns>
    private GameObject GetWall(Vector3 pos)
    {
        // Grows the pool by one when it is empty, so a request never fails for lack of objects.
        if (wallQueue.Count == 0)
        {
            var m = Instantiate(cellPrefabs[1], wallGroup);
            m.SetActive(false);
            wallQueue.Enqueue(m);
        }

        var wall = wallQueue.Dequeue();
        wall.transform.position = pos;
        wall.SetActive(true);

        return wall;
    }
    /// <summary>
    /// 背景クラスを取得する
    /// </summary>
    /// <param name="pos">ワールド座標</param>
    /// <returns>背景クラス</returns>
    private GameObject GetBackgound(Vector3 pos)
    {
        // Same growth rule as GetWall, for the floor pool.
        if (backgoundQueue.Count == 0)
        {
            var m = Instantiate(cellPrefabs[0], backGroundGroup);
            m.SetActive(false);
            backgoundQueue.Enqueue(m);
        }

        var back = backgoundQueue.Dequeue();
        back.transform.position = pos;
        back.SetActive(true);

        return back;
    }
    /// <summary>
    /// 壁クラスを解放する
    /// </summary>
    /// <param name="wall">壁クラス</param>
    private void ReturnWall(GameObject wall)
    {
        // Only deactivates and enqueues; AllClear empties activeWalls afterwards so no object is
        // returned twice.
        wall.SetActive(false);
        wallQueue.Enqueue(wall);
    }
    /// <summary>
    /// 背景クラスを解放する
    /// </summary>
    /// <param name="back">背景クラス</param>
    private void ReturnBackgound(GameObject back)
    {
        back.SetActive(false);
        backgoundQueue.Enqueue(back);
    }

    /// <summary>
    /// 相対位置の計算
    /// </summary>
    /// <param name="x">マッピング配列X値</param>
    /// <param name="y">マッピング配列Y値</param>
    /// <returns>3次元座標</returns>
    private Vector3 GetPos(int x, int y)
    {
        // Grid to world: the grid cell (x, y) is placed at generatePos plus (x, y, 0).
        return generatePos + new Vector3(x, y);
    }
    /// <summary>
    /// 相対位置の計算
    /// </summary>
    /// <param name="vec">マッピング配列の座標</param>
    /// <returns>3次元座標</returns>
    private Vector3 GetPos(Vector3 vec)
    {
        // Truncates both components toward zero before the offset is added, for example (2.7, 3.9)
        // gives (2, 3).
        return GetPos((int)vec.x, (int)vec.y);
    }
    /// <summary>
    /// バッファー初期化
    /// </summary>
    private void BufferInit(CellType type)
    {
        // Writes through the field, which is the same array Buffer returns.
        for (int i = 0; i < LEVEL_HEIGHT; i++)
        {
            for (int j = 0; j < LEVEL_WIDTH; j++)
            {
                buffer[i, j] = type;
            }
        }
    }

    /// <summary>
    /// 指定した範囲のバッファーを設定する
    /// </summary>
    /// <param name="_x">左下座標X</param>
    /// <param name="_y">左下座標Y</param>
    /// <param name="_w">幅</param>
    /// <param name="_h">縦</param>
    /// <param name="type">設定するタイプ</param>
    private void BufferSetting(int _x, int _y, int _w, int _h, CellType type)
    {
        // Rejects the whole rectangle if any part lies outside the map, so nothing is written
        // partly; with a map width of 16, _x 14 and _w 3 end at 17 and write nothing. A width or
        // height of zero or less writes nothing because the loops do not run.
        if (_x < 0 || LEVEL_WIDTH < _x + _w || _y < 0 || LEVEL_HEIGHT < _y + _h || _w > LEVEL_WIDTH || _h > LEVEL_HEIGHT)
        {
            return;
        }

        for (int i = _y; i < _y + _h; i++)
        {
            for (int j = _x; j < _x + _w; j++)
            {
                Buffer[i, j] = type;
            }
        }
    }

    /// <summary>
    /// エリアを分割する
    /// 再帰を使う
    /// </summary>
    /// <param name="idx">Area配列の要素番号</param>
    private void SpritArea(int idx)
    {
        // 前の面積
        int preW = AreaList[idx].width;
        // The size before the cut is kept so a cut that is rejected can be undone.
        int preH = AreaList[idx].height;

        // 後の面積
        AreaList[idx].width /= 2;
        // Integer halving; the new area gets the remainder, so a width of 15 splits into 7 and 8.
        AreaList[idx].height /= 2;

        // 新しいエリアの横幅と縦幅
        int newW = preW - AreaList[idx].width;
        int newH = preH - AreaList[idx].height;

        var newPos = Vector2Int.zero;

        // 横で分けるか縦で分けるか
        if (Random.Range(0, 2) == 0)
        {
            // Cut side by side: the new area starts right of the halved width, and both parts keep
            // the full height.
            newPos.Set(AreaList[idx].pos.x + AreaList[idx].width, AreaList[idx].pos.y);
            newH = preH;
            AreaList[idx].height = preH;
        }
        else
        {
            // Cut one above the other: the new area starts above the halved height, and both parts
            // keep the full width.
            newPos.Set(AreaList[idx].pos.x, AreaList[idx].pos.y + AreaList[idx].height);
            newW = preW;
            AreaList[idx].width = preW;
        }

        // AreaList.Count is the index this area will get once it is added, so num matches its
        // position in the list.
        Area area = new Area(newPos, newW, newH, AreaList.Count);

        // 最小値に満たなかったら前の面積に戻す
        if (AreaList[idx].width < Area.AREA_SIZE_MIN || AreaList[idx].height < Area.AREA_SIZE_MIN ||
            area.width < Area.AREA_SIZE_MIN || area.height < Area.AREA_SIZE_MIN)
        {
            // A cut leaving either part under AREA_SIZE_MIN is undone and ends this branch. For
            // example, 16x16 splits into two 8x16 areas; an 8x16 area cut side by side would give
            // widths of 4 and is undone, while cut one above the other it gives two 8x8 areas.
            AreaList[idx].width = preW;
            AreaList[idx].height = preH;
            return;
        }

        // 区切る場所が作れたので新しいエリアを生成
        AreaList.Add(area);

        // 再帰呼出
        SpritArea(idx);
        // Splitting goes on for the area at idx and the entry after it, and each call stops once
        // its cut is rejected.
        SpritArea(idx + 1);

        return;
    }

    /// <summary>
    /// 背景にプレハブを生成
    /// </summary>
    private void BackgoundSetting()
    {
        // Places a floor object on every cell, including cells that get a wall object on top in
        // BufferPrint.
        for (int i = 0; i < LEVEL_HEIGHT; i++)
        {
            for (int j = 0; j < LEVEL_WIDTH; j++)
            {
                Vector3 pos = GetPos(j, i);
                var cell = GetBackgound(pos);
                activeBacks.Add(cell);
            }
        }
    }
    /// <summary>
    /// デバッグ用に番号を表示するプレハブを生成
    /// </summary>
    /// <param name="area">番号を表示するエリア</param>
    /// <param name="x">マッピング配列X値</param>
    /// <param name="y">マッピング配列Y値</param>
    private void CreateDebugNumber(Area area, int x, int y)
    {
        // The debug prefab must carry a UI Text component; it shows the area's num at that grid
        // cell.
        var pos = GetPos(x, y);
        var debug = Instantiate(debugPrefab, pos, Quaternion.identity, debugGroup);
        var text = debug.GetComponent<Text>();
        text.text = area.num.ToString();
    }
    /// <summary>
    /// エリアの境界線をデバッグで表示する
    /// </summary>
    private void DisplayAreaNum()
    {
        // Outlines each area: the full bottom and top rows, then the left and right columns
        // without their ends so the corners are not placed twice.
        foreach (var area in AreaList)
        {
            // 下
            for (int i = area.pos.x; i < area.pos.x + area.width; i++)
            {
                CreateDebugNumber(area, i, area.pos.y);
            }
            // 上
            for (int i = area.pos.x; i < area.pos.x + area.width; i++)
            {
                CreateDebugNumber(area, i, area.pos.y + area.height - 1);
            }
            // 左
            for (int i = area.pos.y + 1; i < area.pos.y + area.height - 1; i++)
            {
                CreateDebugNumber(area, area.pos.x, i);
            }
            // 右
            for (int i = area.pos.y + 1; i < area.pos.y + area.height - 1; i++)
            {
                CreateDebugNumber(area, area.pos.x + area.width - 1, i);
            }
        }
    }
    /// <summary>
    /// バッファーを参照して壁のプレハブを生成する
    /// </summary>
    private void BufferPrint()
    {
        // Only Wall cells get a wall object; floor and actor cells keep just the floor placed by
        // BackgoundSetting.
        for (int i = 0; i < LEVEL_HEIGHT; i++)
        {
            for (int j = 0; j < LEVEL_WIDTH; j++)
            {
                Vector3 pos = GetPos(j, i);

                if (Buffer[i, j] == CellType.Wall)
                {
                    var wall = GetWall(pos);
                    activeWalls.Add(wall);
                }
            }
        }
    }

    /// <summary>
    /// 部屋を作る
    /// </summary>
    private void CreateRoom()
    {
        // With int Random.Range excluding its maximum, x falls in arX+2 up to arX+arW-5, and w is
        // at most arX+arW-x-2, so the room ends by column arX+arW-3; at least two wall columns sit
        // on each side, and the same holds for rows. For an area at x 0 with width 8, x is 2 or 3;
        // x 2 gives w 3 or 4, and x 3 gives w 3.
        foreach (var area in AreaList)
        {
            int arX = area.pos.x;
            int arY = area.pos.y;
            int arW = area.width;
            int arH = area.height;

            int x = Random.Range(arX + 2, arX + arW - 4);
            int y = Random.Range(arY + 2, arY + arH - 4);
            int w = Random.Range(3, arX + arW - x - 1);
            int h = Random.Range(3, arY + arH - y - 1);

            Room room = new Room(new Vector2Int(x, y), w, h);

            area.room = room;

            // Carves the room floor; the bounds in BufferSetting never reject it because the room
            // lies inside its area.
            BufferSetting(x, y, w, h, CellType.None);
        }
    }

    /// <summary>
    /// 通路を作る
    /// </summary>
    private void CreateHall()
    {
        foreach (var area in AreaList)
        {
            // The rightmost column of each area becomes a corridor, except on the map's right
            // border.
            int x = area.pos.x + area.width - 1;
            int y = area.pos.y;
            int w = 1;
            int h = area.height;

            if (x != LEVEL_WIDTH - 1)
            {
                BufferSetting(x, y, w, h, CellType.None);
            }
        }
        foreach (var area in AreaList)
        {
            // The bottom row of each area becomes a corridor, except for areas on the map's bottom
            // edge; together with the columns this forms a grid along the area borders.
            int x = area.pos.x;
            int y = area.pos.y;
            int w = area.width;
            int h = 1;

            //一番下以外はエリアの下端を通路にする
            if (y != 0)
            {
                BufferSetting(x, y, w, h, CellType.None);
            }
        }
    }

    /// <summary>
    /// 入り口を作る
    /// </summary>
    private void CreateDoor()
    {
        //上
        foreach (var area in AreaList)
        {
            //入り口座標x
            int x = Random.Range(area.room.pos.x, area.room.pos.x + area.room.width);
            // The top path starts just above the room and runs through the area's top row, which
            // touches the corridor row of the area above. For area y 0, height 8 and room y 2,
            // height 3, it covers rows 5, 6 and 7.
            int y = area.room.pos.y + area.room.height;
            //入り口横幅(長さ)
            int w = 1;
            //入り口高さ(長さ)
            int h = area.pos.y + area.height - (area.room.pos.y + area.room.height);

            BufferSetting(x, y, w, h, CellType.None);
        }

        //下
        foreach (var area in AreaList)
        {
            // Runs from the area's bottom row, its corridor, up to the row just under the room.
            int x = Random.Range(area.room.pos.x, area.room.pos.x + area.room.width);
            int y = area.pos.y;
            int w = 1;
            int h = area.room.pos.y - area.pos.y;

            BufferSetting(x, y, w, h, CellType.None);
        }

        //右
        foreach (var area in AreaList)
        {
            // Runs from just right of the room through the area's right column, which is its
            // corridor.
            int x = area.room.pos.x + area.room.width;
            int y = Random.Range(area.room.pos.y, area.room.pos.y + area.room.height);
            int w = area.pos.x + area.width - (area.room.pos.x + area.room.width);
            int h = 1;

            BufferSetting(x, y, w, h, CellType.None);
        }

        //左
        foreach (var area in AreaList)
        {
            // Runs from the area's left column, next to the right corridor of the area to its
            // left, up to the column just before the room.
            int x = area.pos.x;
            int y = Random.Range(area.room.pos.y, area.room.pos.y + area.room.height);
            int w = area.room.pos.x - area.pos.x;
            int h = 1;

            BufferSetting(x, y, w, h, CellType.None);
        }
    }

    /// <summary>
    /// 周りの3方向以上が壁の床を壁で埋める
    /// 埋める場所が無くなるまで繰り返す
    /// </summary>
    private void FillTheSpace()
    {
        // The four straight neighbours; diagonals are not counted.
        Vector2Int[] dir = new Vector2Int[]
        {
            Vector2Int.up,
            Vector2Int.down,
            Vector2Int.right,
            Vector2Int.left
        };

        bool isLoop;

        //全エリアの空いたところすべて調べて、壁を作る
        do
        {
            //埋まるところがあるかどうか、1度も無ければループを抜ける
            isLoop = false;

            //全座標を調べる
            for (int i = 0; i < LEVEL_HEIGHT; i++)
            {
                // A cell filled in this pass is already seen as a wall by cells checked later in
                // the same pass.
                for (int j = 0; j < LEVEL_WIDTH; j++)
                {
                    //床なら調べる、壁なら調べる必要がない
                    if (Buffer[i, j] != CellType.Wall)
                    {
                        // Counts walls among the four neighbours.
                        int cnt = 0;
                        Vector2Int current = new Vector2Int(j, i);

                        //床の上下左右を確認、壁ならカウントする
                        for (int k = 0; k < 4; k++)
                        {
                            Vector2Int next = current + dir[k];

                            //マップの外だったら壁として扱う
                            if (next.x < 0 || next.x >= LEVEL_WIDTH || next.y < 0 || next.y >= LEVEL_HEIGHT)
                            {
                                cnt++;
                                continue;
                            }

                            //今のバッファーが壁だったらカウント
                            if (Buffer[next.y, next.x] == CellType.Wall)
                            {
                                cnt++;
                            }
                        }

                        //周りが3つ以上で壁で埋まるなら、今の座標は壁になる
                        if (cnt >= 3)
                        {
                            // A non-wall cell with at least three wall neighbours is a dead end;
                            // filling it can make the cell before it a dead end, so a corridor
                            // stub shrinks one cell at a time until the loop ends after a pass
                            // that changes nothing.
                            Buffer[i, j] = CellType.Wall;
                            isLoop = true;
                        }
                    }
                }
            }
            //isLoopがfalseになるまで上の処理を繰り返す
        } while (isLoop);
    }

    /// <summary>
    /// 全て削除してリセット
    /// </summary>
    private void AllClear()
    {
        // Unity's Destroy removes the old markers at the end of the frame, and a new Debug group
        // is created at once so this generation's markers are not destroyed with them.
        Destroy(debugGroup.gameObject);
        debugGroup = new GameObject("Debug").transform;
        debugGroup.parent = transform;

        // Every floor and wall from the previous generation goes back to its pool before new ones
        // are taken.
        foreach (var back in activeBacks)
        {
            ReturnBackgound(back);
        }
        // Emptied so the next AllClear does not return the same objects again.
        activeBacks.Clear();

        foreach (var wall in activeWalls)
        {
            ReturnWall(wall);
        }
        activeWalls.Clear();
    }
}
