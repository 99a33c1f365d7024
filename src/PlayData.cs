/*
 * Run data holding score, hunger and max hunger. The setters keep hunger within 0..maxHungry, and
 * isGameOver turns true once hunger reaches 0.
 */
using UnityEngine;

[System.Serializable]
public class PlayData
{
    [SerializeField] int score;
    [SerializeField] int maxHungry = 100;
    [SerializeField] int hungry = 100;


    /// <summary>
    /// Stores the values with no clamping.
    /// </summary>
    public PlayData(int score, int maxHungry, int hungry)
    {
        this.score = score;
        this.maxHungry = maxHungry;
        this.hungry = hungry;
    }
    /// <summary>
    /// Applies deltas through the setters so the clamps hold. MaxHungry goes first, so the hunger
    /// delta is clamped against the new max: 100/100 plus +20 max and +10 hunger gives 110/120.
    /// </summary>
    public void AddData(PlayData d)
    {
        Score += d.Score;
        MaxHungry += d.MaxHungry;
        Hungry += d.Hungry;
    }

    public int MaxHungry
    {
        get { return maxHungry; }
        set
        {
            maxHungry = value;
            // Lowering the max pulls hunger down with it; raising the max leaves hunger unchanged.
            if (maxHungry < hungry)
            {
                hungry = maxHungry;
            }
        }
    }
    public int Score
    {
        get { return score; }
        set
        {

            score  = value;


        }
    }
    public int Hungry
    {
        get { return hungry; }
        set
        {
            hungry = value;
            if (hungry > maxHungry)
            {
                hungry = maxHungry;
            }
            else if (hungry < 0)
            {
                hungry = 0;
            }
        }
    }
    public bool isGameOver
    {
        get
        {
            return hungry <= 0;
        }
    }
}
