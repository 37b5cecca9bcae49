/*
 * Keeps each launched ball at a constant speed, nudges it off exactly horizontal paths, and on
 * collision scores hits and damages blocks through GameMain and Block. A ball leaves play by
 * hitting the recycle border or by stopping. In either case it removes itself from
 * GameMain.ballList and decrements ShootBallCount, the counter BatteryCtr checks before spawning
 * another ball.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

public class BallCtr : MonoBehaviour
{
    
    Rigidbody2D rigi;
    Vector3 v1;
    void Start()
    {
        rigi = this.gameObject.GetComponent<Rigidbody2D>();
        // Rest scale of a block, one grid step on each axis; a Boss rests at twice this size.
        v1 = new Vector3(MonoSingleton<GameMain>.Instance.stepX, MonoSingleton<GameMain>.Instance.stepX, 0);

    }

    

    // Update is called once per frame
    void Update()
    {
        
        // Renormalising every frame holds the speed at ballSpeed whatever collisions did to its
        // magnitude, and picks up any change to ballSpeed at once.
        rigi.velocity = MonoSingleton<GameMain>.Instance.ballSpeed * rigi.velocity.normalized;
        // A velocity exactly along the x axis has no vertical part, so it is turned by a whole 1
        // to 9 degrees (the int overload of Random.Range excludes 10).
        if (Vector3.Angle(rigi.velocity, Vector3.right) == 0 || Vector3.Angle(rigi.velocity, Vector3.right) == 180)
        {
            rigi.velocity = MonoSingleton<GameMain>.Instance.ballSpeed * RotationMatrix(rigi.velocity.normalized, Random.Range(1, 10));
            Debug.Log("change");
        }
        // A zero vector normalises to zero, so a stopped ball can never restart and is removed,
        // freeing its slot as at the recycle border.
        if (rigi.velocity==Vector2.zero)
        {
            Destroy(this.gameObject);
            MonoSingleton<GameMain>.Instance.ballList.Remove(this.gameObject);
            MonoSingleton<GameMain>.Instance.ShootBallCount--;
        }
    }



    /// <summary>
    /// 二维矩阵旋转
    /// </summary>
    /// <param name="v"></param>
    /// <param name="angle"></param>
    /// <returns></returns>
    Vector2 RotationMatrix(Vector2 v, float angle)
    {

        float x = v.x;
        float y = v.y;
        // Rotates clockwise by angle degrees: (1, 0) at 90 gives newX = 0 and newY = -1.
        double rad = System.Math.PI * angle / 180f;
        double sin = System.Math.Sin(rad);
        double cos = System.Math.Cos(rad);
        double newX = x * cos + y * sin;
        double newY = x * -sin + y * cos;
        return new Vector2((float)newX, (float)newY);
    }




    private void OnCollisionEnter2D(Collision2D col)
    {
        if (col.gameObject.tag == "Block")
        {
            MonoSingleton<QAudioSingleton>.Instance.PlayerEffectAudio(AudioName.Baseball, 1f);
            MonoSingleton<GameMain>.Instance.currentScore += MonoSingleton<GameMain>.Instance.firepower;
            Singleton<QEventSingleton>.Instance.RunEvent(EventName.ScoreNumShow);

            // Shrinks the block to 90% over 0.03 s; only when that tween completes is firepower
            // subtracted and the colour refreshed, then the rest scale is restored, so
            // Block.Update sees the lowered Count after the tween.
            col.transform.DOScale(v1 * 0.9f, 0.03f).onComplete = () =>
            {
                col.gameObject.GetComponent<Block>().Count -= MonoSingleton<GameMain>.Instance.firepower;
                col.gameObject.GetComponent<Block>().SetColors();
                col.transform.DOScale(v1, 0.03f);

            };



        }

        if (col.gameObject.tag == "Boss")
        {

            MonoSingleton<QAudioSingleton>.Instance.PlayerEffectAudio(AudioName.Baseball, 1f);
            MonoSingleton<GameMain>.Instance.currentScore += MonoSingleton<GameMain>.Instance.firepower;
            Singleton<QEventSingleton>.Instance.RunEvent(EventName.ScoreNumShow);


            // Same hit sequence for a Boss, scaled around its doubled rest size.
            col.transform.DOScale(v1 * 2 * 0.9f, 0.03f).onComplete = () =>
            {
                col.gameObject.GetComponent<Block>().Count -= MonoSingleton<GameMain>.Instance.firepower;
                col.gameObject.GetComponent<Block>().SetColors();
                col.transform.DOScale(v1 * 2, 0.03f);


            };


        }


        if (col.gameObject.tag == "RecycleBorder")
        {

            Destroy(this.gameObject);
            MonoSingleton<GameMain>.Instance.ballList.Remove(this.gameObject);
            MonoSingleton<GameMain>.Instance.ShootBallCount--;
        }

    }





}
