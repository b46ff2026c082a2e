/*
 * Runs a timed offer to continue the game. On each enable it pops in the continue button, starts a
 * per-image countdown on the children of CDImage, plays the countdown sound and a Spine animation,
 * and subscribes to the rewarded-ad events. Accepting shows a rewarded ad and pauses the
 * countdown. A finished ad switches to the game panel and fires OnGameContinue, while a closed ad
 * resumes the countdown. If the countdown runs out, OnGameGiveUp fires half a second after the
 * last image dims, and OnDisable kills the tweens and unsubscribes so the next showing starts
 * fresh.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIContinuedLifeMenuButtonEvent : MonoBehaviour
{

    private Transform CDImage;
    private Transform continueButton;
    private AudioSource sfx_countdown;
    private Spine.Unity.SkeletonGraphic juiceAnimation;
    public AnimationCurve ConBtnAniCurve;
    //是否是从newAchiment菜单切换过来
    private bool isSwitchNewAchimentMenu;
    public AnimationCurve CDAniCurve;
    /// <summary>
    /// Filled once in Awake from CDImage's children in child order, so the countdown length equals
    /// the child count.
    /// </summary>
    private List<Image> CDImages = new List<Image>();
    //数字图标动画List
    private List<Tweener> tweenersList = new List<Tweener>();
    //背景光圈图标动画List
    private List<Tweener> tweenersBGList = new List<Tweener>();

    private void Awake()
    {
        CDImage = transform.Find("CDImage");
        for (int i = 0; i < CDImage.transform.childCount; i++)
        {
            CDImages.Add(CDImage.GetChild(i).GetComponent<Image>());
        }
        gameObject.AddComponent<UIContinueGameAnimation>();
        continueButton = transform.Find("ContinueButton");
        juiceAnimation = transform.Find("animation").GetComponent<Spine.Unity.SkeletonGraphic>();
    }

    //仪式拒绝继续的按钮事件 
    public void RefuseLifeButtonEvent()
    {
        EventManager.TriggerEvent(EVENT_TYPE.OnGameGiveUp,transform.name);

        TSingleton<Global>.Singleton.audioManager.PlaySFX(AUDIO_SFX.CLICK);

        gameObject.SetActive(false);
    }

    //接受继续的按钮事件
    public void ReceiveLifeButtonEvent()
    {
        // With no ad available nothing happens and the countdown keeps running.
        if(TSingleton<Global>.Singleton.adManager.CheckAdAvailable())
        {
            // Pausing first stops the countdown from reaching give-up while the ad is on screen.
            PauseAllCDAni();

            TSingleton<Global>.Singleton.adManager.ShowRewardedAd("rev3");

            Dictionary<string, object> va = new Dictionary<string, object>();
            va.Add("level",TSingleton<Global>.Singleton.saveManager.playerData.level.GetString());
            TSingleton<Global>.Singleton.socialAndStats.OnCustomEvent("Button_Weapon_Continue", va);
        }
    }

    public void VipReceiveLiftBtnEvent()
    {   
        DOVirtual.DelayedCall(0.1f,()=>{
            //switch to game Menu and continue the game.
            UIPanelSwitch.instan.PanelSwitch(transform.name,UITool.GameMenuPanel,UIAnEnum.fade);

            EventManager.TriggerEvent(EVENT_TYPE.OnGameContinue,null);
        });
    }    

    /// <summary>
    /// Only reachable while the panel is enabled, since the listener is added in OnEnable and
    /// removed in OnDisable.
    /// </summary>
    private void OnFinishAd(object pram)
    {   
        //继续游戏
        VipReceiveLiftBtnEvent();
    }

    private void OnFinishClosed(object pram)
    {
        DOVirtual.DelayedCall(0.03f,()=> {
                ResumePlayAllCDAni();
        });
    }

    private void OnEnable()
    {
        // Stops a CD coroutine left pending from a previous showing so it cannot fire give-up on
        // this one.
        StopAllCoroutines();
Debug.Log("1");
        continueButton.localScale = Vector3.zero;
        // Grows from zero to full size in 0.1s after 0.3s; the next tween then pulses to 1.1
        // forever, shaped by ConBtnAniCurve, until OnDisable calls DOKill.
        continueButton.DOScale(1, 0.1f).SetDelay(0.3f).SetEase(Ease.OutBack);
        continueButton.DOScale(new Vector3(1.1f, 1.1f, 1.1f), 1).SetLoops(-1).SetEase(ConBtnAniCurve).SetDelay(0.5f);
        for (int i = 0; i < CDImages.Count; i++)
        {
            // Restores full opacity because the previous countdown left every image dimmed to
            // alpha 0.2.
            CDImages[i].color = Color.white;
        }
        CountDown();
        isSwitchNewAchimentMenu = UIPanelSwitch.instan.amb.IsTheGameGetNewAchiment();
        //记录从哪个菜单切换过来
        UIPanelSwitch.instan.preSwitchMenuName = transform.name;
        EventManager.StartListening(EVENT_TYPE.OnRewardAdFinish, OnFinishAd);
        EventManager.StartListening(EVENT_TYPE.OnRewardAdClosed, OnFinishClosed);

        // For non-VIP players neither child is toggled, so both keep whatever state they had
        // before.
        if(UIPanelSwitch.instan.isVip)
        {
            if(UIPanelSwitch.instan.isFreeContinue)
            {
                continueButton.Find("VIP").gameObject.SetActive(true);
                continueButton.Find("Ordinary").gameObject.SetActive(false);

                // Resetting the flag means the VIP variant shows once per time isFreeContinue is
                // set.
                UIPanelSwitch.instan.isFreeContinue = false;
            }
            else
            {
                continueButton.Find("Ordinary").gameObject.SetActive(true);
                continueButton.Find("VIP").gameObject.SetActive(false);
            }
        }

        // The returned source is kept so it can be paused, resumed and stopped with the countdown.
        sfx_countdown = TSingleton<Global>.Singleton.audioManager.PlaySFX(AUDIO_SFX.CONTINUE_COUNTDOWN);

        DOVirtual.DelayedCall(0.1f,()=>{
            juiceAnimation.AnimationState.ClearTracks();
            juiceAnimation.AnimationState.SetAnimation(0,"animation",false);
        });

        TSingleton<Global>.Singleton.socialAndStats.OnEnterContinuedScene();

        TSingleton<Global>.Singleton.socialAndStats.OnCustomEvent("RequestReward", null);
    }

    private void OnDisable()
    {
        for (int i = 0; i < tweenersList.Count; i++)
        {
            tweenersList[i].Kill();
            tweenersBGList[i].Kill();
        }
        // The pulse tweens scale CDImage itself and may be killed mid-pulse, so the scale is
        // reset.
        CDImage.localScale = Vector3.one;
        continueButton.DOKill();
        tweenersBGList.Clear();
        tweenersList.Clear();
        EventManager.StopListening(EVENT_TYPE.OnRewardAdFinish, OnFinishAd);
        EventManager.StopListening(EVENT_TYPE.OnRewardAdClosed, OnFinishClosed);
        if(sfx_countdown!=null)
        {
            sfx_countdown.Stop();
        }
    }

    //暂停所有倒计时动画
    private void PauseAllCDAni()
    {
        for (int i = 0; i < tweenersList.Count; i++)
        {
            tweenersList[i].Pause();
            tweenersBGList[i].Pause();
        }
        if (sfx_countdown != null) sfx_countdown.Pause();
    }
    //恢复数字倒计时图标动画
    private void ResumePlayAllCDAni()
    {
        for (int i = 0; i < tweenersList.Count; i++)
        {
            tweenersList[i].Play();
            tweenersBGList[i].Play();
        }

        if (sfx_countdown != null) sfx_countdown.Play();
    }

    private void CountDown()
    {
        for (int i = 0; i < CDImages.Count; i++)
        {

            // With three images: a pulse of the parent to 1.1 starts at 0s, 1s and 2s, and the
            // images dim instantly (duration 0) at 1s, 2s and 3s. The last dim starts CD, so
            // give-up fires at 3.5s.
            tweenersBGList.Add(CDImage.DOScale(new Vector3(1.1f, 1.1f, 1.1f), 1f)
                .SetEase(CDAniCurve).SetDelay(i));

            if (i < CDImages.Count - 1)
            {
                tweenersList.Add(CDImages[i].DOFade(0.2f, 0f)
                    .SetDelay(1 + i));
            }
            else
            {
                tweenersList.Add(CDImages[i].DOFade(0.2f, 0f)
                    .SetDelay(1 + i).OnComplete(() =>
                     {
                         StartCoroutine("CD");
                     }));
            }
        }
    }

    /// <summary>
    /// Runs only after the last image has dimmed; the half-second gives the final pulse time to
    /// show.
    /// </summary>
    IEnumerator CD()
    {
        yield return new WaitForSeconds(0.5f);
        EventManager.TriggerEvent(EVENT_TYPE.OnGameGiveUp,transform.name);
    }

}
