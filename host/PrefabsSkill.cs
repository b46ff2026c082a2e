// The weapon skills' prefabs: the skill bar's block, and the effects that cut fruit (a Bullet with a trigger box along the
// line it strikes). The other skill effects (trails, muzzle flashes, sparks, poker tails, legend_fan) are plain effects.
using UnityEngine;

public static partial class Prefabs
{
    static partial void MakeSkill(string path, ref GameObject prefab)
    {
        string name = path.Substring(path.LastIndexOf('/') + 1);
        if (prefab == null && path == "Prefab/UI/SkillBlock") prefab = Child(null, name, typeof(SpriteRenderer));
        if (!path.StartsWith("Prefab/Effect/")) return;
        switch (name)
        {
            // a gun's shot: a line laid between muzzle and target (scale 0.5, turned along the shot)
            case "bullet": prefab = Strike(prefab, name, 0.4f, 32f, 0f); break;
            // the beam skill's laser, from the gun to the top of the screen, 1 s long
            case "jiguang_long": prefab = Strike(prefab, name, 1f, 17f, 4f); break;
            // the wand's bolts, placed at (0, 1): from the wand (y -4.3) up through the piece
            case "lightning_little": prefab = Strike(prefab, name, 0.4f, 16.6f, 3.8f); break;
            case "lightning_big": prefab = Strike(prefab, name, 1f, 16.6f, 3.8f); break;
        }
    }

    static GameObject Strike(GameObject prefab, string name, float width, float length, float up)
    {
        prefab ??= Child(null, name, typeof(ParticleSystem));
        var box = prefab.AddComponent<BoxCollider2D>();
        box.isTrigger = true;
        box.size = new Vector2(width, length);
        box.offset = new Vector2(0, up);
        prefab.AddComponent<Bullet>();
        prefab.AddComponent<Rigidbody2D>().isKinematic = true;
        return prefab;
    }
}
