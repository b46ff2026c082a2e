/*
 * Drives one fruit sitting on a piece. It wobbles with random chained rotations and is cut by a
 * trigger contact while not removed or locked. It then hides itself, tells its piece, spawns a
 * pooled cut animation and effect, plays sound, pays a coin for coin fruit and raises OnFruitCut.
 * MoveToPosition can send it toward a target with a 3 s timeout, and on arrival hands a still
 * visible fruit to the piece. Size, boss status, effects and sounds come from the config entry
 * indexed by type, and fruits flagged isSecond despawn shortly after being cut.
 */
using UnityEngine;
using DG.Tweening;
public class Fruit : MonoBehaviour
{
    public FRUIT_TYPE type;
    public CircleCollider2D[] circleCollider;
    public SpriteRenderer spriteRender;
    [HideInInspector]
    public float r;
    /// <summary>
    /// Radians from the local +y axis, set by CalculateR together with r.
    /// </summary>
    public float angle;
    [HideInInspector]
    public Piece piece;
    [HideInInspector]
    public bool isSecond = false;

    private bool isRemoved = false;

    [HideInInspector]
    public Tween rotateTween;

    int rotate_direction = 1;
    /// <summary>
    /// Number of small swings before each full spin; rotate_loop counts them down.
    /// </summary>
    int rotate_count = 3;
    int rotate_loop;

    [HideInInspector]
    public Vector2 lastVelocity;

    [HideInInspector]
    public bool removeLock = false;

    //水果自动走到Piece中心
    private Transform bossTarget;

    private float bossMoveSpeed;

    //时间超时设置
    private Tween bossTimeOutTween;

    private SpriteRenderer dot;

    private void Awake()
    {
        circleCollider = GetComponents<CircleCollider2D>();
        spriteRender = GetComponent<SpriteRenderer>();
        RefreshSprite();
        InitRotate();
    }

    void RefreshSprite()
    {
        this.spriteRender.sortingOrder = 1;

        if (transform.Find("dot"))
        {
            transform.Find("dot").localScale = Vector3.one;
            this.dot = transform.Find("dot").GetComponent<SpriteRenderer>();
            this.dot.color = Color.white;
            this.dot.enabled = false;
        }

        this.transform.localScale = new Vector3(TSingleton<Global>.Singleton.configManager.fruitConfigs[(int)(type)].scale, TSingleton<Global>.Singleton.configManager.fruitConfigs[(int)(type)].scale,1.0f);
    }

    private void InitRotate()
    {
        if (UnityEngine.Random.Range(0, 100) < 50)
            rotate_direction = -1;

        // Integer Range excludes the max, so this gives 2 or 3 swings.
        rotate_count = UnityEngine.Random.Range(2, 4);
        rotate_loop = rotate_count;

        // A random start of up to 0.4 s keeps fruits from wobbling in step.
        rotateTween = DOVirtual.DelayedCall(UnityEngine.Random.Range(0f,0.4f), delegate ()
        {
            RotateAnimation();
        });
    }

    /// <summary>
    /// r is the distance from the parent origin and angle is Atan2(x, y): 0 straight up and
    /// positive toward +x. A local position of (1, 1) gives r ≈ 1.414 and angle ≈ 0.785. The x == 0
    /// branches set 0 above and π below directly.
    /// </summary>
    public void CalculateR()
    {
        r = base.transform.localPosition.magnitude;

       if( this.transform.localPosition.x == 0 )
        {
            if( this.transform.localPosition.y >= 0 )
            {
                this.angle = 0;
                return;
            }
        }

        if( this.transform.localPosition.x == 0 )
        {
            if( this.transform.localPosition.y < 0 )
            {
                this.angle = (float)(3.1415926);
                return;
            }
        }

       this.angle = Mathf.Atan2(this.transform.localPosition.x, this.transform.localPosition.y);
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if(!isRemoved && !removeLock)
        {
            Knife knife = null;

            if (other.GetComponent<Knife>())
            {
                knife = other.GetComponent<Knife>();
            }
            else if(other.GetComponent<Bullet>())
            {
                // Bullets report the knife that fired them and also flag that knife's skill as
                // hit.
                Bullet bullet = other.GetComponent<Bullet>();
                knife = bullet.knife;

                if (knife.skill != null)
                {
                    knife.skill.hit = true;
                }
            }

            // Any other trigger collider still cuts the fruit, just with no knife, so no combo or
            // hit report follows.
            OnCut();

            if (knife != null)
            {
                knife.hit = true;
                // Combo counts fruit hit by this knife; FinalCutEffect compares it with the
                // piece's fruit count.
                knife.combo += 1;
                TSingleton<Global>.Singleton.gameManager.OnKnifeHit(knife,this.transform);
            }
        }
    }

    public void ResetFruit()
    {
        isSecond = false;
        isRemoved = false;
        SetCircleColliderEnable(true);
        this.spriteRender.enabled = true;
        RefreshSprite();
    }

    /// <summary>
    /// Lighter reset than ResetFruit: isSecond, colliders and scale are left as they are.
    /// </summary>
    public void SecondCreateReset()
    {
        isRemoved = false;
        this.spriteRender.enabled = true;   // a pooled fruit cut before comes back hidden
    }

    public void SetCircleColliderEnable(bool enable)
    {
        for(int i = 0; i < circleCollider.Length ;i++)
        {
            if (circleCollider[i] != null)
            {
                circleCollider[i].enabled = enable;

            }
        }
    }

    public bool IsRemove()
    {
        return isRemoved;
    }

    public void OnCut()
    {
        // Cancelling the timeout first stops a pending arrival call from acting on a cut fruit.
        // isRemoved is set before the piece and event callbacks run, so IsRemove already reports
        // true to them.
        KillBossTimeOutTween();
        isRemoved = true;
        SetCircleColliderEnable(false);

        this.spriteRender.enabled = false;

        // Stops the wobble chain and any other tweens on this transform.
        transform.DOKill();

        if (piece)
        {
            piece.OnFruitCut(this);
        }

        if (!IsBoss())
        {
            if(!isSecond)
            {
                this.dot.enabled = true;
            }
            PlayCutAnimation();
        }
        PlayCutEffect();

        EventManager.TriggerEvent(EVENT_TYPE.OnFruitCut, this);

        CheckIsCoin();

        if (isSecond)
        {
            DOVirtual.DelayedCall(0.1f, delegate ()
            {
                if(gameObject != null)
                    TSingleton<PrefabPoolManager>.Singleton.DespawnObject(gameObject, PREFAB_TYPE.FRUIT);
            });
        }
    }

    private void CheckIsCoin()
    {
        if(type == FRUIT_TYPE.COIN)
        {
            TSingleton<Global>.Singleton.saveManager.ChangeCoin(1, "unknown");
            UIPanelSwitch.instan.goldObj.GetComponent<UIGoldPanel>().CoinProdution(1,transform.position);
        }
    }

    private void PlayCutAnimation()
    {
        // Only types ordered before COIN in the enum get an animation, effect, sound and
        // vibration.
        if (type < FRUIT_TYPE.COIN)
        {
            GameObject cutAnimation = TSingleton<PrefabPoolManager>.Singleton.SpawnObject(TSingleton<Global>.Singleton.configManager.fruitConfigs[(int)(type)].name, PREFAB_TYPE.ANIMATION, 1);
            cutAnimation.transform.SetParent(transform.parent.parent);
            cutAnimation.transform.localScale = new Vector3(1.0f, 1.0f);
            cutAnimation.transform.position = transform.position;
            CutAnimation anim = cutAnimation.GetComponent<CutAnimation>();
            anim.Play(type);
        }
    }

    private void PlayCutEffect()
    {
        if (type < FRUIT_TYPE.COIN)
        {
            GameObject effect = TSingleton<PrefabPoolManager>.Singleton.SpawnObject(TSingleton<Global>.Singleton.configManager.fruitConfigs[(int)type].effect, PREFAB_TYPE.EFFECT, 1);
            effect.transform.SetParent(transform.parent.parent);
            effect.transform.position = new Vector3(transform.position.x, transform.position.y,-1.0f);

            // Only particle effects are despawned here, after 1 s.
            if (effect.GetComponent<ParticleSystem>())
            {
                effect.GetComponent<ParticleSystem>().Play();

                DOVirtual.DelayedCall(1f, delegate ()
                {
                    TSingleton<PrefabPoolManager>.Singleton.DespawnObject(effect, PREFAB_TYPE.EFFECT);
                });
            }
            TSingleton<Global>.Singleton.audioManager.PlaySFX((AUDIO_SFX)TSingleton<Global>.Singleton.configManager.fruitConfigs[(int)type].audio, false);

            TSingleton<Global>.Singleton.audioManager.Vibrate(VIBRATE_TYPE.FRUIT_CUT);
        }
    }

    /// <summary>
    /// Each call starts the next step and chains itself through OnComplete until DOKill. With
    /// rotate_count 2 the order is swing, swing, full spin, then repeat. Swings go to an absolute
    /// 30 to 60 degrees, the spin adds 360 relative, and the direction flips on every call.
    /// </summary>
    private void RotateAnimation()
    {

        if(rotate_loop == 0)
        {
            transform.DOBlendableRotateBy(new Vector3(0, 0, rotate_direction * 360), UnityEngine.Random.Range(1f, 1.4f), RotateMode.FastBeyond360).SetDelay(UnityEngine.Random.Range(0.1f, 0.3f)).SetEase(Ease.OutQuad).OnComplete(delegate ()
            {
                RotateAnimation();
            });

            rotate_loop = rotate_count;
        }
        else
        {
            transform.DORotate(new Vector3(0, 0, rotate_direction * UnityEngine.Random.Range(30,60)), UnityEngine.Random.Range(0.8f, 2f)).SetDelay(UnityEngine.Random.Range(0.1f, 0.3f)).SetEase(Ease.OutQuad).OnComplete(delegate ()
            {
                RotateAnimation();
            });
            rotate_loop -= 1;
        }

        rotate_direction = -1 * rotate_direction;
    }

    public bool IsBoss()
    {
        if (TSingleton<Global>.Singleton.configManager.fruitConfigs[(int)(type)].isboss == 1)
            return true;
        return false;
    }

    public string GetBossCreateFruitName()
    {
        return TSingleton<Global>.Singleton.configManager.fruitConfigs[(int)(type)].bosscreate;
    }

    public void MoveToPosition(Transform target)
    {
        bossTarget = target;
        // Update moves the fruit at 15 units per second; the timeout runs the arrival handling
        // after 3 s even if the target was not reached.
        bossMoveSpeed = 15.0f;

        float time = 3.0f;

        bossTimeOutTween = DOVirtual.DelayedCall(time, delegate ()
        {
            OnFruitReachBossTarget();
            return;
        });
    }

    void OnFruitReachBossTarget()
    {
        if (isRemoved)
            return;

        bossMoveSpeed = 0;
        KillBossTimeOutTween();

        // A visible fruit is handed to the piece; a hidden one that was not marked removed is just
        // retired here.
        if (spriteRender.enabled == true)
        {
            piece.OnFruitMoveToSecondPos(this);
        }
        else
        {
            isRemoved = true;
            SetCircleColliderEnable(false);
        }
    }

    void KillBossTimeOutTween()
    {
        if (bossTimeOutTween != null)
        {
            bossTimeOutTween.Kill();
            bossTimeOutTween = null;
        }

    }

    void Update()
    {
        if (bossMoveSpeed > 0)
        {
            float moveStep = bossMoveSpeed * Time.deltaTime;
            transform.position = Vector3.MoveTowards(transform.position, bossTarget.position, moveStep);

            // Within 0.3 units counts as arrived, and the fruit snaps onto the target.
            if ((transform.position - bossTarget.position).magnitude < 0.3f)
            {
                OnFruitReachBossTarget();
                transform.position = bossTarget.position;
            }
        }
    }

}
