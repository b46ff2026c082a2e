/*
 * Base skill whose hooks only set flags and return false, which makes it the do-nothing default;
 * subclasses override the hooks they need.
 */
using UnityEngine;

public class SkillBase
{
    public bool hit;
    public int id;
    public bool onCreateFired;
    public bool onGoFired;
    public float next_knife_delay;
    public bool skillCreateKnife;
    /// <summary>
    /// End and start points of a knife's path; subclasses use them to reset endPos and to size fan
    /// spreads.
    /// </summary>
    public Vector3 originPosEnd = new Vector3(0f, 12f);
    public Vector3 originPosStart = new Vector3(0f, -5f);

    public virtual bool OnWeaponCreate(Knife knife){
        onCreateFired = true;
        return false;
    }

    public virtual bool OnWeaponNormalGo(Knife knife){
        return false;
    }

    public virtual bool OnWeaponSkillGo(Knife knife){
        onCreateFired = false;
        onGoFired = true;
        return false;
    }

    public virtual bool OnWeaponEnd(Knife knife){
        return false;
    }

    public virtual void OnCreateRevert(){
        onCreateFired = false;
    }

    public virtual void OnUnequipped(){

    }

    public virtual void OnClearKnives(){

    }
}
