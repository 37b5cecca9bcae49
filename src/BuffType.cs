/*
 * Buff kinds ice, speed and fire power, plus a none value.
 */
using UnityEngine;

public enum BuffType
{
    BuffIce, BuffSpeed, BuffFirePower,none
}
