/*
 * At a knife's end, tweens the knife back to startPos over flyTime and then calls OnReachEndPos;
 * it returns true where the base returns false.
 */
using DG.Tweening;
using UnityEngine;

public class SkillBack:SkillBase
{
    public SkillBack(int id){
        this.id = id;
    }

    public override bool OnWeaponEnd(Knife knife){
        onGoFired = false;
        knife.endPos = new Vector3(0f, 5.4f);
        knife.transform.DOMove(knife.startPos, knife.flyTime).OnComplete(() =>
        {
            knife.OnReachEndPos();
        });
        knife.endPos  = originPosEnd;
        return true;
    }
}
