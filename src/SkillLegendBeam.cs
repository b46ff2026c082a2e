/*
 * Laser weapon built on the gun base. A normal throw fires one small beam shot and then plays a
 * recoil tween. A skill throw spawns a long beam that lasts big_beam_time while the knife slides
 * to the recoil position.
 */
using LitJson;
using UnityEngine;
using DG.Tweening;

public class SkillLegendBeam : SkillGunBase
{
    /// <summary>
    /// Seconds the long beam lives; it is also the knife's move duration, so the beam despawns when
    /// the knife reaches its end position.
    /// </summary>
    private float big_beam_time = 1;
	public SkillLegendBeam(int id) : base(id)
	{
		next_knife_delay = 0.5f;
		bulletMin = 1;
		bulletMax = 1;

		shootMin = 1;
		shootMax = 1;
		shootDelay = 0.2f;

		spread = Vector3.zero;
        recoil =new Vector3(0,-0.6f);
        bulletPos = new Vector3(-0,-2);
		bulletName = "jiguang_little";
        bulletSpeed = 0.1f;
		// Must follow the bulletName assignment, because preloading spawns by that name.
		PreloadBullets();
        originPosStart = new Vector3(0,-6);
		shootAnimationName = "shot";
		skillShootAnimationName = "long";
	}

    /// <summary>
    /// Warms only the beam trail prefab, three times; unlike the base version, it does not warm the
    /// "bullet" prefab.
    /// </summary>
    public override void PreloadBullets()
	{
		for ( int i = 0; i < 3; i++ )
		{
			var item = PrefabPoolManager.Singleton.SpawnObject( bulletName,PREFAB_TYPE.EFFECT,3 );
			PrefabPoolManager.Singleton.DespawnObject( item, PREFAB_TYPE.EFFECT );
		}
	}

	public override bool OnWeaponNormalGo(Knife knife)
	{
        TSingleton<Global>.Singleton.audioManager.PlaySFX(AUDIO_SFX.LASER,false);
		bool result = base.OnWeaponNormalGo(knife);
        Sequence sequence = DOTween.Sequence();
        // Kick back for 80% of shootDelay and return for 20%: 0.16 s and 0.04 s here.
        sequence.Append( knife.transform.DOMove(originPosStart + recoil,shootDelay * 0.8f));
        sequence.Append( knife.transform.DOMove(originPosStart,shootDelay * 0.2f));
		return result;
	}

	public override bool OnWeaponSkillGo(Knife knife)
	{
		onGoFired = false;
		hit = false;
		knife.Reset(true);
		knife.skill = this;
		// The long beam is parented beside the knife with its own Bullet, so hits are tied to this
		// knife.
		CreateBigBeam(knife);
        knife.transform.DOMove(originPosStart + recoil,big_beam_time)
                .OnComplete(()=>{
                    knife.OnReachEndPos();
                });
		knife.PlayShootAnimation(skillShootAnimationName);
        TSingleton<Global>.Singleton.audioManager.PlaySFX(AUDIO_SFX.LASER_SKILL,false);

		return true;
	}

    private void CreateBigBeam(Knife knife)
    {
		GameObject item = PrefabPoolManager.Singleton.SpawnObject( "jiguang_long", PREFAB_TYPE.EFFECT, 1 );
        item.transform.SetParent( knife.transform.parent );
        item.transform.localScale = Vector3.one;
        item.transform.localPosition = new Vector3(0.18f,-0.11f);
        Bullet b = item.GetComponent<Bullet>();
        b.knife = knife;
        DOVirtual.DelayedCall( big_beam_time,()=>{
            PrefabPoolManager.Singleton.DespawnObject( item, PREFAB_TYPE.EFFECT );
        });
    }
}
