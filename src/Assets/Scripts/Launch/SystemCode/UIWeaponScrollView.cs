/*
 * Turns a scroll view into a pager with one page per 0.2 of scrollbar value. A drag moves at most
 * one page, and then a coroutine eases the scrollbar to that page's value. page is shared with
 * UIWeaponMenu, which also sets it directly. The current page's button group in BtnList is active,
 * and its dot in images uses whitedot0. Tiles outside the camera's view are scaled to zero while
 * dragging or scrolling.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UIWeaponScrollView : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler
{  
    public Scrollbar sb;
    [HideInInspector]
    public float page;
    public List<Image> images = new List<Image>();
    public List<GameObject> BtnList = new List<GameObject>();
    float beginValue;
    float endValue;
    public Text typeNameText;
    public readonly float dimensions = 0.2f;
    ScrollRect scrollRect;   

    void Awake()
    {
        TypeNameCut();
        scrollRect = transform.GetComponent<ScrollRect>();
    }

    private void OnEnable()
    {
        Invoke("HideWeapon", 0.8f);       
    }

    /// <summary>
    /// Tiles whose viewport x lies outside -0.05 to 1.05 are scaled to zero, and all others to one.
    /// Pages whose name contains "7" are skipped and keep their scale.
    /// </summary>
    void HideWeapon()
    {        
        foreach (Transform pages in scrollRect.content)
        {
            if (pages.name.Contains("7"))
                continue;
            foreach(Transform target in pages)
            {
                float x = Camera.main.WorldToViewportPoint(target.position).x;
                target.localScale = (x > 1.05f || x < -0.05f) ? Vector3.zero : Vector3.one;
            }
        }
    }

    void Update()
    {
        
    }

    void Start()
    {
        BtnList[(int)page].SetActive(true);
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        beginValue = sb.value;
    }

    /// <summary>
    /// A drag of more than 0.01 moves exactly one page in the drag's direction, clamped to pages 0
    /// to 6. For example, a drag from 0.2 to 0.27 goes from page 1 to 2 and eases to 0.4. A smaller
    /// drag snaps back to the start value.
    /// </summary>
    public void OnEndDrag(PointerEventData eventData)
    {
        endValue = sb.value;
        if (Mathf.Abs(endValue - beginValue) > 0.01f)
        {
            StopAllCoroutines();
            images[(int)page].sprite = ResourceHelper.LoadSprite("whitedot1");
            BtnList[(int)page].SetActive(false);
            page += Mathf.Sign(endValue - beginValue);
            if (page < 0)
                page = 0;
            else if (page > 6)
                page = 6;
            images[(int)page].sprite = ResourceHelper.LoadSprite("whitedot0");
            endValue = page * dimensions;
            StartCoroutine(SbValue(endValue));
            BtnList[(int)page].SetActive(true);
            RefreshVideoCount();
        }
        else
        {
            sb.value = beginValue;
        }
        TypeNameCut();
    }

    /// <summary>
    /// Only pages 0 to 2 have ad buttons. Page 2 counts diamond videos under VIP, while pages 0 and
    /// 1 count coin videos under Ordinary. count1 to count3 are lit while i &lt; count, and tripple
    /// shows at 3 or more; for example, a count of 2 lights the first two.
    /// </summary>
    public void RefreshVideoCount()
    {
        if ((int)page > 2)
            return;
        int count = (int)page == 2 ? Global.Singleton.saveManager.playerData.videoDiamond.GetValue() : Global.Singleton.saveManager.playerData.videoCoin.GetValue();
        for(int i =0;i<3;i++)
        {
            BtnList[(int)page].transform.Find(((int)page == 2 ? "VIP":"Ordinary")+"/ADAwardButton/count" + (i + 1) + "/active").gameObject.SetActive(i < count);
        }
        BtnList[(int)page].transform.Find(((int)page == 2 ? "VIP" : "Ordinary") + "/ADAwardButton/tripple").gameObject.SetActive(count >= 3);
    }

    public void TypeNameCut()
    {
        foreach (var wpc in Global.Singleton.configManager.weaponCatalogConfigs)
        {
            if (wpc.Value.order == (page + 1))
            {
                typeNameText.text =Global.Singleton.langManager.GetTranslation( wpc.Value.desc);
            }
        }
    }

    /// <summary>
    /// Each frame covers 10 * deltaTime of the remaining distance, about a sixth at 60 fps. It
    /// stops by setting the exact value once within 0.005 of the target.
    /// </summary>
    IEnumerator SbValue(float endV)
    {
        while (true)
        {
            HideWeapon();
            sb.value = Mathf.Lerp(sb.value, endV, Time.deltaTime * 10);
            if (System.Math.Abs(sb.value - endV) < 0.005f)
            {
                sb.value = endV;
                TypeNameCut();
                break;
            }
            yield return null;
        }
    }

    private void OnDisable()
    {
        BtnList[(int)page].SetActive(false);
    }

    public void OnDrag(PointerEventData eventData)
    {
        HideWeapon();
    }
}
