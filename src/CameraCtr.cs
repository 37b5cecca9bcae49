/*
 * Returns the main orthographic camera's visible world rectangle: size 5 and aspect 0.5 at the
 * origin give left -2.5, bottom -5, width 5, height 10.
 */
using UnityEngine;

public static class CameraCtr
{
    public static Rect GetScreenRect()
    {
        var camera = Camera.main;

        var height = 2 * camera.orthographicSize;
        var width = height * camera.aspect;

        var cameraPos = camera.transform.position;

        var left = cameraPos.x - width / 2;
        var bottom = cameraPos.y - height / 2;

        return new Rect(left, bottom, width, height);
    }
}
