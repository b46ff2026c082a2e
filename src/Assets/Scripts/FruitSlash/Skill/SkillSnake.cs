/*
 * Sends the launched knife along a curved zigzag path.
 */
using DG.Tweening;

using UnityEngine;

public class SkillSnake : SkillBase
{
    public SkillSnake(int id)
    {
        this.id = id;
    }

    public override bool OnWeaponSkillGo(Knife knife)
    {
        onGoFired = false;
        Vector3[] path = new Vector3[7];
        for (int i = 0; i < path.Length; i++)
        {
            // The seven points alternate between x −2 and +2, each 3 higher than the last from
            // originPosStart.y, 18 in all.
            path[i] = new Vector3(i % 2 == 0 ? -2 : 2, originPosStart.y + i * 3);
        }

        knife.transform.DOPath(path, knife.flyTime, PathType.CatmullRom, PathMode.Full3D, 10).OnComplete(knife.OnReachEndPos);
        return true;
    }

}
