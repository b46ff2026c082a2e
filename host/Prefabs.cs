// The host's prefabs: what Resources.Load<GameObject>(path) answers. What is made here is an asset (the engine keeps it
// out of the scene and runs no script on it until Instantiate copies it).
using System;
using System.Collections.Generic;
using System.Linq;
using Spine.Unity;
using UnityEngine;

public static partial class Prefabs
{
    public static UnityEngine.Object Load(string path)
    {
        GameObject prefab = null;
        // Each area maker acts only while prefab is null, so the first area to claim a path wins
        // and later ones never see it. A path nobody makes yields null.
        MakeSkill(path, ref prefab);
        MakeLevel(path, ref prefab);
        MakeWeapon(path, ref prefab);
        MakeDaily(path, ref prefab);
        MakeChallenge(path, ref prefab);
        MakeService(path, ref prefab);
        if (prefab == null) prefab = MakeCore(path);   // the core kinds, for every path of theirs no area made
        if (prefab != null) Scene.Fill(prefab);
        return prefab;
    }

    // The prefabs of each area, in its own file (Prefabs<Area>.cs; an area without prefabs of its own has none); each
    // makes its own paths while prefab is null.
    static partial void MakeSkill(string path, ref GameObject prefab);
    static partial void MakeLevel(string path, ref GameObject prefab);
    static partial void MakeWeapon(string path, ref GameObject prefab);
    static partial void MakeDaily(string path, ref GameObject prefab);
    static partial void MakeChallenge(string path, ref GameObject prefab);
    static partial void MakeService(string path, ref GameObject prefab);

    // An object under parent with the given engine components.
    public static GameObject Child(GameObject parent, string name, params Type[] components)
    {
        var go = new GameObject(name, components);
        if (parent != null) go.transform.SetParent(parent.transform, false);
        return go;
    }

    static GameObject MakeCore(string path)
    {
        // A path without '/' gives the whole path as the name, because LastIndexOf returns -1 and
        // -1 plus one is 0.
        string name = path.Substring(path.LastIndexOf('/') + 1);
        if (path.StartsWith("Prefab/Fruit/")) return Fruit(name);
        if (path.StartsWith("Prefab/Animation/")) return CutAnimation(name);
        if (path.StartsWith("Prefab/Knife/")) return Knife(name);
        if (path.StartsWith("Prefab/Piece/")) return Piece(name);
        if (path.StartsWith("Prefab/Sprite/")) return Child(null, name, typeof(SpriteRenderer));
        if (path.StartsWith("Prefab/Effect/"))
        {
            var effect = Child(null, name, typeof(ParticleSystem));
            if (name == "miss") effect.AddComponent<SkeletonAnimation>();   // the lost life's Spine animation
            return effect;
        }
        return null;
    }

    /// <summary>
    /// A configured fruit name maps to its key. Any other name must be the id written in digits, or
    /// int.Parse throws.
    /// </summary>
    static int FruitId(string name)
    {
        foreach (var pair in Global.Singleton.configManager.fruitConfigs)
            if (pair.Value.name == name) return pair.Key;
        return int.Parse(name);
    }

    // A fruit of fruit_list: Fruit with that id's type, a trigger circle, a sprite and the child "dot".
    static GameObject Fruit(string name)
    {
        var go = Child(null, name, typeof(SpriteRenderer));
        var circle = go.AddComponent<CircleCollider2D>();
        circle.isTrigger = true;
        Child(go, "dot", typeof(SpriteRenderer));
        go.AddComponent<Fruit>().type = (FRUIT_TYPE)FruitId(name);
        return go;
    }

    // The cut animation: two halves, each a Spine animation.
    static GameObject CutAnimation(string name)
    {
        var go = Child(null, name);
        var anim = go.AddComponent<CutAnimation>();
        anim.left = Child(go, "left", typeof(MeshRenderer));
        anim.right = Child(go, "right", typeof(MeshRenderer));
        anim.left_animation = anim.left.AddComponent<SkeletonAnimation>();
        anim.right_animation = anim.right.AddComponent<SkeletonAnimation>();
        return go;
    }

    // A knife: flies up the middle of the screen from below the piece to above it.
    static GameObject Knife(string name)
    {
        var go = Child(null, name);
        var knife = go.AddComponent<Knife>();
        knife.spriteRenderer = go.AddComponent<SpriteRenderer>();
        knife.boxCollider = go.AddComponent<BoxCollider2D>();
        knife.boxCollider.isTrigger = true;
        knife.boxCollider.size = new Vector2(0.3f, 1.5f);
        knife.circleCollider = go.AddComponent<CircleCollider2D>();   // a round blade's; this one cuts with its box
        knife.circleCollider.enabled = false;
        // Kinematic, so gravity and collisions never move it while its trigger still reports.
        go.AddComponent<Rigidbody2D>().isKinematic = true;
        knife.startPos = new Vector3(0, -5f);
        knife.endPos = new Vector3(0, 12f);
        return go;
    }

    // A piece "p_<fruit id>_..._s<N>": its fruits, then N empty slots for a boss's split (SecondFruit, no collider), evenly
    // round one ring that turns with one loop. The ring keeps neighbours apart (fruits that touch would cut each other) and
    // is small enough that a boss's split fruits reach their slots before the knife that cut it ends its flight.
    static GameObject Piece(string name)
    {
        var go = Child(null, name);
        var piece = go.AddComponent<Piece>();
        // Min and max speed are equal, so the ring turns at a single speed.
        piece.animations = new[] { new PieceProperty { minSpeed = 0.02f, maxSpeed = 0.02f, time = 4f, curve = AnimationCurve.Linear(0, 0, 1, 1) } };
        // Tokens after the leading "p" are read as follows: plain ones are fruit ids looked up in
        // fruitConfigs (a missing id throws), and "s<N>" ones add N slots. "p_3_5_s2" gives two
        // fruits and two slots, four parts in all.
        string[] tokens = name.Split('_').Skip(1).ToArray();
        var parts = tokens.Where(t => !t.StartsWith("s")).Select(t => Fruit(Global.Singleton.configManager.fruitConfigs[int.Parse(t)].name)).ToList();
        int slots = tokens.Where(t => t.StartsWith("s")).Sum(t => int.Parse(t.Substring(1)));
        for (int i = 0; i < slots; i++) parts.Add(Child(null, "slot", typeof(SecondFruit)));
        // Setting 2πr = 1.6 × parts puts neighbours about 1.6 apart along the ring, and 1.6 is the
        // least radius. Four parts give 0.8·4/π ≈ 1.02, raised to 1.6; eight parts give ≈ 2.04.
        float radius = Mathf.Max(1.6f, 0.8f * parts.Count / Mathf.PI);
        for (int i = 0; i < parts.Count; i++)
        {
            // Part 0 sits straight above the centre (sin 0, cos 0) and the rest follow clockwise.
            float angle = 2 * Mathf.PI * i / parts.Count;
            parts[i].transform.SetParent(go.transform, false);
            parts[i].transform.localPosition = new Vector3(Mathf.Sin(angle) * radius, Mathf.Cos(angle) * radius);
        }
        return go;
    }
}
