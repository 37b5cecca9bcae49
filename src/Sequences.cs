/*
 * Runs one DOTween sequence: rise and rotate together, then squash Y, with a relative X move
 * spanning both; played four times yoyo.
 */
using UnityEngine;
using DG.Tweening;

public class Sequences : MonoBehaviour {
    public Transform target;
    void Start() {
        Sequence sequ = DOTween.Sequence();
        // The chained calls run left to right, so sequ.Duration() is read after both Appends,
        // giving 1 + 1 = 2 seconds. The X move therefore runs from time 0 for the whole sequence.
        sequ.Append(target.DOMoveY(2, 1))
        .Join(target.DORotate(new Vector3(0, 135, 0), 1))
        .Append(target.DOScaleY(0.2f, 1))
        .Insert(0, target.DOMoveX(4, sequ.Duration()).SetRelative())
        .SetLoops(4, LoopType.Yoyo);
    }
}
