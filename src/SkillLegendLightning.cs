/*
 * Lightning wand that spawns all its effects and both bullet objects once in the constructor, then
 * toggles them on and off instead of spawning again. A normal throw shows the small bullet and
 * spark for little_time, then ends the throw and adds energy on a hit. A skill throw shows the big
 * bullet for big_time plus a pooled long effect for one second. The big bullet's callback chains
 * to at most one more fruit near the first fruit struck.
 */
using LitJson;
using UnityEngine;
using DG.Tweening;

public class SkillLegendLightning : SkillBase
{
    private GameObject effect_spark;
    private GameObject effect_stay;
    private Bullet bullet_little;
    private Bullet bullet_big;
    /// <summary>
    /// Ensures only the first fruit contact of a skill throw triggers chaining; each skill throw
    /// resets it.
    /// </summary>
    private bool hitFirst;

    /// <summary>
    /// Seconds the small and big bullets stay active before the throw ends.
    /// </summary>
    private float little_time = 0.1f;
    private float big_time = 0.2f;
    /// <summary>
    /// Half-width and half-height of the search box around the struck fruit, so 3,3 covers a 6 by 6
    /// area.
    /// </summary>
    private Vector2 big_search_box = new Vector2(3,3);
	public SkillLegendLightning( int id ) : base()
	{
		this.id = id;
		next_knife_delay = 0.5f;
		skillCreateKnife = true;
        // Runs in the constructor, so gameManager and knifeRoot must already exist when this skill
        // is built.
        InitEffects();
	}

    private void InitEffects()
    {
        //前1肉眼可见效果
        effect_spark = PrefabPoolManager.Singleton.SpawnObject("lightning_spark",PREFAB_TYPE.EFFECT,1);
        effect_spark.transform.SetParent(TSingleton<Global>.Singleton.gameManager.knifeRoot);
        effect_spark.transform.localScale = Vector3.one;
        effect_spark.transform.position = new Vector3(0,-4.34f);
        effect_spark.SetActive(false);

        //停留1效果
        effect_stay = PrefabPoolManager.Singleton.SpawnObject("lightning_stay",PREFAB_TYPE.EFFECT,1);
        effect_stay.transform.SetParent(TSingleton<Global>.Singleton.gameManager.knifeRoot);
        effect_stay.transform.localScale = Vector3.one;
        effect_stay.transform.position = new Vector3(0,-4.34f);
        effect_stay.SetActive(false);

        //1子弹
        var item = PrefabPoolManager.Singleton.SpawnObject("lightning_little",PREFAB_TYPE.EFFECT,1);
        item.transform.SetParent(TSingleton<Global>.Singleton.gameManager.knifeRoot);
        item.transform.localScale = Vector3.one;
        item.transform.position = new Vector3(0,1);
        item.SetActive(false);
        bullet_little = item.GetComponent<Bullet>();

        //2子弹
        item = PrefabPoolManager.Singleton.SpawnObject("lightning_big",PREFAB_TYPE.EFFECT,1);
        item.transform.SetParent(TSingleton<Global>.Singleton.gameManager.knifeRoot);
        item.transform.localScale = Vector3.one;
        item.transform.position = new Vector3(0,1);
        item.SetActive(false);
        bullet_big = item.GetComponent<Bullet>();
        // Only the big bullet gets a custom callback; the small bullet keeps its default hit
        // handling.
        bullet_big.hitCallback = BigHitFruit;
    }

    public override bool OnWeaponCreate(Knife knife)
    {
        // The stay effect appears only if the skill reports ready when the knife is created.
        if ( TSingleton<Global>.Singleton.gameManager.skill.CheckSkillReady() )
        {
            effect_stay.SetActive(true);
        }
        return base.OnWeaponCreate(knife);
    }

    public override void OnCreateRevert()
    {
        base.OnCreateRevert();
        // Hidden on revert so the ready indicator does not outlive the created knife.
        effect_stay.SetActive(false);
    }

    public override bool OnWeaponNormalGo(Knife knife)
	{
		onGoFired = false;
		hit = false;
		knife.Reset(true);
		knife.skill = this;

        bullet_little.knife = knife;
        bullet_little.gameObject.SetActive(true);

        //展现技能效果
        effect_spark.SetActive(true);

        DOVirtual.DelayedCall( little_time,()=>{
            knife.OnReachEndPos();
			if ( hit )
			{
				TSingleton<Global>.Singleton.gameManager.skill.AddEnergy();
			}
            // The shared objects are deactivated, not despawned, so the next throw can reuse them.
            bullet_little.gameObject.SetActive(false); 
            effect_spark.SetActive(false);
        });

		TSingleton<Global>.Singleton.audioManager.PlaySFX(AUDIO_SFX.LIGHTNING_WAND,false);

		return true;
	}

	public override bool OnWeaponSkillGo(Knife knife)
	{
		onGoFired = false;
		hit = false;
        hitFirst = false;

		knife.Reset(true);
		knife.skill = this;

        bullet_big.knife = knife;
        bullet_big.gameObject.SetActive(true);        

        //展现技能效果
        effect_spark.SetActive(true);
        // Using the skill hides the ready indicator.
        effect_stay.SetActive(false);

        // Unlike the normal throw, the skill path adds no energy on hit.
        DOVirtual.DelayedCall( big_time,()=>{
            knife.OnReachEndPos();
            bullet_big.gameObject.SetActive(false);
            effect_spark.SetActive(false);
        });

		GameObject effect = PrefabPoolManager.Singleton.SpawnObject("Light_big_long",PREFAB_TYPE.EFFECT,1);
		effect.transform.SetParent( TSingleton<Global>.Singleton.gameManager.knifeRoot );
        // The long visual lasts a fixed second, independent of big_time.
        DOVirtual.DelayedCall( 1f,()=>{
            PrefabPoolManager.Singleton.DespawnObject(effect,PREFAB_TYPE.EFFECT);
        });
        
        TSingleton<Global>.Singleton.audioManager.PlaySFX(AUDIO_SFX.LIGHTNING_WAND_SKILL,false);
		return true;
	}

    /// <summary>
    /// Ignores every contact until the first one with a Fruit. It then scans the current piece's
    /// fruits, skipping the struck one and removed ones, and cuts the first fruit inside the box
    /// around the struck one. A spark flies to it in 0.15 s. Example: if the struck fruit is at
    /// (1,2), a fruit at (3.5,4) is inside because both gaps are within 3, while one at (4.5,2) is
    /// not.
    /// </summary>
    private void BigHitFruit(Collider2D other)
    {
        if ( !hitFirst )
        {
            if ( other.GetComponent<Fruit>() )
            {
                // Set before the scan, so a contact that finds no neighbour still uses up the
                // chain for this throw.
                hitFirst = true;
                Fruit hit_fruit = other.GetComponent<Fruit>();
                for (int i = 0; i < TSingleton<Global>.Singleton.gameManager.pieceManager.GetCurrentPiece().GetAllFruits().Count; i++)
                {
                    Fruit fruit = TSingleton<Global>.Singleton.gameManager.pieceManager.GetCurrentPiece().GetAllFruits()[i];
                    if ( fruit != hit_fruit && fruit.IsRemove() == false )
                    {
                        if ( fruit.transform.position.x >= other.transform.position.x - big_search_box.x 
                        && fruit.transform.position.x <= other.transform.position.x + big_search_box.x
                         && fruit.transform.position.y >= other.transform.position.y - big_search_box.y 
                         && fruit.transform.position.y <= other.transform.position.y + big_search_box.y )
                        {
                            //命中脆皮
                            fruit.OnCut();

                            //合并特效
                            GameObject effect = PrefabPoolManager.Singleton.SpawnObject("lightning_spark",PREFAB_TYPE.EFFECT,1);
                            effect.transform.SetParent(TSingleton<Global>.Singleton.gameManager.knifeRoot);
                            effect.transform.localScale = Vector3.one;
                            effect.transform.position = other.transform.position;
                            effect.transform.DOMove(fruit.transform.position,0.15f)
                            .OnComplete(()=>{
                                PrefabPoolManager.Singleton.DespawnObject(effect,PREFAB_TYPE.EFFECT);
                            });
                            // Stops after the first match, so at most one extra fruit is cut.
                            break;
                        }
                    }
                }
            }
        }
    }
}
