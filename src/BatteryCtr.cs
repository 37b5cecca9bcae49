/*
 * Aims the launcher from the pointer and fires balls in a timed loop. While GameMain.isReady is
 * set, holding the button turns the launcher to face the pointer within ±85° of straight up. It
 * also shows the ArrowLine guide with a strength rate taken from the drag length, and releasing
 * the button hides it. The SendBall coroutine runs from Start or Reset until StopShoot and spawns
 * a ball whenever GameMain allows. Its delay scales with the distance to the nearest block row,
 * which Near looks up in CreateCtr.gridDic.
 */
using System.Collections;
using UnityEngine;

public class BatteryCtr : MonoBehaviour
{

    public GameObject ballPfb;

    public Transform sendBallPos;

    private float sendRate = 0.02f;

    private float rotateSpeed = 2;


    private bool isClick;
    private Vector3 currentPos;
    private Vector3 lastPos;

    private float rotationZ;

    //角度上限 下限
    private float MinRotateAngle = -85;
    private float MaxRotateAngle = 85;
    float diff;

    private Vector3 startPos;
    private float angle;

    private float fMouseX;

    private Transform nearest;

    public bool _isReady;

    private Vector3 _basePostion = Vector3.zero;

    float tempRate = 0;

    private float _maxDistance;

    private bool _isReadyAngle;

    /// <summary>
    /// Row key Near searches from; it persists between calls and wraps back to 1 once past 12.
    /// </summary>
    private int nearestRow = 1;

    void Start()
    {
        Near();
        rotationZ = transform.localRotation.z;
        StartCoroutine("SendBall");

        //在这里初始化最大距离  可以降低性能消耗
        _maxDistance = Mathf.Sqrt(Screen.width * Screen.width + Screen.height * Screen.height);

        MonoSingleton<ArrowLine>.Instance.transform.gameObject.SetActive(false);


    }



    //公共重置方法
    public void Reset()
    {
        isClick = false;
        MonoSingleton<GameMain>.Instance.isReady = true;
        transform.rotation = Quaternion.Euler(0, 0, 0);
        rotationZ = transform.localRotation.z;
        // Started by name so that StopShoot's StopCoroutine("SendBall") can stop it; the string
        // overload only stops coroutines started the same way.
        StartCoroutine("SendBall");
        MonoSingleton<ArrowLine>.Instance.transform.gameObject.SetActive(false);
    }



    void Update()
    {
        if (MonoSingleton<GameMain>.Instance.isReady)
        {
            if (Input.GetMouseButton(0) && !MonoSingleton<GameMain>.Instance.IsPointerOverUIObject())
            {
                startPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                isClick = true;

                Vector3 pointerPos = new Vector3(Input.mousePosition.x, Input.mousePosition.y,0);
                // The first pressed frame only records the drag origin; the release clears it for the
                // next press.
                if (_basePostion == Vector3.zero)
                {
                    _basePostion = pointerPos;
                    return;
                }

                //两点算距离 用十字星方向减去离圆心的坐标点

                float fDistance = Vector3.Distance(_basePostion, pointerPos);

                // Drag strength capped at 1, reached at a drag of a fifth of the diagonal: on a
                // 2000-pixel diagonal a 200-pixel drag gives 200 / 400 = 0.5.
                tempRate = fDistance / (0.2f * _maxDistance) < 1 ? fDistance / (0.2f * _maxDistance) : 1;
                _isReadyAngle = true;
                if (!MonoSingleton<ArrowLine>.Instance.transform.gameObject.activeSelf)
                {
                    MonoSingleton<ArrowLine>.Instance.transform.gameObject.SetActive(true);
                }

                MonoSingleton<ArrowLine>.Instance.transform.position = sendBallPos.position;
                MonoSingleton<ArrowLine>.Instance.transform.rotation = sendBallPos.rotation;



                // Subtracting 90 from the atan2 angle makes straight up 0, right negative and left
                // positive: a pointer up and to the right at 45° gives -45. Outside the open range
                // (-85, 85) the guide is not redrawn.
                angle = AngleBetweenPoints(transform.position, startPos) - diff - 90;

                if (angle > MinRotateAngle && angle < MaxRotateAngle)
                {
                    MonoSingleton<ArrowLine>.Instance.ShowMySelf(AngleBetweenPoints(transform.position, startPos), MonoSingleton<GameMain>.Instance.screenRect.height, tempRate);
                }
            }

            if (Input.GetMouseButtonUp(0))
            {
                isClick = false;
                // Zeroing the origin makes the next press record a fresh one.
                _basePostion = Vector3.zero;
                MonoSingleton<ArrowLine>.Instance.transform.gameObject.SetActive(false);
            }

            SetMousePos();
        }
    }

    private void SetMousePos()
    {
        if (isClick)
        {
            currentPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            currentPos.z = 0;
            // Both points come from this frame's pointer, so diff is zero while held and the
            // launcher is set to face the pointer; out-of-range angles leave the last rotation in
            // place.
            diff = AngleBetweenPoints(transform.position, startPos) - AngleBetweenPoints(transform.position, currentPos);
            angle = AngleBetweenPoints(transform.position, startPos) - diff - 90;
            if (angle > MinRotateAngle && angle < MaxRotateAngle)
            {
                transform.localEulerAngles = new Vector3(0, 0, AngleBetweenPoints(transform.position, startPos) - diff - 90);
            }
        }
    }

    /// <summary>
    /// 发射小球
    /// </summary>
    void CreateBall()
    {
        // Spawns only while fewer than maxShootBallCount balls are alive and GameMain.isCreateBall
        // is set; BallCtr decrements ShootBallCount when a ball leaves.
        if (MonoSingleton<GameMain>.Instance.ShootBallCount < MonoSingleton<GameMain>.Instance.maxShootBallCount
            && MonoSingleton<GameMain>.Instance.isCreateBall)
        {

            GameObject ball = Instantiate(ballPfb, sendBallPos.position, sendBallPos.rotation);
            MonoSingleton<GameMain>.Instance.ballList.Add(ball);
            ball.GetComponent<Rigidbody2D>().AddRelativeForce(sendBallPos.up * 1, ForceMode2D.Impulse);
            MonoSingleton<GameMain>.Instance.ShootBallCount++;
        }
      
    }

    IEnumerator SendBall()
    {
        while (true)
        {
          
            CreateBall();

                // Delay is 0.1 / maxShootBallCount × Near() / 1000 seconds: with 10 balls and
                // Near() at 500 that is 0.005 s, so nearer rows and more balls mean faster firing.
                // A wait shorter than a frame resumes on the next frame, and a zero distance gives
                // no wait.
                yield return new WaitForSeconds(0.1f / MonoSingleton<GameMain>.Instance.maxShootBallCount*Near() / 1000);
           
            
        }
    }

    public float AngleBetweenPoints(Vector3 currentPoint, Vector3 nextPoint)
    {
        // Direction from currentPoint to nextPoint in degrees, -180 to 180, with 0 along +x.
        return Mathf.Atan2(nextPoint.y - currentPoint.y, nextPoint.x - currentPoint.x) * 180 / Mathf.PI;
    }


    private float Near()
    {
        int steps = 1;
        //寻找最近的方块给小球設距離 
        while (!MonoSingleton<CreateCtr>.Instance.gridDic.ContainsKey(nearestRow))
        {
            steps += 1;
            if (steps>12)
            {
                break;
            }
            nearestRow +=1;
        }

        float distance = 0;
        if (MonoSingleton<CreateCtr>.Instance.gridDic.ContainsKey(nearestRow))
        {
            nearest = MonoSingleton<CreateCtr>.Instance.gridDic[nearestRow];
            distance = Vector3.Distance(new Vector3(0, transform.position.y), new Vector3(0, nearest.position.y));
        }
        // Past 12 the search restarts from row 1 on the next call.
        if (nearestRow >12)
        {
            nearestRow = 1;          
        }

        // Vertical gap to that row times 100, or 0 when no row was found.
        return distance * 100;
       
    }

    public void StopShoot()
    {
        StopCoroutine("SendBall");
    }
}
