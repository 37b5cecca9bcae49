/*
 * Moves a row of blocks down at blockSetSpeed world units per second and destroys the row once all
 * its blocks are gone. While the row is within three grid steps of the bottom limit, it raises
 * BeforeDead on every physics step.
 */
using System.Collections.Generic;
using UnityEngine;

public class BlockSetCtr : MonoBehaviour
{
    private void FixedUpdate()
    {
        transform.position -= new Vector3(0, Time.deltaTime * MonoSingleton<GameMain>.Instance.blockSetSpeed, 0);

        if (this.transform.childCount == 0)
        {
            Destroy(this.gameObject);
        }


        if (this.transform.position.y <= MonoSingleton<GameMain>.Instance.bottomLimit.y + MonoSingleton<GameMain>.Instance.stepX * 3)
        {
            Singleton<QEventSingleton>.Instance.RunEvent(EventName.BeforeDead);
        }

    }
    private void OnDestroy()
    {
        if (this.transform.position.y <= MonoSingleton<GameMain>.Instance.bottomLimit.y + MonoSingleton<GameMain>.Instance.stepX * 3)
        {
            Debug.Log("des");
            Singleton<QEventSingleton>.Instance.RunEvent(EventName.StopDeadBreath);
        }

        // The object's name must parse as an int, because it is the row key that CreateCtr.gridDic
        // and BatteryCtr.Near use.
        MonoSingleton<CreateCtr>.Instance.gridDic.Remove(int.Parse(transform.name));

    }
}
