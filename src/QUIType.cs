/*
 * Language values with explicit integers, and window or popup panel kinds.
 */
using UnityEngine;

/* 语言的类型 */
public enum eLanguageType
{
    English = 0,
    Chinese = 1,
    None = 2
}

public enum ePanelType
{
    Window,
    Popup,
    None
}
