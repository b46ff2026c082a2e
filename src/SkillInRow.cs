/*
 * Skill throw that launches `count` knives in a row: the held knife goes at once, and extra pooled
 * knives follow 0.06 seconds apart.
 */
using LitJson;
using UnityEngine;
using DG.Tweening;

public class SkillInRow : SkillBase
{
	private int count;
	public SkillInRow( int id ) : base()
	{
		this.id = id;
		// param1 is truncated to an int; a count of zero or less launches nothing.
		count = (int)TSingleton<Global>.Singleton.configManager.skillConfigs[id].param1;
	}

	public override bool OnWeaponSkillGo(Knife _knife)
	{
		GameManager gm = TSingleton<Global>.Singleton.gameManager;
		hit = false;
		for (int i = 0; i < count; i++)
		{
			if ( i == 0 )
			{
                _knife.isSkill = true;
				_knife.skill = this;
				_knife.Go();
			}
			else
			{
				GameObject item = PrefabPoolManager.Singleton.SpawnObject(TSingleton<Global>.Singleton.gameManager.knifeManager.GetKnifePrefabName(), PREFAB_TYPE.KNIFE, 1 );
				item.transform.SetParent( gm.knifeRoot );
	            Knife knife = item.GetComponent<Knife>();
				
				knife.Init();
				knife.Reset(false);

				knife.skill = this;
				// Every extra knife except the last is flagged as a skill knife.
				if ( i < count-1 )
				{
					knife.isSkill = true;
				}
				DOVirtual.DelayedCall(i * 0.06f, () =>
				{
					knife.Go();
				});
			}
		}
		return true;
	}
}
