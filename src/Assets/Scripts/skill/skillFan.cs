/*
 * Turns one knife into a fan of count knives. On create, it spawns count - 1 extras beside the
 * held knife, spaces and tilts them, and keeps them in others. On skill go, it aims each knife at
 * its own end x and throws the extras. OnCreateRevert discards the extras if the armed skill is
 * dropped.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class SkillFan:SkillBase{
    private int count;
    private List<Knife> others = new List<Knife>();
    private float gap_2 = 0.20f;
    private float gap_3 = 0.35f;
    private float gap_4 = 0.45f;
    private float tan5 = Mathf.Tan(Mathf.PI * 5 / 180);
    /// <summary>
    /// tan10 sets the three-knife spread and tan15 the outer pair of four; both are tangents of 22
    /// degrees.
    /// </summary>
    private float tan10 = Mathf.Tan(Mathf.PI * 22 / 180);
    private float tan15 = Mathf.Tan(Mathf.PI * 22 / 180);
    
	public SkillFan(int id){
		this.id = id;
        count = (int)Global.Singleton.configManager.skillConfigs[id].param1;
	}

	public override bool OnWeaponCreate(Knife knife){
        // The held knife shifts left so the group centres on zero: with four knives it moves by
        // -0.675, and the extras get offsets of -0.225, 0.225 and 0.675.
        if (count == 2) {
            knife.transform.position += new Vector3(-gap_2, 0);
        }
        if (count == 4) {
            knife.transform.position += new Vector3(gap_4 * -1.5f, 0);
        }
		for (int i = 1; i < count; i++) {
			GameObject knifeObj = PrefabPoolManager.Singleton.SpawnObject (Global.Singleton.gameManager.knifeManager.GetKnifePrefabName (), PREFAB_TYPE.KNIFE, 1);
			knifeObj.transform.SetParent(Global.Singleton.gameManager.knifeRoot);
            Knife k = knifeObj.GetComponent<Knife>();
            k.Init();
			k.Reset (false);
			others.Add (k);
		if (count == 2) {
			k.transform.position = k.transform.position + new Vector3 (gap_2, 0);
		} else if (count == 3) {
			// With three knives the extras get offsets of -0.35 and 0.35, and the held knife stays
			// in the middle; any count other than 2 or 3 takes the gap_4 branch.
			k.transform.position = k.transform.position + new Vector3 ((i - 1.5f) * gap_3 * 2, 0);
		} else {
			k.transform.position = k.transform.position + new Vector3 ((i - 1.5f) * gap_4, 0);
		}

            k.transform.Rotate(new Vector3(0, 0, GetRotate(i)));
            KnifeIdleAnimation.PlayIdleAnimation (k, Random.Range(0f, .2f));
        }
        base.OnWeaponCreate(knife);

        knife.transform.DORotate(new Vector3(0, 0, GetRotate(0)), 0.1f);
        return false;
	}

    public override bool OnWeaponSkillGo(Knife _knife){
        _knife.skill = this;
		// The held knife uses index 0 and the extras use indexes 1 onward, matching their order in
		// others.
		_knife.endPos.x = GetEndX(0);
        hit = false;
        for (int i = 0; i < others.Count; i++) {
        	others [i].isSkill = true;
        	others [i].skill = this;
            others[i].endPos.x  =  others[i].endPos.x + GetEndX(i+1);
            others[i].Go(0f);
            // After Go, each extra's endPos.x is set back to originPosEnd.x, and others is then
            // cleared, so the thrown extras are no longer tracked here.
            others[i].endPos.x  = originPosEnd.x;
        }
        others.Clear();
        return false;
    }

	private float GetEndX(int index) {
		float ret = 0;
        if (count == 2) {
            // The path is 12 - (-5) = 17 high, so with two knives index 0 aims at about -1.49 and
            // index 1 at about +1.49 (tan 5 degrees ≈ 0.0875).
            ret = (index - 0.5f) * 2 * tan5 * (originPosEnd.y - originPosStart.y);
        }
        if (count == 3) {
            if (index == 1) {
                ret = -tan10 * (originPosEnd.y - originPosStart.y);
            }
            if (index == 2) {
                ret = tan10 * (originPosEnd.y - originPosStart.y);
            }
        }
        if (count == 4) {
			if (index == 0 || index == 3) {
				ret = ((index == 0) ? (-1) : 1) * tan15 * (originPosEnd.y - originPosStart.y);
			}
			if (index == 1 || index == 2) {
				ret = ((index == 1) ? (-1) : 1) * tan5 * (originPosEnd.y - originPosStart.y);
			}
        }
        return ret;
	}

	/// <summary>
	/// Tilt in degrees about z for each index; counts other than 2, 3 or 4, and index 0 with three
	/// knives, get 0.
	/// </summary>
	private float GetRotate(int index) {
		float ret = 0;
        if (count == 2) {
            ret = (index == 0) ? 5 : -5;
        }
        if (count == 3) {
            if (index == 1) {
                ret = 10;
            }
            if (index == 2) {
                ret = -10;
            }
        }
        if (count == 4) {
			if (index == 0 || index == 3) {
				ret = (index == 0) ? 15 : -15;
			}
			if (index == 1 || index == 2) {
				ret = (index == 1) ? 5 : -5;
			}
		}
        return ret;
	}
	
    public override void OnCreateRevert() {
        base.OnCreateRevert();
        for(int i=0;i<others.Count;i++){
			others [i].Disappear();
        }
        others.Clear();
    }
}
