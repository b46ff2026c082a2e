/*
 * Pools prefab instances so that spawned objects are reused instead of being created and destroyed
 * each time. PrefabPoolManager keeps one PrefabPool per prefab name within each PREFAB_TYPE. It
 * creates a pool on the first SpawnObject for a name, loading the prefab and preloading instances.
 * It records in owners which pool gave out each object, so that DespawnObject can return the
 * object to that pool. All pooled instances sit under a single root object kept across scene
 * loads. After ClearPool, objects still in use are no longer tracked, and DespawnObject destroys
 * them instead of pooling them.
 */
using System.Collections.Generic;
using UnityEngine;

// 一种预制体的对象池
public class PrefabPool
{
    public string name;
    public GameObject prefab;

    private Transform root;
    /// <summary>
    /// Inactive instances ready for reuse. Spawn takes from the end of this list, so the last
    /// object despawned is the first handed out again.
    /// </summary>
    private List<GameObject> idle = new List<GameObject>();
    /// <summary>
    /// Instances handed out and not yet despawned. Destroy(true) destroys them, while
    /// Destroy(false) only forgets them and leaves them alive in the scene.
    /// </summary>
    private List<GameObject> used = new List<GameObject>();
    /// <summary>
    /// Set by Destroy and never reset. The manager checks it so that objects are not despawned into
    /// a pool that has been torn down.
    /// </summary>
    private bool destroyed;

    public PrefabPool(string name, GameObject prefab, Transform root)
    {
        this.name = name;
        this.prefab = prefab;
        this.root = root;
    }

    public bool IsDestroyed()
    {
        return destroyed;
    }

    /// <summary>
    /// Each instance is created inactive and parented under root. A count of 0 or less creates
    /// nothing.
    /// </summary>
    public void Preload(int count)
    {
        for (int i = 0; i < count; i++)
        {
            GameObject obj = CreateObject();
            obj.SetActive(false);
            idle.Add(obj);
        }
    }

    GameObject CreateObject()
    {
        GameObject obj = Object.Instantiate(prefab);
        obj.transform.SetParent(root);
        return obj;
    }

    public GameObject Spawn()
    {
        GameObject obj = null;
        while (obj == null && idle.Count > 0)
        {
            // 被别的物体连带销毁的对象直接丢掉
            obj = idle[idle.Count - 1];
            idle.RemoveAt(idle.Count - 1);
        }
        if (obj == null)
        {
            obj = CreateObject();
        }
        used.Add(obj);
        obj.SetActive(true);
        return obj;
    }

    public void Despawn(GameObject obj)
    {
        // A second Despawn of an object that is already idle stops here, so the object is never
        // listed twice and never handed out to two callers.
        if (idle.Contains(obj))
        {
            return;
        }
        used.Remove(obj);
        obj.SetActive(false);
        // Putting the instance back under root detaches it from whatever parent the caller gave
        // it, so destroying that parent later does not take the idle instance with it.
        obj.transform.SetParent(root);
        idle.Add(obj);
    }

    // 销毁池里闲置的对象；all 为 true 时正在使用的也一起销毁
    public void Destroy(bool all)
    {
        destroyed = true;
        for (int i = 0; i < idle.Count; i++)
        {
            if (idle[i] != null)
            {
                Object.Destroy(idle[i]);
            }
        }
        idle.Clear();
        if (all)
        {
            for (int i = 0; i < used.Count; i++)
            {
                if (used[i] != null)
                {
                    Object.Destroy(used[i]);
                }
            }
        }
        used.Clear();
    }
}

// 对象池管理：按种类和名字分池
public class PrefabPoolManager : TSingleton<PrefabPoolManager>
{
    /// <summary>
    /// Pools are keyed by type, then by prefab name, so the same name under two types gives two
    /// separate pools with separately loaded prefabs.
    /// </summary>
    private Dictionary<PREFAB_TYPE, Dictionary<string, PrefabPool>> pools = new Dictionary<PREFAB_TYPE, Dictionary<string, PrefabPool>>();
    // 每个生成的对象属于哪个池
    private Dictionary<GameObject, PrefabPool> owners = new Dictionary<GameObject, PrefabPool>();
    private Transform root;

    PrefabPoolManager()
    {
    }

    /// <summary>
    /// The root is created only once, and SpawnObject calls this on every spawn. DontDestroyOnLoad
    /// keeps the root, and every pooled instance under it, alive across scene loads.
    /// </summary>
    public void Init()
    {
        if (root == null)
        {
            GameObject obj = new GameObject("PrefabPool");
            Object.DontDestroyOnLoad(obj);
            root = obj.transform;
        }
    }

    /// <summary>
    /// Adds an empty dictionary for a type not seen before, so the result is never null.
    /// </summary>
    public Dictionary<string, PrefabPool> GetPoolByType(PREFAB_TYPE type)
    {
        if (!pools.ContainsKey(type))
        {
            pools.Add(type, new Dictionary<string, PrefabPool>());
        }
        return pools[type];
    }

    public GameObject SpawnObject(string name, PREFAB_TYPE type, int preloadCount = 1)
    {
        Init();
        Dictionary<string, PrefabPool> typePools = GetPoolByType(type);
        PrefabPool pool;
        if (!typePools.TryGetValue(name, out pool))
        {
            // The prefab is loaded only on the first request for this name and type. Preload then
            // fills the pool, and the Spawn below takes one of those instances. With the default
            // preloadCount of 1 no spare is left; with 3, two stay idle.
            pool = new PrefabPool(name, LoadPrefab(name, type), root);
            typePools.Add(name, pool);
            pool.Preload(preloadCount);
        }
        GameObject obj = pool.Spawn();
        // Keyed by instance and overwritten on each spawn, so the entry always names the pool that
        // gave the object out last.
        owners[obj] = pool;
        return obj;
    }

    public void DespawnObject(GameObject obj, PREFAB_TYPE type)
    {
        // A null object is ignored. An object with no recorded pool, or whose pool was destroyed,
        // is destroyed outright rather than kept.
        if (obj == null)
        {
            return;
        }
        PrefabPool pool;
        if (owners.TryGetValue(obj, out pool) && !pool.IsDestroyed())
        {
            pool.Despawn(obj);
        }
        else
        {
            // 池已经清掉了
            owners.Remove(obj);
            Object.Destroy(obj);
        }
    }

    /// <summary>
    /// Destroy(false) removes only the idle instances, so objects in use stay in the scene.
    /// Clearing typePools means the next SpawnObject for any of these names builds a new pool and
    /// loads the prefab again.
    /// </summary>
    public void ClearPool(PREFAB_TYPE type)
    {
        Dictionary<string, PrefabPool> typePools = GetPoolByType(type);
        foreach (var pair in typePools)
        {
            pair.Value.Destroy(false);
        }
        typePools.Clear();
        // 清掉的池里的对象不再记着：在用的回收时照旧销毁
        List<GameObject> objs = new List<GameObject>(owners.Keys);
        foreach (GameObject obj in objs)
        {
            if (owners[obj].IsDestroyed())
            {
                owners.Remove(obj);
            }
        }
    }

    /// <summary>
    /// Each known type has its own folder under Prefab/, and any other type is loaded as an effect
    /// prefab.
    /// </summary>
    GameObject LoadPrefab(string name, PREFAB_TYPE type)
    {
        switch (type)
        {
            case PREFAB_TYPE.FRUIT:
                return ResourceHelper.LoadPrefab("Prefab/Fruit/", name);
            case PREFAB_TYPE.ANIMATION:
                return ResourceHelper.LoadPrefab("Prefab/Animation/", name);
            case PREFAB_TYPE.KNIFE:
                return ResourceHelper.LoadPrefab("Prefab/Knife/", name);
            case PREFAB_TYPE.SPRITE:
                return ResourceHelper.LoadPrefab("Prefab/Sprite/", name);
            default:
                return ResourceHelper.LoadEffectPrefab(name);
        }
    }
}
