/*
 * Shotgun setup of the gun base: one shot of two bullets, the first flying straight and the second
 * offset up to 1 unit sideways, followed by a recoil kick of 1.5 units.
 */
using LitJson;
using UnityEngine;
using DG.Tweening;

public class SKillLegendShotgun : SkillGunBase
{
	public SKillLegendShotgun( int id) : base(id)
	{
		next_knife_delay = 0.5f;
		bulletMin = 2;
		bulletMax = 2;
		
		shootMin = 1;
		shootMax = 1;
		shootDelay = 0.2f;

		spread = new Vector3(-1,1);
        recoil =new Vector3(0,-1.5f);
        bulletPos = new Vector3(-0.306f,-3.8f);
		bulletName = "bullet_shotgun";
		
        bulletSpeed = 0.1f;

		PreloadBullets();

		fireEffectName = "kaihuo_sandanqiang";
		PreloadFireEffect();
		// Set after PreloadFireEffect, which is what assigns fireEffect.
		fireEffect.transform.position = new Vector3(-0.29f,-3.71f);
		
        originPosStart = new Vector3(0,-6);

		shootAudio = AUDIO_SFX.SHOTGUN_GUN;
	}

    public override bool OnWeaponNormalGo(Knife knife)
	{
		bool result = base.OnWeaponNormalGo(knife);

        Sequence sequence = DOTween.Sequence();
        // The kick starts right after the base schedules the shot: 0.16 s back, then 0.04 s to
        // return to originPosStart.
        sequence.Append( knife.transform.DOMove(originPosStart + recoil,shootDelay * 0.8f));
        sequence.Append( knife.transform.DOMove(originPosStart,shootDelay * 0.2f));

		return result;
	}
}
