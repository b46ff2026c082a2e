/*
 * Poker skill that fans three cards. On create, the held knife becomes the middle card and two
 * pooled knives are placed beside it, shifted by gap_3 and tilted by 10 degrees either way, all
 * with random card sprites. They wait in `others`. A skill throw launches those three on diverging
 * paths, then two more batches of three after 0.02 and 0.04 seconds, each card with a tail effect.
 * Revert makes the waiting cards disappear and empties the list.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using DG.Tweening;

public class SkillLegendPoker : SkillBase
{
	private List<Knife> others = new List<Knife>();
	/// <summary>
	/// Horizontal shift per index: index 0 sits at -0.6 and index 2 at +0.6 from the middle card.
	/// </summary>
	private	float gap_3 = 0.6f;//两牌间距是knife的1/3
	/// <summary>
	/// Turns vertical flight distance into a horizontal end offset, so each card's path matches its
	/// 10 degree tilt.
	/// </summary>
	private float tan10 = Mathf.Tan(10f/180f*Mathf.PI);
    /// <summary>
    /// Used both as cards per fan and as the number of batches in a skill throw.
    /// </summary>
    private int count = 3;
    /// <summary>
    /// A value of 1 leaves the middle card unchanged; it is applied before launch and undone right
    /// after.
    /// </summary>
    private float skillPokerScale = 1.0f;
	public SkillLegendPoker( int id ) : base()
	{
		this.id = id;
		InitTail();
	}

	private void InitTail()
	{
        for (int i = 0; i < 10; i++)
		{
			var item = PrefabPoolManager.Singleton.SpawnObject("ef_wq_poker",PREFAB_TYPE.EFFECT,10);
			PrefabPoolManager.Singleton.DespawnObject(item,PREFAB_TYPE.EFFECT);
		} 
	}

	public override bool OnWeaponCreate(Knife knife)
	{
        SetRandomPokerSprite(knife);
		for (int i = 0; i < count; i++)
		{
			// Index 1 is the held knife itself, so only indices 0 and 2 are spawned.
			if ( i == 1 )
			{
				others.Add(knife);
			}
			else
			{
				GameObject item = PrefabPoolManager.Singleton.SpawnObject(TSingleton<Global>.Singleton.gameManager.knifeManager.GetKnifePrefabName(), PREFAB_TYPE.KNIFE, 1 );
				item.transform.SetParent( TSingleton<Global>.Singleton.gameManager.knifeRoot );
				Knife other = item.GetComponent<Knife>();
				other.Init();
				other.Reset(false);
				others.Add(other);
				other.transform.position += new Vector3( (i-1) * gap_3 ,0);
				other.transform.Rotate(new Vector3(0,0,GetRotate(i)));
				SetRandomPokerSprite(other);
			}
		}
        base.OnWeaponCreate(knife);
		// GetRotate(1) is 0, so the held knife turns upright.
		knife.transform.DORotate( new Vector3(0,0,GetRotate(1)), 0.1f);
		return false;
	}

	public override bool OnWeaponNormalGo(Knife knife)
	{
		// next_knife_delay is shared state: a normal throw sets it to 0 and a skill throw to 0.8.
		next_knife_delay = 0f;

		return base.OnWeaponNormalGo(knife);
	}

	public override bool OnWeaponSkillGo(Knife _knife)
	{
		next_knife_delay = 0.8f;
		for (int i = 0; i < count; i++)
		{
			if ( i == 0 )
			{
				for (int j = 0; j < others.Count; j++)
				{
                    others[j].isSkill = true;
                    others[j].skill = this;
                    // endPos.x is set only for the Go call and reset to originPosEnd.x right after
                    // it.
                    others[j].endPos.x = GetEndX(j);
					if ( j == 1 )
					{
						// The middle card of the first batch is not flagged as a skill knife;
						// later batches clear the flag only on the middle card of batch 2, after
						// its Go.
						others[j].isSkill = false;
						others[j].endPos.y *= skillPokerScale;
						others[j].flyTime *= skillPokerScale;

                        CreateTail(others[j].transform.position + new Vector3(0,-1.6f),new Vector3(others[j].endPos.x,others[j].endPos.y / skillPokerScale),others[i].flyTime / skillPokerScale);
					}
					else
                    {
                        CreateTail(others[j].transform.position + new Vector3(0,-1.6f),others[j].endPos,others[i].flyTime);
                    }
					
					others[j].Go();
					others[j].endPos.x = originPosEnd.x;
					if ( j == 1 )
					{
						others[j].endPos.y /= skillPokerScale;
						others[j].flyTime /= skillPokerScale;
					}
				}
				// Cleared so a later revert does not touch cards already launched.
				others.Clear();
			}
			else
			{
				// Copies the loop index so each delayed batch knows its own number.
				int batch = i;
				DOVirtual.DelayedCall(i * 0.02f, () =>
				{
					for (int j = 0; j < count; j++)
					{
						GameObject item = PrefabPoolManager.Singleton.SpawnObject(TSingleton<Global>.Singleton.gameManager.knifeManager.GetKnifePrefabName(), PREFAB_TYPE.KNIFE, 1 );
						item.transform.SetParent( TSingleton<Global>.Singleton.gameManager.knifeRoot );
						Knife knife = item.GetComponent<Knife>();
						knife.Init();
						knife.Reset(false);
						knife.transform.position += new Vector3( (j-1) * gap_3 ,0);
						knife.transform.Rotate(new Vector3(0,0,GetRotate(j)));

						knife.isSkill = true;
						knife.skill = this;
                        knife.endPos.x = GetEndX(j);
						SetRandomPokerSprite(knife);
						knife.Go();

						CreateTail(knife.transform.position + new Vector3(0,-1.6f),knife.endPos,knife.flyTime);
						
						knife.endPos.x = originPosEnd.x;
						if ( batch == 2 && j == 1 )
						{
							knife.isSkill = false;
						}
					}
				});
			}
		}

		TSingleton<Global>.Singleton.audioManager.PlaySFX(AUDIO_SFX.POKER,false);
		return true;
	}

	/// <summary>
	/// The tail starts 1.6 units below the card, flies for the given time, and is then returned to
	/// the pool.
	/// </summary>
	private void CreateTail(Vector3 from,Vector3 to,float time)
	{
		GameObject item = PrefabPoolManager.Singleton.SpawnObject("ef_wq_poker",PREFAB_TYPE.EFFECT,1);
		item.transform.SetParent(TSingleton<Global>.Singleton.gameManager.knifeRoot);
		item.transform.localScale = Vector3.one;
		item.transform.position = from;
		item.transform.DOMove(to,time)
			.OnComplete(()=>{
				PrefabPoolManager.Singleton.DespawnObject(item,PREFAB_TYPE.EFFECT);
			});
	}

	public override void OnCreateRevert()
	{
		base.OnCreateRevert();
		for (int i = 0; i < others.Count; i++)
		{
			others[i].Disappear();
		}
		others.Clear();
	}

	/// <summary>
	/// Index 0 gives +10 degrees, 1 gives 0 and 2 gives -10.
	/// </summary>
	private float GetRotate(int index)
	{
		return (1 - index) * 10;
	}

	/// <summary>
	/// Example: if the end y lies 10 units above the start y, index 0 gets about -1.76, index 1
	/// gets 0 and index 2 gets +1.76.
	/// </summary>
	private float GetEndX(int index)
	{
		return (index - 1) * tan10 * (originPosEnd.y - originPosStart.y);
	}

    private void SetRandomPokerSprite(Knife knife)
	{
		// The integer Random.Range excludes 13, so the suffix runs from 2 to 12.
		knife.spriteRenderer.sprite = ResourceHelper.LoadSprite("dao_19_" + UnityEngine.Random.Range(2,13));
	}
}
