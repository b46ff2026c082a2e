/*
 * Pistol setup of the gun base: one single-bullet shot per throw, and zero spread means every
 * bullet aims at the same x.
 */
using LitJson;
using UnityEngine;
using DG.Tweening;

public class SkillLegendPistol : SkillGunBase
{
	public SkillLegendPistol(int id) : base(id)
	{
		next_knife_delay = 0.5f;
		bulletMin = 1;
		bulletMax = 1;

		shootMin = 1;
		shootMax = 1;
		shootDelay = 0.2f;
		
		spread = Vector3.zero;
        recoil =new Vector3(0,-0.6f);
        bulletPos = new Vector3(-0,-4.7f);
		bulletName = "bullet_pistol";
        bulletSpeed = 0.1f;

		PreloadBullets();

		fireEffectName = "kaihuo_shouqiang";
		PreloadFireEffect();
		// fireEffect exists only after PreloadFireEffect, so its position is set here.
		fireEffect.transform.position = new Vector3(-0,-4.45f);

        originPosStart = new Vector3(0,-6);

		shootAudio = AUDIO_SFX.GUN_PISTOL;
	}

	/// <summary>
	/// Forwards to the base unchanged, so the pistol has no recoil tween, unlike the beam and
	/// shotgun.
	/// </summary>
	public override bool OnWeaponNormalGo(Knife knife)
	{
		return base.OnWeaponNormalGo(knife);
	}
}
