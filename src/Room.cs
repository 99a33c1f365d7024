using UnityEngine;

/// <summary>
/// エリア内の空間情報
/// </summary>
public class Room
{
    // 左下座標
    public Vector2Int pos;
    // 横幅
    public int width;
    // 縦幅
    public int height;

    /// <summary>
    /// ルームのコンストラクタ
    /// </summary>
    /// <param name="pos">左下座標</param>
    /// <param name="w">横幅</param>
    /// <param name="h">縦幅</param>
    public Room(Vector2Int pos, int w, int h)
    {
        // Spans pos.x..pos.x+width-1 by pos.y..pos.y+height-1; CreateRoom makes sides of at least
        // 3.
        this.pos = pos;
        width = w;
        height = h;
    }
}
