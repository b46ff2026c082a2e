/*
 * Tweens this object's Z rotation to a preset angle each time DailyLottery raises Turns, and
 * listens only while the object is enabled.
 */
using DG.Tweening;
using UnityEngine;

public class DailyTurn : MonoBehaviour
{
    private void OnEnable()
    {
        DailyLottery.Turns += SelfTurn;

    }

    void SelfTurn()
    {

        // The name is parsed as an integer: 0 or 1 go to zero, 2 goes to +60 degrees and any other
        // number to -60, each over 0.3 s after a 1.1 s delay.
        if (int.Parse(transform.name) == 0 || int.Parse(transform.name) == 1)
        {
            transform.DORotate(Vector3.zero, 0.3f).SetEase(Ease.Linear).SetDelay(1.1f);
        }
        else if (int.Parse(transform.name) == 2)
        {
            transform.DORotate(new Vector3(0, 0, 60f), 0.3f).SetEase(Ease.Linear).SetDelay(1.1f);
        }
        else
        {
            transform.DORotate(new Vector3(0, 0, -60f), 0.3f).SetEase(Ease.Linear).SetDelay(1.1f);
        }


    }

    private void OnDisable()
    {
        DailyLottery.Turns -= SelfTurn;
    }
}
