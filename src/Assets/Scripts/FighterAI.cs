/*
 * Steers its own Fighter toward the opponent until within BasicAttackDistance, then attacks every
 * AttackDelay seconds, picking basic or second attack with even odds; it does nothing while the
 * end game menu is shown.
 */
using UnityEngine;

public class FighterAI : MonoBehaviour {

    public Fighter Own;
    public Fighter Enemy;
    public float AttackDelay = 0.75f;
    float attackTimer = 0;

    void Start() {
        // Starting at AttackDelay lets the first attack come one frame after reaching range.
        attackTimer = AttackDelay;
        Own = gameObject.GetComponent<Fighter>();
        Enemy = FightingInterface.Instance.GetEnemy(Own);
    }

    void Update() {

        if (UserInterface.instance.IsEndGameMenuActive)
        {
            return;
        }
        
        if (Vector3.Distance(transform.position,
                Enemy.transform.position) > Own.BasicAttackDistance)
        {
            Own.MoveForward();
        }
        else {
            if (attackTimer > AttackDelay)
            {
                if (Random.value > 0.5f)
                {
                    Own.DoAttack();
                }
                else {
                    Own.DoSecondAttack();
                }
                // The timer resets only after an attack, so time gathered before stepping out of
                // range is kept.
                attackTimer = 0;
            }
            else {
                attackTimer += Time.deltaTime;
            }
        }
    }
}
