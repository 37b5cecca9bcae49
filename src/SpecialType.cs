/*
 * Special item kinds star, ball and buff, plus none.
 */
using UnityEngine;

public enum SpecialType
{
    star,ball,buff,none
}
