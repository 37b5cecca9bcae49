/*
 * Two ad types with explicit integer values zero and one.
 */
using UnityEngine;

// 广告类型
public enum eAdsType
{
    Menu_StartGame = 0,
    Gaming_NewGame = 1
}
