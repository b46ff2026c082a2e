// The weapon menu's prefabs: a weapon tile and a package item.
using UnityEngine;
using UnityEngine.UI;

public static partial class Prefabs
{
    static partial void MakeWeapon(string path, ref GameObject prefab)
    {
        if (prefab != null) return;
        if (path == "Prefab/UI/weaponImage")
        {
            // a tile: tagged "Weapon", named by its id at run time; lock overlay, icon, new/skill marks, highlight
            prefab = Child(null, "weaponImage", typeof(Image));
            prefab.tag = "Weapon";
            Child(prefab, "Bg1", typeof(Image));
            Child(prefab, "Bg2", typeof(Image)).SetActive(false);
            Child(prefab, "WeaponImageC", typeof(Image));
            foreach (string mark in new[] { "NewImage", "SkillImage", "PichImage" }) Child(prefab, mark, typeof(Image)).SetActive(false);
        }
        else if (path == "Prefab/UI/packageItem")
        {
            prefab = Child(null, "packageItem", typeof(Image));
            Child(prefab, "price", typeof(Text));
        }
    }
}
