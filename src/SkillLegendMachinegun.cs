/*
 * Gatling setup of the gun base: two shots 0.08 seconds apart with one bullet each, and every
 * bullet after the first drifts up to 0.5 units sideways.
 */
using LitJson;
using UnityEngine;
using DG.Tweening;

public class SkillLegendMachinegun : SkillGunBase
{
	public SkillLegendMachinegun(int id) : base(id)
	{
		next_knife_delay = 0.5f;
		bulletMin = 1;
		bulletMax = 1;
		
		shootMin = 2;
		shootMax = 2;
		shootDelay = 0.08f;

		spread = new Vector3(-0.5f,0.5f);
        recoil =new Vector3(0,-0.5f);
        bulletPos = new Vector3(-0.066f,-3.2f);
		bulletName = "bullet_machinegun";
		
        bulletSpeed = 0.1f;

		PreloadBullets();

		fireEffectName = "kaihuo_jiatelin";
		PreloadFireEffect();
		// Placed after PreloadFireEffect because fireEffect is null before that call.
		fireEffect.transform.position = new Vector3(-0.09f,-3.1f);
		
        originPosStart = new Vector3(0,-6);

		shootAudio = AUDIO_SFX.GATLING_GUN;
	}
}
