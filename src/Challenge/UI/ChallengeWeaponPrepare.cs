/*
 * When enabled, it asks uiHome to make sure a weapon set exists, shows one sprite per saved
 * challenge weapon and hides spare slots, then schedules StartGame after prepareTime. StartGame
 * resets life on uiGame and raises OnChallengeBackStartGame.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

// 出战准备：需要时换一组武器，显示本局的武器，稍后开始游戏
public class ChallengeWeaponPrepare : ChallengeUIBase
{
    public List<Image> weaponImages = new List<Image>();
    public float prepareTime = 1.5f;

    // ChallengeUIHome 换武器后也会调用来刷新
    public void OnEnable()
    {
        if (uiManager == null)
        {
            return;
        }
        uiManager.uiHome.CheckNeedCreateWeapons();
        List<FakeInt> weapons = Global.Singleton.saveManager.playerData.challenge_weapons;
        for (int i = 0; i < weaponImages.Count; i++)
        {
            weaponImages[i].gameObject.SetActive(i < weapons.Count);
            if (i < weapons.Count)
            {
                weaponImages[i].sprite = ResourceHelper.LoadSprite(Global.Singleton.configManager.weaponConfigs[weapons[i].GetValue()].image + "_s");
            }
        }
        if (gameObject.activeInHierarchy)
        {
            // Cancelling first means repeated refreshes restart the delay instead of queuing more
            // than one StartGame.
            CancelInvoke("StartGame");
            Invoke("StartGame", prepareTime);
        }
    }

    void StartGame()
    {
        uiManager.uiGame.InitLife();
        EventManager.TriggerEvent(EVENT_TYPE.OnChallengeBackStartGame, null);
    }
}
