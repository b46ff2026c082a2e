/*
 * Each buy or restore runs as a coroutine: it waits, asks StoreStandIn, grants the content and
 * saves, then raises Purchase_finish or Purchase_failed. Product ids are "noads", "pigbank", or
 * "package_" followed by an index into weaponPackages.
 */
using System.Collections;
using System.Collections.Generic;
using Store;
using UnityEngine;

// 内购：去广告、武器礼包、存钱罐；商店的回答在 0.5 秒后到
public class IAPManager : MonoBehaviour
{
    const string NO_AD = "noads";
    const string PIG_BANK = "pigbank";
    const string PACKAGE = "package_";

    public void OnBuyNoAdd()
    {
        StartCoroutine(Buy(NO_AD));
    }

    public void OnBuyPackage(int id)
    {
        // For example, id 3 requests "package_3".
        StartCoroutine(Buy(PACKAGE + id));
    }

    public void OnBuyPigBank()
    {
        StartCoroutine(Buy(PIG_BANK));
    }

    // 只恢复以前买过的
    public void OnRestore()
    {
        StartCoroutine(Restore());
    }

    IEnumerator Buy(string productId)
    {
        yield return new WaitForSeconds(0.5f);
        if (StoreStandIn.Purchase(productId))
        {
            Grant(productId);
            EventManager.TriggerEvent(EVENT_TYPE.Purchase_finish, productId);
        }
        else
        {
            EventManager.TriggerEvent(EVENT_TYPE.Purchase_failed, productId);
        }
    }

    IEnumerator Restore()
    {
        yield return new WaitForSeconds(0.5f);
        List<string> products = StoreStandIn.Restore();
        for (int i = 0; i < products.Count; i++)
        {
            Grant(products[i]);
        }
        // Restore counts as finished if at least one product came back, and it passes no product
        // id.
        EventManager.TriggerEvent(products.Count > 0 ? EVENT_TYPE.Purchase_finish : EVENT_TYPE.Purchase_failed, null);
    }

    void Grant(string productId)
    {
        SaveManager saveManager = Global.Singleton.saveManager;
        if (productId == NO_AD)
        {
            saveManager.playerData.noAd = 1;
        }
        else if (productId == PIG_BANK)
        {
            saveManager.playerData.bankBuyed.SetValue(1);
        }
        else if (productId.StartsWith(PACKAGE))
        {
            // The digits after the prefix give the package index, e.g. "package_3" gives 3. Each
            // weapon in that package's list is unlocked.
            int id = int.Parse(productId.Substring(PACKAGE.Length));
            foreach (int weapon in Global.Singleton.configManager.weaponPackages[id].list)
            {
                saveManager.SetWeaponUnlock(weapon);
            }
            // The list keeps one entry per package, so buying or restoring again adds nothing.
            if (!saveManager.playerData.packageOwned.Contains(id))
            {
                saveManager.playerData.packageOwned.Add(id);
            }
        }
        // Saves after any id, including one matching no branch.
        saveManager.SaveData();
    }
}
