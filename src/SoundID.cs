/*
 * Names the sounds passed to SoundManager.PlaySound; the values follow declaration order, starting
 * from zero.
 */
using UnityEngine;

public enum SoundID
{
    HITMARKER,
    ZAP_SHOT,
    PISTOL_SHOT,
    GUN_RELOAD,
    ENEMY_HIT,
    BLASTER_RELOAD,
    ENEMY_DEATH,
    ZAP_RELOAD_PLUG,
    ZAP_RELOAD_CHARGE,
    CD_SHOT,
    CD_RELOAD_HOT,
    CD_RELOAD_TWIST,
}
