/*
 * Touching this item ends the run: Player.Hit calls GameClear, which reports it and plays the
 * clear sound.
 */
using UnityEngine;

public class MagicKey : Item
{
    public void GameClear()
    {
        GameManager.instance.GameClear();
        SoundManager.instance.Play("Clear", false, 1);
    }
}
