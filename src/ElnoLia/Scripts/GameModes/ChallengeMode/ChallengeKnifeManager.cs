/*
 * Knife handling for challenge mode: the knife prefab comes from the weapon the challenge manager
 * currently selects, and nothing is created while the player owns no challenge weapons.
 */
using UnityEngine;
using DG.Tweening;

public class ChallengeKnifeManager : KnifeManager
{
    public override void InitWeapon()
    {
        if (TSingleton<Global>.Singleton.saveManager.playerData.challenge_weapons.Count > 0)
        {
            base.InitWeapon();
        }
    }

    public override string GetKnifePrefabName()
    {
        // Casts the global manager, so this works only while the challenge manager is the one
        // registered.
        int id = ((ChallengeGameManager)TSingleton<Global>.Singleton.gameManager).GetWeaponID();
        return TSingleton<Global>.Singleton.configManager.weaponConfigs[id].image;
    }

    protected override void CreateStartScreenKnife()
    {
        if (TSingleton<Global>.Singleton.saveManager.playerData.challenge_weapons.Count == 0)
        {
            return;
        }
        if (currentKnife == null)
        {
            GameObject knife = TSingleton<PrefabPoolManager>.Singleton.SpawnObject(GetKnifePrefabName(), PREFAB_TYPE.KNIFE);
            knife.transform.SetParent(TSingleton<Global>.Singleton.gameManager.knifeRoot);

            currentKnife = knife.GetComponent<Knife>();
        }
        currentKnife.Reset(false);
        currentKnife.Resize();
        currentKnife.transform.DOMove(currentKnife.startPos, 0.2f).OnComplete(() =>
        {
            KnifeIdleAnimation.PlayIdleAnimation(currentKnife, 0f);
        });
    }

    /// <summary>
    /// Weapon changes take effect only while the game status is START.
    /// </summary>
    protected override void ChangeWeapon(object pram)
    {
        if (TSingleton<Global>.Singleton.gameManager.GetGameStatus == GAME_STATUS.START)
        {
            base.ChangeWeapon(pram);
        }
    }
}
