/*
 * Draws a two-segment aiming line. ShowMySelf turns the object to a given angle and casts a 2D ray
 * against layer 11. It bounces the ray once off the first hit, then stretches two sliced child
 * sprites: one from the origin to the first hit, one from the first hit to the second.
 * InitGameObject runs from Start and must find both sprites by name first, because ShowMySelf
 * draws nothing while either reference is null. DoDestroy clears those references, which stops
 * drawing again.
 */
using UnityEngine;

public class ArrowLine : MonoSingleton<ArrowLine>
{

    private SpriteRenderer _lineSpriteRenderer;
    private SpriteRenderer _refractionRenderer;
    private LineRenderer _lineRenderer;
    private double _maxDistance;

    /// <summary>
    /// Added along each hit normal so the restarted ray begins clear of the surface, and subtracted
    /// from the reflected segment's length.
    /// </summary>
    private float circleRadius = 0.08f; //主箭头圆直径
    /// <summary>
    /// Number of hits gathered per call and the size of the hit-point array, so index 1 is the last
    /// slot the sprites read.
    /// </summary>
    private int maxTrack =2;


    void Start()
    {
        // Screen diagonal in pixels; for 1920×1080 it is about 2203.
        _maxDistance = Mathf.Sqrt(Screen.width * Screen.width + Screen.height * Screen.height);
        InitGameObject();
    }

    protected void InitGameObject()
    {
        transform.localEulerAngles = new Vector3(0f, 0f, 0f);
        _lineRenderer = GetComponent<LineRenderer>();
        // Sprites are matched by exact GameObject name. If several share a name, the last one in
        // the returned array wins.
        SpriteRenderer[] _allSpriteRenderer = GetComponentsInChildren<SpriteRenderer>();
        for (int i = 0; i < _allSpriteRenderer.Length; i++)
        {
            if (_allSpriteRenderer[i].gameObject.name == "arrow_sprite")
            {
                _lineSpriteRenderer = _allSpriteRenderer[i];
            }

            if (_allSpriteRenderer[i].gameObject.name == "refraction_sprite")
            {
                _refractionRenderer = _allSpriteRenderer[i];
            }
        }

        if (_lineSpriteRenderer != null)
        {
            // Sliced mode lets ShowMySelf stretch the sprite by setting size instead of scaling
            // its transform.
            _lineSpriteRenderer.drawMode = SpriteDrawMode.Sliced;
            // Centered and unrotated so the sprite follows exactly the parent rotation set in
            // ShowMySelf.
            _lineSpriteRenderer.transform.localPosition = Vector3.zero;
            _lineSpriteRenderer.transform.localRotation = Quaternion.identity;
        }
        else
        {
            Debug.Log(" ArrowLine 缺少线的精灵");
        }

        if (_refractionRenderer != null)
        {
            _refractionRenderer.drawMode = SpriteDrawMode.Sliced;
            _refractionRenderer.transform.localPosition = Vector3.zero;
            _refractionRenderer.transform.localRotation = Quaternion.identity;
        }
        else
        {
            Debug.Log(" ArrowLine 缺少反射线的精灵");
        }
    }

    public void DoDestroy()
    {
        // Reactivates the object and zeroes its world rotation, then drops both sprite references.
        // ShowMySelf skips drawing until InitGameObject finds them again.
        transform.gameObject.SetActive(true);
        transform.eulerAngles = Vector3.zero;
        _lineSpriteRenderer = null;
        _refractionRenderer = null;
    }

    public void ShowMySelf(float angle, float height, float rate)
    {
        float transitionSpeed = 1f;

        var nowAngle = transform.eulerAngles;
        // With t = 1, Lerp returns angle exactly, so the rotation is set at once rather than
        // eased.
        float originAngle = Mathf.Lerp(nowAngle.z, angle, transitionSpeed);

        // The sprite's length runs along local up, so a direction of 90° (straight up) needs
        // rotation 0; hence the -90.
        transform.eulerAngles = new Vector3(0, 0, originAngle - 90);

        if (_lineSpriteRenderer != null && _refractionRenderer != null)
        {
            Vector2 vector = Vector2.zero;
            // Unit direction from the angle in degrees: 0° gives (1,0) and 90° gives (0,1).
            vector.x = Mathf.Cos(angle * Mathf.Deg2Rad);
            vector.y = Mathf.Sin(angle * Mathf.Deg2Rad);

            Vector2 rayorigin = new Vector2(transform.position.x, transform.position.y);
            Vector2 reflectDir = Vector2.zero;
            Ray2D ray = new Ray2D(rayorigin, vector);

            int currentTrack = 0;
            Vector2 [] allPoints = new Vector2[maxTrack];
            // Each pass casts up to 100 units against layer 11 only, stores the hit point and
            // restarts the ray just off the surface along the reflection. A miss ends the loop
            // early.
            do
            {
                if (currentTrack == 0)
                {
                    Debug.DrawRay(ray.origin, ray.direction * 10, Color.blue);
                    RaycastHit2D hit = Physics2D.Raycast(ray.origin, ray.direction, 100, 1 << 11);
                    if (hit.collider == null)    //没有碰撞内容
                        break;
                    reflectDir = Vector2.Reflect(ray.direction, hit.normal);
                    // Example: a hit normal of (0,1) with radius 0.08 gives offset (0.01, 0.09),
                    // which lifts the new origin off the surface.
                    Vector2 offset = GetOffsetVector2(hit.normal, circleRadius) ;
                    ray = new Ray2D(hit.point + offset, reflectDir);

                    Debug.DrawRay(hit.point, hit.normal * 3, Color.yellow);
                    Debug.DrawRay(hit.point, reflectDir * 5, Color.green);
                    allPoints[currentTrack] = hit.point;
                    currentTrack++;
                    // Hidden after the first hit and shown again only when the bounced ray also
                    // hits, so the reflection sprite appears only with a second hit point.
                    _refractionRenderer.enabled = false;
                }
                else
                {
                    RaycastHit2D hit = Physics2D.Raycast(ray.origin, ray.direction, 100, 1 << 11);
                    if (hit.collider == null)    //没有碰撞内容
                        break;
                    reflectDir = Vector2.Reflect(ray.direction, hit.normal);
                    var offset = GetOffsetVector2(hit.normal, circleRadius);
                    ray = new Ray2D(hit.point+offset, reflectDir);
                    Debug.DrawRay(hit.point, hit.normal * 3, Color.yellow);
                    Debug.DrawRay(hit.point, reflectDir * 5, Color.red);
                    allPoints[currentTrack] = hit.point;
                    currentTrack++;
                    _refractionRenderer.enabled = true;
                }
            } while (currentTrack < maxTrack );

            var originSize = _lineSpriteRenderer.size;
            // Height is the origin-to-first-hit distance times 5; a hit 2 units away gives height
            // 10.
            Vector2 size2 = new Vector2(originSize.x, Vector2.Distance(allPoints[0], rayorigin)*5);
            _lineSpriteRenderer.size = size2;

            // Second segment length minus circleRadius, times 3, keeping the main sprite's width.
            // Example: hits 1.08 apart give (1.08 - 0.08) * 3 = 3.
            size2 = new Vector2(_lineSpriteRenderer.size.x, (Vector2.Distance(allPoints[0], allPoints[1])- circleRadius) * 3);
            _refractionRenderer.size = size2;
            _refractionRenderer.transform.position = new Vector2(allPoints[0].x,allPoints[0].y);
            Vector2 _refractionDir = allPoints[1] - allPoints[0];
            // Atan alone covers only -90° to 90°, so 180 is added when x is negative to reach the
            // left half. Direction (-1,1) gives -45 + 180 = 135°. With x = 0, y/x is ±infinity and
            // Atan yields ±90°.
            var _refractionAngle= Mathf.Atan(_refractionDir.y / _refractionDir.x) * Mathf.Rad2Deg;
            if (_refractionDir.x < 0)
            {
                _refractionAngle += 180;
            }

            // Same -90 as the main sprite, since this sprite also stretches along local up.
            _refractionRenderer.transform.eulerAngles = new Vector3(0, 0,  _refractionAngle- 90);

        }
    }

    /// <summary>
    /// 得到偏移量
    /// </summary>
    /// <param name="oldDirection"></param>
    /// <param name="inDirection"></param>
    /// <returns></returns>
    private Vector2 GetOffsetVector2(Vector2 oldDirection, Vector2 inDirection, float circle)
    {
        if (oldDirection.x * -1 == inDirection.x && oldDirection.y == inDirection.y)
        {
            if (inDirection.x > 0)
            {
                return new Vector2(0.01f + circle, 0);
            }
            else
            {
                return new Vector2(-0.01f - circle, 0);
            }
        }
        else if (oldDirection.y * -1 == inDirection.y && oldDirection.x == inDirection.x)
        {
            if (inDirection.y > 0)
            {
                return new Vector2(0, 0.01f + circle);
            }
            else
            {
                return new Vector2(0, -0.01f - circle);
            }
        }

        return Vector2.zero;
    }

    /// <summary>
    /// The normal scaled by circle, plus 0.01 on each axis, signed to match that axis of the
    /// normal. A zero component counts as positive, so normal (1,0) with circle 0.08 gives (0.09,
    /// 0.01).
    /// </summary>
    private Vector2 GetOffsetVector2(Vector2 normal, float circle)
    {
        float _x = 0.01f;
        float _y = 0.01f;
        if (normal.x < 0)
        {
            _x *= -1;
        }
        if (normal.y < 0)
        {
            _y *= -1;
        }
        return new Vector2(normal.x * circle+_x, normal.y * circle+_y);
    }

}
