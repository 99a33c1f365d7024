/*
 * Player driven by keyboard input. Each ActorUpdate reads the input: Space readies the stored
 * equipment, and a direction press then either places that item on the adjacent cell or moves one
 * cell. Hit resolves what a move ran into, and Walk spends hunger except while slipping.
 */
using UnityEngine;


public class Player : Unit
{
    /// <summary>
    /// prevTime and moveDelay allow one direction action per 0.3 s.
    /// </summary>
    float prevTime;
    float moveDelay = 0.3f;
    EquipItem currEquip;

    public override bool ActorUpdate()
    {
        // If Unit logic already made a forced slip move, or the player is dead, the method returns
        // true without reading input.
        if (!base.ActorUpdate())
            return true;

        if (Input.GetKeyDown(KeyCode.Space))
        {
            if (GameManager.instance.Equip != null)
            {
                // The item moves out of GameManager.Equip into currEquip, so the next direction
                // press places it.
                currEquip = GameManager.instance.Equip;
                GameManager.instance.Equip = null;
                SoundManager.instance.Play("Equip", false, 1);
            }
        }

        if (Time.time - prevTime > moveDelay)
        {
            float posX = Input.GetAxisRaw("Horizontal");
            float posY = Input.GetAxisRaw("Vertical");

            Vector3 inputVec = Vector3.zero;

            // Horizontal input wins when both axes are pressed, so moves are never diagonal.
            if (posX != 0)
            {
                inputVec = new Vector3(posX, 0, 0);
            }
            else if (posY != 0)
            {
                inputVec = new Vector3(0, posY, 0);
            }

            if (inputVec != Vector3.zero)
            {
                prevTime = Time.time;
                // With an item readied, the direction places it instead of moving. On a blocked
                // cell the item goes back to GameManager.Equip. Both paths return false, unlike a
                // move.
                if (currEquip != null)
                {
                    if (GameManager.instance.Level.CheckBuffer(pos + inputVec, CellType.None))
                    {
                        currEquip.Use(pos + inputVec);
                        currEquip = null;
                        SoundManager.instance.Play("PickUp", true, 1);
                    }
                    else
                    {
                        SoundManager.instance.Play("Stun", true, 0.5f);
                        GameManager.instance.Equip = currEquip;
                        currEquip = null;
                    }
                }
                else
                {
                    Move(inputVec);
                    return true;
                }

            }
        }
        AnimPlay();
        return false;
    }

    public override void Hit(Actor other)
    {
        base.Hit(other);
        if (other.type == CellType.Stairs)
        {
            GameManager.instance.NextFloor();
        }
        else if (other.type == CellType.Item)
        {
            if (other is EquipItem)
            {
                // The equipment goes into GameManager.Equip and is removed from the map.
                SoundManager.instance.Play("PickUp", true, 1);
                EquipItem item = (EquipItem)other;
                GameManager.instance.Equip = item;
                item.Delete();
            }
            else if(other is UseItem)
            {
                UseItem item = (UseItem)other;
                // Reading Value plays the pickup sound. Each data and status read then rolls new
                // numbers, and the HUD is refreshed.
                ItemValue itemData = item.Value;
                GameManager.instance.AddData(itemData.data);
                GetStatus().AddStatus(itemData.status);
                GameManager.instance.UI.SetPlayerHpbar(GetStatus().Hp, GetStatus().MaxHp);
                GameManager.instance.UI.SetAtk(GetStatus().Attack);

                item.Delete();
            }
            else if(other is MagicKey)
            {
                // The key is not deleted; GameClear handles the end of the run.
                MagicKey item = (MagicKey)other;
                item.GameClear();
            }
        }
        else if (other.type == CellType.Enemy)
        {
            GameManager.instance.SetCommand(new AttackCommand(other, this));
            SetAnimState(AnimState.Attack, true);
        }
    }

    public override void Damaged(Status damage)
    {
        base.Damaged(damage);
        // Keeps the HUD HP bar in step after every hit.
        GameManager.instance.UI.SetPlayerHpbar(GetStatus().Hp, GetStatus().MaxHp);
    }

    public override void Stuning()
    {
        SoundManager.instance.Play("Stun", true, 0.5f);
        SetAnimState(AnimState.CantMove, true);
    }
    public override void Walk()
    {
        base.Walk();
        // Any step not made while slipping costs 1 or 2 hunger, since the integer range excludes
        // 3.
        if (state != State.Slip)
            GameManager.instance.AddHungry(-Random.Range(1, 3));

        if (state == State.Normal)
        {
            SoundManager.instance.Play("FootStep0", true, 0.5f);
            SetAnimState(AnimState.Move, true);
        }

        else if (state == State.Slip)
        {
            SoundManager.instance.Play("Slip", false, 0.5f);
            SetAnimState(AnimState.Slip, true);
        }
    }
}
