/*
 * Drives gun-style weapons whose subclasses fill the protected fields in their constructors and
 * then call PreloadBullets and PreloadFireEffect. A normal throw schedules a burst of shots on a
 * DOTween sequence. For each shot, CreateBullet spawns pooled trail and hit objects, the muzzle
 * particle plays and the knife runs its shoot animation. A separate delayed call after the burst
 * ends the throw, marks the knife ready again, and adds energy if any bullet set `hit`.
 * Unequipping returns the fire effect to the pool.
 */
using System;
using LitJson;
using UnityEngine;
using DG.Tweening;

public class SkillGunBase : SkillBase
{
	protected int bulletMin;//子弹方阵最小
	protected int bulletMax;//子弹方阵最大

	protected int shootMin;//连续发射次数最小
	protected int shootMax;//连续发射pin次最大
	/// <summary>
	/// Seconds between consecutive shots in a burst; shot i fires at i * shootDelay + 0.05 after
	/// the throw starts.
	/// </summary>
	protected float shootDelay;//发射频率

    /// <summary>
    /// Only x and y are read, as the lower and upper bounds of a random horizontal offset for each
    /// bullet, not as a two-dimensional spread.
    /// </summary>
    protected Vector3 spread;//子弹方阵的散布
    protected Vector3 recoil;//后座力
    /// <summary>
    /// The trail starts here, while the aim point uses only the x of this position.
    /// </summary>
    protected Vector3 bulletPos;//子弹位置
	protected string bulletName;//子弹预制体名字
    /// <summary>
    /// Used as a duration in seconds, not a speed: the trail flies for half of it, the hit object
    /// lives for all of it, and the throw ends two of it after the burst.
    /// </summary>
    protected float bulletSpeed;//子弹速度

	protected ParticleSystem fireEffect;//开火粒子
	protected string fireEffectName;

	protected AUDIO_SFX shootAudio;//攻击音效
    protected string shootAnimationName = "animation";
    protected string skillShootAnimationName = "animation";

	public SkillGunBase( int id ) : base()
	{
		this.id = id;
		skillCreateKnife = true;
	}

	/// <summary>
	/// Spawns and despawns ten pairs to warm the pool, and warms the shared "bullet" hit prefab
	/// alongside the subclass trail prefab.
	/// </summary>
	virtual public void PreloadBullets()
	{
		for ( int i = 0; i < 10; i++ )
		{
			var item = PrefabPoolManager.Singleton.SpawnObject( bulletName,PREFAB_TYPE.EFFECT,10 );
			PrefabPoolManager.Singleton.DespawnObject( item, PREFAB_TYPE.EFFECT );
			var item2 = PrefabPoolManager.Singleton.SpawnObject( "bullet",PREFAB_TYPE.EFFECT,1 );
			PrefabPoolManager.Singleton.DespawnObject( item2, PREFAB_TYPE.EFFECT );
		}
	}

	/// <summary>
	/// Needs fireEffectName set first, and subclasses place the effect after this call because
	/// fireEffect is assigned only here.
	/// </summary>
	virtual public void PreloadFireEffect()
	{
		GameObject effect = PrefabPoolManager.Singleton.SpawnObject(fireEffectName,PREFAB_TYPE.EFFECT,1);
		effect.transform.SetParent(  TSingleton<Global>.Singleton.gameManager.knifeRoot );
		fireEffect = effect.GetComponent<ParticleSystem>();
	}
	
	protected bool CheckNeedPreloadBullet()
	{
		if ( TSingleton<Global>.Singleton.gameManager.skill == null || TSingleton<Global>.Singleton.gameManager.skill.lastSkill == null ||
		TSingleton<Global>.Singleton.gameManager.skill.lastSkill.id == 106 || TSingleton<Global>.Singleton.gameManager.skill.lastSkill.id == 105 || TSingleton<Global>.Singleton.gameManager.skill.lastSkill.id ==  104  )
		{  
			return false;
		}
 		return true;
	}

	public override bool OnWeaponNormalGo(Knife knife)
	{
		
		onGoFired = false;
		hit = false;
		knife.Reset(true);
		knife.skill = this;
		knife.IsReady = false;
		Sequence sequence = DOTween.Sequence();
		// Random.Range on ints excludes its upper bound, so the +1 makes shootMax inclusive;
		// shootMin = shootMax = 2 gives exactly two shots.
		int bulletCount = UnityEngine.Random.Range(shootMin, shootMax + 1);
		for (int i = 0; i < bulletCount; i++)
		{
			// Copies the loop variable so each closure keeps its own shot index; index 0 marks the
			// first shot for CreateBullet.
			int shotIndex = i;
			sequence.Insert( 0, DOVirtual.DelayedCall(i * shootDelay + 0.05f,()=>{
				CreateBullet(knife,shotIndex);
				if ( fireEffect != null )
				{
					fireEffect.Play();
				}
				knife.PlayShootAnimation(shootAnimationName);
			}));
		}
		//on single hit end
		DOVirtual.DelayedCall( bulletCount * shootDelay + bulletSpeed * 2,()=>{
			knife.OnReachEndPos();
			knife.IsReady = true;
			if ( hit )
			{
				TSingleton<Global>.Singleton.gameManager.skill.AddEnergy();
			}
		});

		// The shot sound plays once per throw, not once per shot.
		TSingleton<Global>.Singleton.audioManager.PlaySFX(shootAudio,false);

		return true;
	}

	/// <summary>
	/// Builds each bullet as a pair: a trail that flies from bulletPos toward the aim point, and a
	/// pooled "bullet" object with a Bullet component laid along that path.
	/// </summary>
	private int CreateBullet(Knife knife,int index)
	{
		// Inclusive draw for the same reason as the shot count; 2..2 gives two bullets per shot.
		int bulletCountPerShoot = UnityEngine.Random.Range(bulletMin,bulletMax+1);
		for (int i = 0; i < bulletCountPerShoot; i++)
		{
			GameObject item = PrefabPoolManager.Singleton.SpawnObject( "bullet", PREFAB_TYPE.EFFECT, 1 );
			item.transform.SetParent( knife.transform.parent );

			item.transform.localScale = new Vector3(0.5f,0.5f);
			// This placement is temporary; the midpoint below overwrites it.
			item.transform.position = new Vector3( bulletPos.x, 0 );
			
			GameObject trail = PrefabPoolManager.Singleton.SpawnObject( bulletName, PREFAB_TYPE.EFFECT, 1 );
			trail.transform.SetParent( knife.transform.parent );
			trail.transform.localScale = new Vector3(0.4f,0.4f,1);
			trail.transform.position = bulletPos;

			Bullet b = item.GetComponent<Bullet>();
			b.knife = knife;
			Vector3 offset = Vector3.zero;
			// Only the first bullet of the first shot flies straight; every other bullet gets a
			// random x offset within the spread bounds.
			if ( i != 0 || index != 0 )
			{
				offset = new Vector3( UnityEngine.Random.Range(spread.x,spread.y), 0 );
			}
			Vector3 pos = originPosEnd + offset + new Vector3( bulletPos.x, 0 );
			// The hit object sits halfway between the muzzle and the aim point. It is rotated by
			// the angle of that line, converted from radians to degrees, plus 90.
			item.transform.position = ( trail.transform.position + pos )/2;
			item.transform.Rotate(new Vector3( 0,0,90f + 180f / Mathf.PI * Mathf.Atan2( pos.y - trail.transform.position.y, pos.x - trail.transform.position.x  ) ));

			// A random delay of up to 0.05 s staggers bullets fired in the same shot.
			float d = UnityEngine.Random.Range( 0, 0.05f );
			
			trail.transform.DOMove(pos, bulletSpeed / 2f).SetDelay(d);
			// The tween targets the object's current position, so it only waits bulletSpeed
			// seconds before both objects go back to the pool; the trail arrives at half that
			// time.
			item.transform.DOMove(item.transform.position, bulletSpeed)
				.SetDelay(d)
				.OnComplete(()=>{
					PrefabPoolManager.Singleton.DespawnObject( item, PREFAB_TYPE.EFFECT );
					PrefabPoolManager.Singleton.DespawnObject( trail, PREFAB_TYPE.EFFECT );
				});
		}
        return bulletCountPerShoot;
    }

    /// <summary>
    /// Only the fire effect is despawned here.
    /// </summary>
    public override void OnUnequipped()
    {
        if( fireEffect != null )
        {
            PrefabPoolManager.Singleton.DespawnObject( fireEffect.gameObject, PREFAB_TYPE.EFFECT );
        }
    }
}
