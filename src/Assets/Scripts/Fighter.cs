/*
 * Drives one combatant frame by frame: the public Do and Move methods, called from outside, return
 * at once when the round has ended and otherwise only start an animation and set a flag, and
 * Update then advances whichever jump, attack, block or death-sink state is flagged. Each attack
 * applies its damage once, halfway through its clip, and only if the opponent fetched in Start is
 * within BasicAttackDistance. FightingInterface.Instance supplies the opponent, movement limits,
 * round-end state and per-fighter sounds, so it must exist before Start runs.
 */
using UnityEngine;

public class Fighter : MonoBehaviour
{

    public int Health { get { return health; }}
    /// <summary>
    /// Zero or negative health counts as inactive.
    /// </summary>
    public bool Active { get { return health > 0; } }
    public FighterType Type;
    Fighter Enemy;

    public bool AI;
    public bool AIDecrease;

    //Move
    public float Speed = 3f;
    public bool Rotated;

    //Jump
    public float JumpSpeed = 5f;
    public float JumpHeight = 2f;

    //Attack
    public int BasicAttackDamage = 15;
    public float BasicAttackDistance = 1.5f;
    public int SecondAttackDamage = 25;

    //Block
    public bool Blocked;
    public float BlockTime = 1f;
    public float BlockReduction = 0.25f;
    float blockTimer;

    //Death
    public bool DeathToDown;
    /// <summary>
    /// Target height for the death sink; from y 0 at 0.5 units per second it takes 1.2 seconds.
    /// </summary>
    float DeathDown = -0.6f;
    float DeathDownSpeed = 0.5f;

    
    public Animation Anim;
    Vector3 startPosition;
    public int MaxHealth = 100;
    int health;
    bool inAir;
    /// <summary>
    /// True while a jump is still rising; cleared once y passes JumpHeight.
    /// </summary>
    bool up;
    bool attacked;
    bool second_attacked;
    /// <summary>
    /// Shared by both attacks and reset when either starts, so each swing hits at most once.
    /// </summary>
    bool damageDealed;
    bool death;

    // Use this for initialization
    void Start()
    {

        startPosition = new Vector3(transform.position.x, transform.position.y,
            transform.position.z);

        if (AIDecrease && AI)
        {
            // Example: 100 / 1.5 = 66.67, truncated to 66.
            MaxHealth = (int)(MaxHealth / 1.5f);
        }
        health = MaxHealth;

        // Looked up once here; EnemyInFront and DealDamage read it every frame.
        Enemy = FightingInterface.Instance.GetEnemy(this);

        Anim.Play("StartWalk");
    }

    public void AddHealth(int added) {
        health += added;
    }

    // Update is called once per frame
    void Update()
    {
        if (death)
        {
            Death();
        }

        // Turning is held off while airborne, so a fighter never flips in mid-jump.
        if (!EnemyInFront() && !inAir)
        {
            Rotate();
        }

        if (inAir)
        {
            Jump();
        }

        if (attacked)
        {
            Attack();
        }

        if (second_attacked)
        {
            SecondAttack();
        }

        if (Blocked)
        {
            
            // The block lasts until the timer first exceeds BlockTime; DoBlock resets the timer.
            if (blockTimer > BlockTime)
            {
                Anim.Play("Stand");
                Blocked = false;
            }
            else {
                blockTimer += Time.deltaTime;
            }
        }
    }

    void Death() {
        // Without DeathToDown the flag clears at once and the body stays in place.
        if(!DeathToDown)
        {
            death = false;
            return;
        }
        if (transform.position.y > DeathDown)
        {
            transform.position -= new Vector3(0,DeathDownSpeed * Time.deltaTime,0); 
        }
        else
        {
            death = false;
        }
    }

    bool EnemyInFront() {
        // A yaw strictly between 5 and 355 degrees, such as 180, is one facing and a yaw within 5
        // of 0 is the other. The enemy counts as behind only when it is more than 1 unit past on
        // z, so small z gaps do not trigger a turn.
        if (transform.rotation.eulerAngles.y + 5 < 360
            && transform.rotation.eulerAngles.y - 5 > 0)
        {
            if (Enemy.transform.position.z - 1 > transform.position.z)
            {
                return false;
            }
            return true;
        } else {
            if (Enemy.transform.position.z + 1 < transform.position.z)
            {
                return false;
            }
            return true;
        }
    }

    void Rotate() {
        transform.Rotate(new Vector3(0,180,0));
        // Flips on every half-turn, recording which of the two facings is current.
        Rotated = !Rotated;
    }

    void Jump() {

        // Scales the step by the height left: with JumpHeight 2 the factor is 2.1 at y 0 and 0.2
        // at y 1.9, so the rise slows near the top; falling, it grows again as y drops.
        float distance = 0.1f + (JumpHeight - transform.position.y);

        if (transform.position.y > JumpHeight)
        {
            up = false;
        }


        if (up)
        {
            transform.position += transform.up * JumpSpeed * Time.deltaTime * distance;
        }
        else {
            if (transform.position.y > 0)
            {
                transform.position -= transform.up * JumpSpeed * Time.deltaTime * distance;
            }
            else {
                // Snaps y to exactly 0 and ends the jump, treating 0 as the ground.
                transform.position -= new Vector3(0,transform.position.y,0);
                inAir = false;
            }
        }
    }

    void Attack() {
        
        // Once the clip stops the attack ends, and Stand is restored unless Death has taken over.
        if (!Anim.IsPlaying("BasicAttack"))
        {
            if (!Anim.IsPlaying("Death"))
            {
                Anim.Play("Stand");
            }
            attacked = false;
        }
        else if (Anim["BasicAttack"].normalizedTime > 0.5f && !damageDealed)
        {
            // Damage lands on the first frame past the clip's midpoint.
            DealDamage(BasicAttackDamage);
            damageDealed = true;
        }
    }

    void SecondAttack()
    {

        // Same flow as Attack, for the second attack's clip and damage.
        if (!Anim.IsPlaying("SecondAttack"))
        {
            if (!Anim.IsPlaying("Death"))
            {
                Anim.Play("Stand");
            }
            second_attacked = false;
        }
        else if (Anim["SecondAttack"].normalizedTime > 0.5f && !damageDealed)
        {
            DealDamage(SecondAttackDamage);
            damageDealed = true;
        }
        
    }

    void DealDamage(int damage) {
        // Distance is in 3D, so height difference counts, and both attacks use the same range.
        if (Vector3.Distance(transform.position, Enemy.transform.position) < BasicAttackDistance) {
            Enemy.TakeDamage(damage);
        }
    }

    public void MoveForward()
    {
        if (FightingInterface.Instance.roundEnd)
        {
            return;
        }
        if (!Anim.IsPlaying("StartWalk") && !Anim.IsPlaying("Walk")) {
            // Sound and Walk restart only when no walk clip is playing, so holding input plays
            // them once per clip.
            SoundPlayer.PlaySound(FightingInterface.Instance.MoveSound[FightingInterface.GetIndex(this)], false);
            Anim.Play("Walk");
        }
        Vector3 step = transform.forward * Speed * Time.deltaTime;
            // The step is dropped when CanMove rejects the new position.
            if (FightingInterface.Instance.CanMove(transform.position + step))
        {
            transform.position += step;
        }
    }

    public void MoveBackward()
    {
        if (FightingInterface.Instance.roundEnd)
        {
            return;
        }
        if (!Anim.IsPlaying("StartWalk") && !Anim.IsPlaying("Walk"))
        {
            SoundPlayer.PlaySound(FightingInterface.Instance.MoveSound[FightingInterface.GetIndex(this)], false);
            Anim.Play("Walk");
        }
        // Same as MoveForward with the step reversed.
        Vector3 step = -transform.forward * Speed * Time.deltaTime;
        if (FightingInterface.Instance.CanMove(transform.position + step))
        {
            transform.position += step;
        }
    }


    public void TakeDamage(int damage) {

        if (!Blocked)
        {
            SoundPlayer.PlaySound(FightingInterface.Instance.DamageSound[FightingInterface.GetIndex(this)], false);
            health -= damage;
        }
        else {
            SoundPlayer.PlaySound(FightingInterface.Instance.BlockSound[FightingInterface.GetIndex(this)], false);
            // Example: 25 blocked at 0.25 gives 6.25, truncated to 6.
            health -= (int)(damage * BlockReduction);
        }
        // AttackEffect runs only when a non-AI fighter is hit.
        if (!AI)
        {
            FightingInterface.Instance.AttackEffect();
        }
    }


    public void Respawn() {
        // Same as setting position to startPosition.
        transform.position += startPosition - transform.position;
        // For a reduced AI fighter this is the already lowered MaxHealth.
        health = MaxHealth;
        Anim.Play("Stand");
    }

    public void DoJump()
    {
        if (FightingInterface.Instance.roundEnd)
        {
            return;
        }
        if (!inAir)
        {
            SoundPlayer.PlaySound(FightingInterface.Instance.JumpSound, false);
            Anim.Play("Jump");
            inAir = true;
            up = true;
        }
    }
    public void DoAttack()
    {
        if (FightingInterface.Instance.roundEnd)
        {
            return;
        }
        // Ignored while an attack is running, so input cannot restart it.
        if (!attacked)
        {
            SoundPlayer.PlaySound(FightingInterface.Instance.AttackSound[FightingInterface.GetIndex(this)], false);
            Anim.Play("BasicAttack");
            attacked = true;
            damageDealed = false;
        }
    }

    public void DoSecondAttack()
    {
        if (FightingInterface.Instance.roundEnd)
        {
            return;
        }
        if (!second_attacked)
        {
            SoundPlayer.PlaySound(FightingInterface.Instance.SecondAttackSound[FightingInterface.GetIndex(this)], false);
            Anim.Play("SecondAttack");
            second_attacked = true;
            // Rearms the once-per-swing hit check for the new attack.
            damageDealed = false;
        }
    }

    public void DoBlock() {
        if (FightingInterface.Instance.roundEnd)
        {
            return;
        }
        if (!Blocked)
        {
            Anim.Play("Block");
            Blocked = true;
            blockTimer = 0;
        }
    }


    public void DoDeath() {
        // Update keeps calling Death until the sink finishes.
        death = true;
        Anim.Play("Death");
    }

    public void Stand() {
        Anim.Play("Stand");
    }

}
