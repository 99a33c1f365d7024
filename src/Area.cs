using UnityEngine;

/// <summary>
/// マップ用のエリア
/// </summary>
public class Area
{
    // エリアの最小値
    public const int AREA_SIZE_MIN = 8;

    // エリアの左下座標
    public Vector2Int pos;
    // エリアの横幅
    public int width;
    // エリアの縦幅
    public int height;
    // エリアの管理番号
    public int num;
    // エリアの中にあるルーム
    public Room room;

    /// <summary>
    /// エリアのコンストラクタ
    /// </summary>
    /// <param name="pos">左下座標</param>
    /// <param name="width">横幅</param>
    /// <param name="height">縦幅</param>
    /// <param name="num">管理番号</param>
    public Area(Vector2Int pos, int width, int height, int num)
    {
        this.pos = pos;
        this.width = width;
        this.height = height;
        // Equals this area's index in AreaList when SpritArea creates it.
        this.num = num;
        // Stays null until CreateRoom assigns a room; CreateDoor and GetRandomPos use it without
        // checking.
        this.room = null;
    }
}
