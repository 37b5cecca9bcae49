/*
 * Game states start, playing, stop and failed, declared in that order.
 */
using UnityEngine;

public enum GameState
{
    start,playing,stop,failed
}
