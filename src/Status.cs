/*
 * Combat stats with clamping setters: hp stays within 0..maxHp, attack never drops below 0, and
 * isDead is true at hp 0. AddStatus adds a delta through the setters.
 */
using UnityEngine;

[System.Serializable]
public class Status
{
    [SerializeField] int maxHp;
    [SerializeField] int hp;
    [SerializeField] int atk;

    /// <summary>
    /// The constructor does not clamp; Unit.Bump uses Status(0, 0, 15) only to carry an Attack of
    /// 15.
    /// </summary>
    public Status(int maxHp = 100, int hp = 100, int atk = 10)
    {
        this.maxHp = maxHp;
        this.hp = hp;
        this.atk = atk;
    }
    public void AddStatus(Status s)
    {
        // MaxHp goes first so a max increase can also raise hp: 80/100 plus +20 max and +30 hp
        // gives 110/120.
        MaxHp += s.MaxHp;
        Hp += s.Hp;
        Attack += s.Attack;
    }

    public bool isDead
    {
        get
        {
            return hp <= 0;
        }
    }

    public int Hp
    {
        get { return hp; }
        set
        {
            hp = value;
            if (hp > maxHp)
            {
                hp = maxHp;
            }
            else if (hp < 0)
            {
                hp = 0;
            }
        }
    }
    public int MaxHp
    {
        get { return maxHp; }
        set
        {
            maxHp = value;
            if (hp > maxHp)
            {
                hp = maxHp;
            }
        }
    }
    public int Attack
    {
        get { return atk; }
        set
        {
            atk = value;
            if (atk < 0)
            {
                atk = 0;
            }
        }
    }
}
