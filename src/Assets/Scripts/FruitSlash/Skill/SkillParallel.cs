/*
 * Adds count − 1 extra knives beside the player's knife when that knife is created and launches
 * them together with it. The extras are removed if the creation is reverted or the knives are
 * cleared.
 */
using System.Collections.Generic;

using UnityEngine;

public class SkillParallel : SkillBase
{
    private int count;
    private List<Knife> others = new List<Knife>();
    private float gap_2 = 0.5f;
    private float gap_3 = 0.9f;

    public SkillParallel(int id)
    {
        this.id = id;
        // count is the skill's param1, truncated to int.
        count = (int)Global.Singleton.configManager.skillConfigs[id].param1;
    }

    public override bool OnWeaponCreate(Knife knife)
    {
        // With two knives the main one moves 0.5 left and the extra 0.5 right. Otherwise the main
        // knife stays put and extras sit at (i − 1.5) × 1.8, so count 3 gives −0.9 and +0.9.
        if(count == 2)
        {
            knife.transform.position += new Vector3(-gap_2, 0);
        }
        for (int i = 1; i < count; i++)
        {
            GameObject go = PrefabPoolManager.Singleton.SpawnObject(Global.Singleton.gameManager.knifeManager.GetKnifePrefabName(), PREFAB_TYPE.KNIFE, 1);
            go.transform.SetParent(Global.Singleton.gameManager.knifeRoot);
            Knife newKnife = go.GetComponent<Knife>();
            newKnife.Init();
            newKnife.Reset(false);
            others.Add(newKnife);
            if(count == 2)
            {
                newKnife.transform.position += new Vector3(gap_2, 0);
            }
            else
            {
                newKnife.transform.position += new Vector3((i - 1.5f) * gap_3 * 2, 0);
            }
            KnifeIdleAnimation.PlayIdleAnimation(newKnife, Random.Range(0f, 0.2f));
        }
        base.OnWeaponCreate(knife);
        return false;// not execute default action, like spawn new knife
    }

    public override bool OnWeaponSkillGo(Knife _knife)
    {
        _knife.skill = this;
        _knife.isSkill = false;
        hit = false;
        for (int i = 0; i < others.Count; i++)
        {
            others[i].isSkill = true;
            others[i].skill = this;
            // Shifts endPos by the knife's sideways offset for the Go call, so the knife flies
            // straight up its own lane, then restores it. A knife 0.9 right of startPos aims 0.9
            // right.
            others[i].endPos.x += others[i].transform.position.x - others[i].startPos.x;
            others[i].Go(0f);
            others[i].endPos.x -= others[i].transform.position.x - others[i].startPos.x;
        }
        // Once launched the extras are no longer tracked, so OnCreateRevert and OnClearKnives
        // leave them alone.
        others.Clear();
        return false;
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

    public override void OnClearKnives()
    {
        if(others.Count > 0)
        {
            for (int i = 0; i < others.Count; i++)
            {
                PrefabPoolManager.Singleton.DespawnObject(others[i].gameObject, PREFAB_TYPE.KNIFE);
            }
            others.Clear();
        }
    }
}
