/*
 * A single pooled throwing weapon. Reset parks it at startPos, Go flies it to endPos over flyTime,
 * and OnReachEndPos first lets KnifeManager and the active skill claim it, then settles hit or
 * miss and returns it to the pool through Disappear. Knives spawned by a skill only pass their hit
 * result up to that skill. The removed flag makes Disappear run once per spawn until Reset clears
 * it.
 */
using DG.Tweening;
using Spine.Unity;
using UnityEngine;

public class Knife : MonoBehaviour
{
    public Vector3 startPos, endPos;

    public SpriteRenderer spriteRenderer;

    public CircleCollider2D circleCollider;

    public BoxCollider2D boxCollider;

    [Header("是否旋转")]
    public bool rotate = false;

    [Header("是否有待机状态动画")]
    public bool idleAnimation = false;

    /// <summary>
    /// 标记是否以技能创建的Knife
    /// </summary>
    [HideInInspector]
    public bool isSkill = false;

    /// <summary>
    /// 使用了什么技能引发了此Knife的生成
    /// </summary>
    [HideInInspector]
    public SkillBase skill;

    /// <summary>
    /// 是否命中了目标
    /// </summary>
    [HideInInspector]
    public bool hit = false;

    /// <summary>
    /// 被召唤时combo的数量
    /// </summary>
    [HideInInspector]
    public int combo;

    public float flyTime = 0.3f;

    [HideInInspector]
    public Sequence sequence;

    [HideInInspector]
    public Vector3 originScale = new Vector3(1, 1);

    private int id;
    private bool removed = false;

    // Spine动画相关
    private SkeletonAnimation weaponAnimation;

    /// <summary>
    /// True while waiting to be thrown; Go clears it and Reset sets it again.
    /// </summary>
    private bool ready = true;

    private Vector3 originPosStart = new Vector3(0, -5f);
    /// <summary>
    /// Default flight target, restored by ResetPos.
    /// </summary>
    private Vector3 originPosEnd = new Vector3(0, 12);


    private void Awake()
    {
        if (GetComponent<SkeletonAnimation>())
        {
            weaponAnimation = GetComponent<SkeletonAnimation>();
        }
    }

    public bool IsReady
    {
        get
        {
            return ready;
        }

        set
        {
            ready = value;
        }
    }

    public bool IsHit
    {
        get
        {
            return hit;
        }
    }

    /// <summary>
    /// Turns 5 degrees per frame when rotate is set and the knife waits, and 50 degrees per frame
    /// in flight unless the equipped skill is a gun; the amount is per frame, not scaled by time.
    /// </summary>
    private void Update()
    {
        if (rotate || (!ready && !(TSingleton<Global>.Singleton.gameManager.skill.skill is SkillGunBase)))
        {
            transform.Rotate(new Vector3(0, 0, ready ? -5 : -50));
        }
    }

    /// <summary>
    /// Stores the equipped weapon id that PlayMissAudio uses to look up the miss sound.
    /// </summary>
    public void Init()
    {
        id = TSingleton<Global>.Singleton.saveManager.playerData.weaponequiped.GetValue();
        if (id == 0)
        {
            return;
        }
    }

    /// <summary>
    /// Kills running tweens first so they cannot override the scale, then eases back to originScale
    /// in 0.1 s.
    /// </summary>
    public void Resize()
    {
        transform.DOKill();
        transform.DOScale(originScale, 0.1f);
    }

    public void ResetPos()
    {
        endPos = originPosEnd;
    }

    /// <summary>
    /// Returns the knife to its waiting state at startPos, popping from zero to originScale unless
    /// _noScale. Every per-throw flag is cleared so a pooled knife reused later carries no hit,
    /// combo or skill from its last throw.
    /// </summary>
    public void Reset(bool _noScale = false)
    {
        transform.DOKill();
        KillSequence();
        transform.position = startPos;
        if (!_noScale)
        {
            transform.localScale = Vector3.zero;
            transform.DOScale(originScale, 0.1f);
        }
        ShowHideSprite(true);
        ready = true;
        hit = false;
        combo = 0;
        isSkill = false;
        skill = null;
        removed = false;
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void Go(float delay = 0f)
    {
        ready = false;
        // The idle bob sequence moves the same transform, so it is killed before the flight
        // starts.
        KillSequence();
        transform.DOKill();
        transform.DOScale(originScale, 0.02f);
        // 移动 + 缩放
        transform.DOMove(endPos, flyTime).SetDelay(delay).OnComplete(OnReachEndPos);
    }

    public void PlayMissAudio()
    {
        if (TSingleton<Global>.Singleton.configManager.weaponConfigs.ContainsKey(id))
        {
            TSingleton<Global>.Singleton.audioManager.PlaySFX((AUDIO_SFX)TSingleton<Global>.Singleton.configManager.weaponConfigs[id].audio, false);
        }
    }

    /// <summary>
    /// Called when the flight tween ends. If KnifeManager returns true the skill has taken over and
    /// nothing else happens here.
    /// </summary>
    public void OnReachEndPos()
    {
        if (TSingleton<Global>.Singleton.gameManager.knifeManager.OnKnifeReachEnd(this))
        {
            return;
        }

        if (!isSkill)
        {
            if (skill != null)
            {
                // A hit by any knife of the skill counts for this throw.
                hit = skill.hit || hit;
            }
            if (hit)
            {
                TSingleton<Global>.Singleton.gameManager.CheckGameWin();
                if (skill == null)
                {
                    // Energy is gained only on plain hits, not when a skill was used.
                    TSingleton<Global>.Singleton.gameManager.skill.AddEnergy();
                }
            }
            else
            {
                TSingleton<Global>.Singleton.gameManager.OnKnifeMiss();
                PlayMissAudio();
            }
        }
        else
        {
            if (skill != null)
            {
                skill.hit = skill.hit || hit;
            }
        }
        // Knives kept by a skill that creates knives stay alive; every other knife is despawned.
        if (skill == null || (skill != null && !skill.skillCreateKnife))
        {
            Disappear();
        }
        EventManager.TriggerEvent(EVENT_TYPE.OnKnifeEnd, this);
    }

    public void Disappear()
    {
        // Makes repeated calls, for example from ClearKnives after the flight already ended, do
        // nothing.
        if (removed)
        {
            return;
        }
        removed = true;
        originScale = Vector3.one;
        KillSequence();
        transform.DOKill();
        transform.DOScale(0, 0.1f);
        TSingleton<PrefabPoolManager>.Singleton.DespawnObject(gameObject, PREFAB_TYPE.KNIFE);
    }

    private void KillSequence()
    {
        if (sequence != null)
        {
            sequence.Kill();
            sequence = null;
        }
    }

    public int GetCombo()
    {
        return combo;
    }

    public void ShowHideSprite(bool show)
    {
        // Spine weapons draw through a MeshRenderer, sprite weapons through spriteRenderer.
        if (weaponAnimation != null)
        {
            GetComponent<MeshRenderer>().enabled = show;
        }
        else
        {
            spriteRenderer.enabled = show;
        }
    }

    /// <summary>
    /// 释放特定的武器动画 默认是Idle
    /// </summary>
    /// <param name="name"></param>
    public void PlayShootAnimation(string name = "animation")
    {
        // Clears all tracks and plays the named animation once on track 0; knives without Spine
        // ignore the call.
        if (weaponAnimation != null)
        {
            weaponAnimation.state.ClearTracks();
            weaponAnimation.state.SetAnimation(0, name, false);
        }
    }
}
