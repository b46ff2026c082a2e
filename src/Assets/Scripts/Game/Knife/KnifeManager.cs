/*
 * Owns the knife waiting to be thrown and the list of knives in flight. OnClick hands the waiting
 * knife to the equipped skill, throws it unless the skill handled the throw, and schedules
 * CreateKnife after the configured delay plus the skill's delay. Knives report back through
 * OnKnifeReachEnd, which gives the skill first claim before dropping them from the flying list.
 * Init subscribes to game events and must be paired with OnRemove, which unsubscribes and clears
 * all knives.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

public class KnifeManager
{
    /// <summary>
    /// Throws counted since the last OnGameStart event.
    /// </summary>
    public int knifeFlies;

    protected Knife currentKnife;
    private GameManager gameManager;

    private List<Knife> flyingKnives = new List<Knife>();

    public void Init(GameManager _gameManager)
    {
        gameManager = _gameManager;
        InitWeapon();

        EventManager.StartListening(EVENT_TYPE.OnGameFinishPiece, OnGameFinishPiece);
        EventManager.StartListening(EVENT_TYPE.OnSkillReady, OnSkillReady);
        EventManager.StartListening(EVENT_TYPE.OnChangeWeapon, ChangeWeapon);
        EventManager.StartListening(EVENT_TYPE.OnExitToMenu, OnExitToMenu);
        EventManager.StartListening(EVENT_TYPE.OnGameStart, OnStartGame);
    }

    public void OnRemove()
    {
        EventManager.StopListening(EVENT_TYPE.OnGameFinishPiece, OnGameFinishPiece);
        EventManager.StopListening(EVENT_TYPE.OnSkillReady, OnSkillReady);
        EventManager.StopListening(EVENT_TYPE.OnChangeWeapon, ChangeWeapon);
        EventManager.StopListening(EVENT_TYPE.OnExitToMenu, OnExitToMenu);
        EventManager.StopListening(EVENT_TYPE.OnGameStart, OnStartGame);
        if (currentKnife != null)
        {
            ClearKnives();
        }
    }

    private void OnStartGame(object pram)
    {
        knifeFlies = 0;
    }

    /// <summary>
    /// 预先放置武器在池子里
    /// </summary>
    public virtual void InitWeapon()
    {
        // 预先放置12把刀
        TSingleton<PrefabPoolManager>.Singleton.ClearPool(PREFAB_TYPE.KNIFE);
        for (int i = 0; i < 12; i++)
        {
            // Each instance runs Init so it holds the equipped weapon id, then goes straight back
            // to the pool for later spawns.
            GameObject knife = TSingleton<PrefabPoolManager>.Singleton.SpawnObject(GetKnifePrefabName(), PREFAB_TYPE.KNIFE, 12);
            knife.GetComponent<Knife>().Init();
            TSingleton<PrefabPoolManager>.Singleton.DespawnObject(knife, PREFAB_TYPE.KNIFE);
        }
    }

    private void ClearKnifePool()
    {
        Dictionary<string, PrefabPool> pools = TSingleton<PrefabPoolManager>.Singleton.GetPoolByType(PREFAB_TYPE.KNIFE);
        string name = string.Empty;
        foreach (var pair in pools)
        {
            name = pair.Key;
            pair.Value.Destroy(false);
        }
        pools.Remove(name);
    }

    /// <summary>
    /// Reuses the waiting knife or spawns one, resets it with a scale pop and moves it at once
    /// (zero duration) to (0, -1.6).
    /// </summary>
    protected virtual void CreateStartScreenKnife()
    {
        if (currentKnife == null)
        {
            var knifeNew = TSingleton<PrefabPoolManager>.Singleton.SpawnObject(GetKnifePrefabName(), PREFAB_TYPE.KNIFE);
            knifeNew.transform.SetParent(gameManager.knifeRoot);
            currentKnife = knifeNew.GetComponent<Knife>();
        }

        currentKnife.Reset(false);
        currentKnife.transform.DOMove(new Vector3(0, -1.6f), 0f);
    }

    /// <summary>
    /// Rebuilds the knife pool for the newly equipped weapon; the current knife is destroyed
    /// outright rather than despawned, then a new start-screen knife is placed.
    /// </summary>
    protected virtual void ChangeWeapon(object pram)
    {
        ClearKnifePool();
        if (currentKnife != null)
        {
            UnityEngine.Object.Destroy(currentKnife.gameObject);
            currentKnife = null;
        }
        InitWeapon();
        CreateStartScreenKnife();
    }

    /// <summary>
    /// Ignored without a waiting knife or while it is not ready. The skill's go call returns true
    /// when it handled the throw itself; false means the knife is thrown here.
    /// </summary>
    public void OnClick()
    {
        if (currentKnife == null || !currentKnife.IsReady)
        {
            return;
        }
        float delay = 0f;
        bool result = false;
        bool skillCreateKnife = false;
        if (gameManager.skill.CheckSkillReady())
        {
            result = gameManager.skill.skill.OnWeaponSkillGo(currentKnife);
            gameManager.skill.UseSkill();
            delay = gameManager.skill.skill.next_knife_delay;
        }
        else
        {
            result = gameManager.skill.skill.OnWeaponNormalGo(currentKnife);
            delay = gameManager.skill.skill.next_knife_delay;
        }
        skillCreateKnife = gameManager.skill.skill.skillCreateKnife;
        if (!result)
        {
            // Knives carrying a skill keep the target the skill set; others fly to the default end
            // point.
            if (currentKnife.skill == null)
            {
                currentKnife.ResetPos();
            }
            currentKnife.Go();
            knifeFlies++;
            TSingleton<Global>.Singleton.socialAndStats.OnFirstKnife();
        }

        // 技能创建的刀不计入正常刀的序列
        if (!skillCreateKnife || !result) // a skill that left the throw to the knife (a gun thrown) needs the next one too
        {
            // The thrown knife joins the flying list and a new one is created after
            // knife_create_delay plus the skill's next_knife_delay; when a knife-creating skill
            // handled the throw, the current knife is kept and none is scheduled.
            flyingKnives.Add(currentKnife);
            currentKnife = null;
            DOVirtual.DelayedCall(TSingleton<Global>.Singleton.configManager.gameConfig.knife_create_delay.value + delay, () =>
            {
                CreateKnife();
            });
        }
    }

    private void OnGameFinishPiece(object pram)
    {
        // Undoes a skill effect applied when the knife was created, so the next piece starts
        // without it.
        if (gameManager.skill.skill.onCreateFired)
        {
            gameManager.skill.skill.OnCreateRevert();
            gameManager.skillUI.skillEffect.SetActive(false);
        }
        currentKnife = null;
        CreateKnife();
    }

    /// <summary>
    /// Does nothing unless the game status is START. A kept knife is resized and slid back to
    /// startPos over 0.2 s before bobbing; otherwise a pooled one is spawned, reset and starts
    /// bobbing at once. If the skill is ready it is applied to the new waiting knife.
    /// </summary>
    public void CreateKnife()
    {
        if (gameManager.GetGameStatus!=GAME_STATUS.START)
        {
            return;
        }
        Knife currentKnifeNew = currentKnife;
        if (currentKnife == null)
        {
            var knifeNew = TSingleton<PrefabPoolManager>.Singleton.SpawnObject(GetKnifePrefabName(), PREFAB_TYPE.KNIFE);
            knifeNew.transform.SetParent(gameManager.knifeRoot);
            currentKnifeNew = knifeNew.GetComponent<Knife>();
            currentKnifeNew.Reset(false);
            KnifeIdleAnimation.PlayIdleAnimation(currentKnifeNew);
        }
        else
        {
            currentKnifeNew.Resize();
            currentKnifeNew.transform.DOMove(currentKnifeNew.startPos, 0.2f).OnComplete(() =>
            {
                KnifeIdleAnimation.PlayIdleAnimation(currentKnifeNew);
            });
        }

        currentKnife = currentKnifeNew;
        if (gameManager.skill.CheckSkillReady())
        {
            gameManager.skill.skill.OnWeaponCreate(currentKnifeNew);
            gameManager.skillUI.skillEffect.SetActive(true);
        }
    }

    public void ClearKnives()
    {
        if (currentKnife != null)
        {
            // The waiting knife is added so it is despawned together with the flying ones.
            flyingKnives.Add(currentKnife);
        }
        for (int i = 0; i < flyingKnives.Count; i++)
        {
            flyingKnives[i].Disappear();
        }
        currentKnife = null;
        flyingKnives.Clear();
    }

    public bool OnKnifeReachEnd(Knife knife)
    {
        // When the skill's go hook fired and OnWeaponEnd claims the knife, true is returned and
        // the knife stays in flyingKnives; the Knife then skips its own end handling.
        if (gameManager.skill.skill.onGoFired)
        {
            if (gameManager.skill.skill.OnWeaponEnd(knife))
            {
                return true;
            }
        }
        if (flyingKnives.Contains(knife))
        {
            flyingKnives.Remove(knife);
        }
        return false;
    }

    /// <summary>
    /// 技能到下一帧再重置怪物血量及达到条件 随后通知至此 对未飞出去的刀执行回调
    /// </summary>
    /// <param name="pram"></param>
    private void OnSkillReady(object pram)
    {
        // Applies the ready skill to a knife that is already waiting, since CreateKnife only does
        // this for the knife it creates.
        if (currentKnife != null)
        {
            gameManager.skill.skill.OnWeaponCreate(currentKnife);
        }
    }

    private void OnExitToMenu(object pram)
    {
        CreateStartScreenKnife();
    }

    public virtual string GetKnifePrefabName()
    {
        // The prefab name is the image field of the equipped weapon's config.
        int current_weapon = TSingleton<Global>.Singleton.saveManager.GetWeaponEquiped();
        return TSingleton<Global>.Singleton.configManager.weaponConfigs[current_weapon].image;
    }
}
