/*
 * Bootstraps the game once per run. The first instance sizes the camera, sets up tweening and
 * events, creates the shared Global services and keeps itself alive across scene loads, and any
 * later copy destroys itself. In the Splash scene initialisation waits 0.1 seconds and ends by
 * loading Game; in any other scene it runs at once. Initialisation then warms shaders and audio
 * and spawns and returns each pooled asset once, and the object saves data on quit.
 */
using DG.Tweening;

using MoreMountains.NiceVibrations;

using UnityEngine;
using UnityEngine.SceneManagement;

public class ClientApp : MonoBehaviour
{
    private int frame_count;
    private bool hapticsInited;

    void Awake()
    {
        // Runs before the duplicate check, so each scene's ClientApp still sizes the main camera,
        // even one that is about to be destroyed.
        AdjustCamera();
        // isInited is set by Global.Init, so once the first instance has initialised, copies
        // placed in later scenes remove themselves here.
        if (Global.Singleton.isInited)
        {
            Destroy(gameObject);
            return;
        }

        DOTween.Init();
        DOTween.SetTweensCapacity(1800, 500);

        gameObject.AddComponent<EventManager>();
        if (SceneManager.GetActiveScene().name == "Splash")
        {
            StartCoroutine(DelayInit(0.1f));
        }
        else
        {
            Init();
        }
        // Called before the delayed Init has run, so the object survives the Splash-to-Game load
        // that Init triggers.
        DontDestroyOnLoad(gameObject);
    }

    System.Collections.IEnumerator DelayInit(float time)
    {
        yield return new WaitForSeconds(time);
        Init();
    }

    void Init()
    {
        // Must come first, because everything below reads configManager and other services that
        // Global.Init creates.
        Global.Singleton.Init(this);

        Global.Singleton.iapManager = gameObject.AddComponent<IAPManager>();
        // level hot-fix: checked when both the remote setting and game_config turn it on
        if (Global.Singleton.configManager.abHotfix == 1 && Global.Singleton.configManager.gameConfig.ab_hotfix.value == 1)
        {
            gameObject.AddComponent<AbHotFix>().CheckHotFix();
        }

        Application.targetFrameRate = 60;
        Application.runInBackground = false;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        EventManager.TriggerEvent(EVENT_TYPE.OnApplicationStart, null);
        // The pool is initialised before FakeLoading, which spawns and despawns through it.
        PrefabPoolManager.Singleton.Init();
        FakeLoading();

        MMVibrationManager.iOSInitializeHaptics();
        hapticsInited = true;
        if (SceneManager.GetActiveScene().name == "Splash")
        {
            UnityEngine.SceneManagement.SceneManager.LoadScene("Game");
        }
    }

    void OnApplicationQuit()
    {
        if (Global.Singleton.saveManager != null)
        {
            Global.Singleton.saveManager.SaveData();
        }
    }

    void OnDisable()
    {
        // a duplicate destroyed in Awake never initialised the haptics, so it leaves them to the first ClientApp
        if (hapticsInited)
            MMVibrationManager.iOSReleaseHaptics();
    }

    void FakeLoading()
    {
        Shader.WarmupAllShaders();
        // Walks the first 17 fruit configs, so fruitConfigs must hold at least that many entries.
        // Boss fruits skip the cut animation, and a juice name of the literal string "null" means
        // there is no juice effect.
        for (int i = 0; i < 17; i++)
        {
            //animation
            if (Global.Singleton.configManager.fruitConfigs[i].isboss == 0)
            {
                GameObject goFruitAnim = PrefabPoolManager.Singleton.SpawnObject(Global.Singleton.configManager.fruitConfigs[i].name, PREFAB_TYPE.ANIMATION, 1);
                CutAnimation cutAnimation = goFruitAnim.GetComponent<CutAnimation>();
                cutAnimation.Play(FRUIT_TYPE.NONE);
                // Kills the tweens started by Play, without completing them, so the pooled object
                // goes back with no animation running.
                goFruitAnim.transform.DOKill(false);
                PrefabPoolManager.Singleton.DespawnObject(goFruitAnim, PREFAB_TYPE.ANIMATION);
            }

            //fruit
            if (Global.Singleton.configManager.fruitConfigs[i].preload > 0)
            {
                GameObject goFruit = PrefabPoolManager.Singleton.SpawnObject(Global.Singleton.configManager.fruitConfigs[i].name, PREFAB_TYPE.FRUIT, Global.Singleton.configManager.fruitConfigs[i].preload);
                PrefabPoolManager.Singleton.DespawnObject(goFruit, PREFAB_TYPE.FRUIT);
            }
            //juice
            if (Global.Singleton.configManager.fruitConfigs[i].juice != "null")
            {
                GameObject goJuice = PrefabPoolManager.Singleton.SpawnObject(Global.Singleton.configManager.fruitConfigs[i].juice, PREFAB_TYPE.EFFECT, 1);
                PrefabPoolManager.Singleton.DespawnObject(goJuice, PREFAB_TYPE.EFFECT);
            }
            //break effect
            for (int j = 0; j < 5; j++)
            {
                GameObject goEffect = PrefabPoolManager.Singleton.SpawnObject(Global.Singleton.configManager.fruitConfigs[i].effect, PREFAB_TYPE.EFFECT, 1);
                PrefabPoolManager.Singleton.DespawnObject(goEffect, PREFAB_TYPE.EFFECT);
            }

        }
        GameObject goScore = PrefabPoolManager.Singleton.SpawnObject("score", PREFAB_TYPE.EFFECT, 10);
        PrefabPoolManager.Singleton.DespawnObject(goScore, PREFAB_TYPE.EFFECT);

        //audio
        for (int i = 0; i < Global.Singleton.configManager.audioConfig.id.Length; i++)
        {
            AudioClip clip = GameObject.Instantiate(ResourceHelper.LoadAudio(Global.Singleton.configManager.audioConfig.file[i]));
            GameObject.Destroy(clip);
        }

        for (int i = 0; i < 10; i++)
        {
            GameObject goPiece = PrefabPoolManager.Singleton.SpawnObject("juice_piece", PREFAB_TYPE.EFFECT, 10);
            PrefabPoolManager.Singleton.DespawnObject(goPiece, PREFAB_TYPE.EFFECT);
        }

        for (int i = 0; i < 5; i++)
        {
            GameObject goEffect = PrefabPoolManager.Singleton.SpawnObject("tobig", PREFAB_TYPE.EFFECT, 1);
            PrefabPoolManager.Singleton.DespawnObject(goEffect, PREFAB_TYPE.EFFECT);
        }

        //sprite
        foreach (var item in Global.Singleton.configManager.juiceConfigs)
        {
            if (item.Value.ingame == 1)
            {
                GameObject go = PrefabPoolManager.Singleton.SpawnObject(item.Value.image, PREFAB_TYPE.SPRITE, 1);
                PrefabPoolManager.Singleton.DespawnObject(go, PREFAB_TYPE.SPRITE);
            }
        }
        FinalCutEffect.PreloadSprites();
    }

    void AdjustCamera()
    {
        // Scales a 9.6 half-height for a 9:16 portrait screen by how much taller the actual screen
        // is: 1080x1920 gives 9.6, and 1125x2436 gives about 11.69.
        Camera.main.orthographicSize = 9.6f * (Screen.height * 1f / Screen.width * 1f / (16f / 9f));
    }

    void OnApplicationPause(bool pause)
    {
    }

    void Update()
    {

    }
}
