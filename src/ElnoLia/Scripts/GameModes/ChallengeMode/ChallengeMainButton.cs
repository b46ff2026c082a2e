/*
 * Drives the entry button for challenge mode. Below player level 15 the button is grayed, shows a
 * locked label and answers clicks with a sliding hint. Otherwise it shows a countdown and, when
 * the network is reachable, opens challenge mode. The lock state and the tutorial pointer are set
 * again each time the button is enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;

public class ChallengeMainButton : MonoBehaviour
{
    public Text timer;
    public RectTransform NotSufficientFundsHintObj;
    public Image NotSufficientFundsHintImage;
    public Text NotSufficientFundsHintText;
    public GameObject tutorial;
    public GameObject tutorialText;
    public Transform tutorialPos;

    public Sprite btnSpriteNormal;
    public Sprite btnSpriteGray;

    /// <summary>
    /// Start position of the hint, 150 units below its resting position at zero; the Vector3
    /// converts to Vector2 by dropping z.
    /// </summary>
    private Vector2 NotSufficientFundsHintOriginPos = new Vector3(0, -150f);
    private Button btnMain;

    void Awake()
    {
        btnMain = GetComponent<Button>();
    }

    void OnEnable()
    {
        if (TSingleton<Global>.Singleton.saveManager.playerData.level.GetValue() < 15)
        {
            timer.text = TSingleton<Global>.Singleton.langManager.GetTranslation("main_6");
            needUpdate = false;
            btnMain.GetComponent<Image>().sprite = btnSpriteGray;
        }
        else
        {
            needUpdate = true;
            btnMain.GetComponent<Image>().sprite = btnSpriteNormal;
        }

        CheckTutorial();
    }

    /// <summary>
    /// Update skips until this time, so the countdown text refreshes at most once a second.
    /// </summary>
    private float nextUpdate;
    private bool needUpdate;
    void Update()
    {
        if (!needUpdate || Time.time < nextUpdate)
        {
            return;
        }

        DateTime today = DateTime.Now;
        // Aims at midnight at the start of the next Thursday or Sunday. DayOfWeek counts Sunday as
        // 0, so days 0 to 3 add 4 minus the day and days 4 to 6 add 7 minus the day. Example:
        // Tuesday 15:30 adds 2 days, is cut to Thursday 00:00 and shows "32h30m".
        DateTime untilDate = today.AddDays((((int)today.DayOfWeek) > 3 ? 7 : 4) - (int)today.DayOfWeek);
        untilDate = new DateTime(untilDate.Year, untilDate.Month, untilDate.Day, 0, 0, 0);

        if ((untilDate - today).TotalSeconds > 0)
        {
            int seconds = (untilDate - today).Seconds;
            // Hours come from TotalHours, so they can go above 24, while minutes and seconds are
            // the leftover parts.
            int hours = (int)((untilDate - today).TotalHours);
            int minutes = (untilDate - today).Minutes;
            if (hours > 0)
            {
                timer.text = hours.ToString() + "h" + minutes.ToString() + "m";
            }
            else
            {
                timer.text = minutes.ToString() + "m" + seconds.ToString() + "s";
            }
        }
        else
        {
            timer.text = string.Empty;
        }

        nextUpdate = Time.time + 1f;
    }

    public void OnClickButton()
    {
        if (TSingleton<Global>.Singleton.saveManager.playerData.level.GetValue() < 15)
        {
            NotSufficientFundsHintEvent();
        }
        else if (TSingleton<Global>.Singleton.adManager.CheckNetworkConnection())
        {
            TSingleton<Global>.Singleton.modeSwitch.ChangeMode(GAME_MODE.CHALLENGE);
			// Marks the challenge tutorial as done, so CheckTutorial hides it next time.
			TSingleton<Global>.Singleton.saveManager.playerData.challenge_tutorial = 1;
			TSingleton<Global>.Singleton.saveManager.SaveData();
        }
        else
        {
            TSingleton<Global>.Singleton.ShowNotice(TSingleton<Global>.Singleton.langManager.GetTranslation("tip_1"));
        }
        TSingleton<Global>.Singleton.socialAndStats.OnButtonClick("challenge_Main");
    }
    /// <summary>
    /// 顯示等級不足提示訊息
    /// </summary>
    private void NotSufficientFundsHintEvent()

    {
        // Alpha is reset to 0 each time so the hint replays from hidden. It fades in and slides up
        // over 0.3 s, then fades out and slides back after a 1.5 s delay.
        NotSufficientFundsHintObj.gameObject.SetActive(true);
        NotSufficientFundsHintObj.anchoredPosition = NotSufficientFundsHintOriginPos;
        NotSufficientFundsHintImage.color = new Color(NotSufficientFundsHintImage.color.r, NotSufficientFundsHintImage.color.g, NotSufficientFundsHintImage.color.b, 0);
        NotSufficientFundsHintText.color = new Color(NotSufficientFundsHintText.color.r, NotSufficientFundsHintText.color.g, NotSufficientFundsHintText.color.b, 0);

        NotSufficientFundsHintImage.DOFade(1, 0.3f);
        NotSufficientFundsHintText.DOFade(1, 0.3f);
        NotSufficientFundsHintObj.DOAnchorPos(Vector2.zero, 0.3f);

        NotSufficientFundsHintImage.DOFade(0, 0.2f).SetDelay(1.5f);
        NotSufficientFundsHintText.DOFade(0, 0.2f).SetDelay(1.5f);
        NotSufficientFundsHintObj.DOAnchorPos(NotSufficientFundsHintOriginPos, 0.2f).SetDelay(1.5f);
    }

    private void CheckTutorial()
    {
        // The tutorial shows only at level 15 or above, matching the unlock check, with no free
        // weapon lottery pending and the tutorial flag still unset.
        bool isOpen = !TSingleton<Global>.Singleton.saveManager.IsFreeWeaponLottery() && TSingleton<Global>.Singleton.saveManager.playerData.level.GetValue() > 14 && !(TSingleton<Global>.Singleton.saveManager.playerData.challenge_tutorial == 1);
        tutorial.SetActive(isOpen);
        tutorialText.SetActive(isOpen);
        if (isOpen)
        {
            DOVirtual.DelayedCall(0.3f, () => 
            {
                tutorial.transform.position = tutorialPos.position;
            });
        }
    }
}
