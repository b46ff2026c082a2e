/*
 * Swaps the knife's sprite for a pooled fan animation while the created knife flies, with a longer
 * flight time and no spin. It restores the sprite, flight time and spin when that same knife ends.
 */
using LitJson;
using UnityEngine;
using DG.Tweening;

public class SkillLegendFan : SkillBase
{
	private GameObject animation;
	private Knife skillKnife;
	public SkillLegendFan( int id ) : base()
	{
		this.id = id;
	}

	public override bool OnWeaponCreate(Knife knife)
	{
		knife.ShowHideSprite(false);
		// The animation is spawned once, then reused and reparented to each created knife.
		if ( animation == null )
		{
            animation = PrefabPoolManager.Singleton.SpawnObject("legend_fan",PREFAB_TYPE.EFFECT,1);
		}
	    animation.SetActive(true);
        animation.transform.SetParent(knife.transform);
        animation.transform.localScale = Vector3.one;
        animation.transform.localPosition = Vector3.zero;

		knife.flyTime = 1.5f;
		knife.rotate = false;

		skillKnife = knife;
		base.OnWeaponCreate(knife);
		return false;
	}


	public override bool OnWeaponEnd(Knife knife)
	{
		// Only the knife remembered at creation is restored; other knives ending with this skill
		// are ignored.
		if ( skillKnife == knife )
		{
			knife.flyTime = 0.4f;
			knife.rotate = true;
			animation.transform.SetParent( knife.transform.parent );
			animation.SetActive(false);
			knife.ShowHideSprite(true);
		}
		return false;
	}
}
