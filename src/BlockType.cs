/*
 * Enumerations for block shape, plus common versus boss block kind.
 */
using UnityEngine;

public enum BlockType
{
    Cube, Circle,Hexagon, none
}

public enum BlockType2
{
    Common, Boss
}
