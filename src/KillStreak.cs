/*
 * Holds the data of one kill: its time, enemy type, cause, whether the player was airborne, and a
 * bullet fire time.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class KillStreak
{
    public float time;
    public EnemyManager.EnemyType enemyType;
    public enum KilledBy { NULL, DUNK, LASER, MULTI_LASER, BIG_JUMP, BIG_BULLET, JUMP, REFLECTED, FIREBALL, GUNBLADE, HOOP, GUARDIAN, MOLE, DASH }
    public KilledBy killedBy;
    public bool playerInTheAir;
    public float firedBulletTime;

    public KillStreak(EnemyManager.EnemyType type, Enum killedBy, float time, bool playerInTheAir, float firedBulletTime)
    {
        this.time = time;
        enemyType = type;
        this.playerInTheAir = playerInTheAir;
        this.firedBulletTime = firedBulletTime;

        // A null cause leaves killedBy at NULL; any other value must be a KilledBy or the cast
        // throws.
        if (killedBy != null)
        {
            this.killedBy = (KilledBy)killedBy;
        }
    }
}
