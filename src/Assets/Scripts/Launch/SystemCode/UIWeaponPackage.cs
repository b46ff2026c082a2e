/*
 * Adds a purchase badge for each package the player does not own yet, and hides badges once their
 * package is owned. Each badge is tagged Package and named "p" plus the package id, which
 * UIWeaponMenu.OnPointerClick parses to start the purchase.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIWeaponPackage : MonoBehaviour
{
    public Transform content;
    public GameObject itemPrefab;

    private bool inited = false;
    private Dictionary<int, GameObject> items = new Dictionary<int, GameObject>();

    void Start()
    {
        if (!inited)
        {
            Init();
        }
        EventManager.StartListening(EVENT_TYPE.Purchase_finish, OnPurchase);
    }

    void Init()
    {        
        inited = true;
        foreach (var kv in Global.Singleton.configManager.weaponPackages)
        {
            WeaponPackage config = kv.Value;            
            if (Global.Singleton.saveManager.playerData.packageOwned.Contains(config.id))
                continue;
            // The badge is parented to the tile of the last weapon in the package's list, looked
            // up by weapon id on page 1 of type 7 (Panel_1_7). Those tiles must already exist when
            // Init runs.
            Transform weaponTransform = content.Find("Panel_1_7/" + config.list[config.list.Count - 1]);
            GameObject item = GameObject.Instantiate(itemPrefab);
            item.tag = "Package";
            item.name = "p" + config.id;
            RectTransform rect = item.GetComponent<RectTransform>();
            item.transform.SetParent(weaponTransform);                   
            Image bg = item.GetComponent<Image>();
            bg.sprite = ResourceHelper.LoadSprite(config.bg);
            bg.SetNativeSize();
            item.transform.localScale = Vector3.one;
            rect.localPosition = new Vector3(-88, 88);
            Text priceText = rect.Find("price").gameObject.GetComponent<Text>();
            priceText.text = "$" + config.price;

            items.Add(config.id, item);
        }
    }

    /// <summary>
    /// On each purchase-finished event, hides the badges of all owned packages. Packages already
    /// owned at Init never got a badge, hence the ContainsKey check.
    /// </summary>
    void OnPurchase(object pram)
    {
        for(int i =0; i < Global.Singleton.saveManager.playerData.packageOwned.Count; i++)
        {
            int id = Global.Singleton.saveManager.playerData.packageOwned[i];
            if (items.ContainsKey(id))
            {
                items[id].SetActive(false);
            }
        }
    }
}
