/*
 * Scales a knife by the configured param1 while the skill is armed, and sets the scale back to one
 * for a normal throw.
 */
using UnityEngine;

public class SkillBig:SkillBase{
    private float scale;
    
    public SkillBig(int id){
        this.id = id;
        scale = Global.Singleton.configManager.skillConfigs[id].param1;
    }

    public override bool OnWeaponCreate(Knife knife){
        knife.originScale = new Vector3(scale, scale);
        knife.Resize();
        base.OnWeaponCreate(knife);
        return false;
    }

    public override bool OnWeaponNormalGo(Knife knife){
        knife.originScale = Vector3.one;
        return base.OnWeaponNormalGo(knife);
    }
}
