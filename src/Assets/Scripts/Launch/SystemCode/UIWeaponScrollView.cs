using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UIWeaponScrollView : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler
{  
    public Scrollbar sb;
    [HideInInspector]
    public float time;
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
        BtnList[(int)time].SetActive(true);
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        beginValue = sb.value;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        endValue = sb.value;
        if (Mathf.Abs(endValue - beginValue) > 0.01f)
        {
            StopAllCoroutines();
            images[(int)time].sprite = ResourceHelper.LoadSprite("whitedot1");
            BtnList[(int)time].SetActive(false);
            time += Mathf.Sign(endValue - beginValue);
            if (time < 0)
                time = 0;
            else if (time > 6)
                time = 6;
            images[(int)time].sprite = ResourceHelper.LoadSprite("whitedot0");
            endValue = time * dimensions;
            StartCoroutine(SbValue(endValue));
            BtnList[(int)time].SetActive(true);
            RefreshVideoCount();
        }
        else
        {
            sb.value = beginValue;
        }
        TypeNameCut();
    }

    public void RefreshVideoCount()
    {
        if ((int)time > 2)
            return;
        int count = (int)time == 2 ? Global.Singleton.saveManager.playerData.videoDiamond.GetValue() : Global.Singleton.saveManager.playerData.videoCoin.GetValue();
        for(int i =0;i<3;i++)
        {
            BtnList[(int)time].transform.Find(((int)time == 2 ? "VIP":"Ordinary")+"/ADAwardButton/count" + (i + 1) + "/active").gameObject.SetActive(i < count);
        }
        BtnList[(int)time].transform.Find(((int)time == 2 ? "VIP" : "Ordinary") + "/ADAwardButton/tripple").gameObject.SetActive(count >= 3);
    }

    public void TypeNameCut()
    {
        int typeValue = 0;
        typeValue = (int)time + 1;

        foreach (var wpc in Global.Singleton.configManager.weaponCatalogConfigs)
        {
            if (wpc.Value.order == (time + 1))
            {
                typeNameText.text =Global.Singleton.langManager.GetTranslation( wpc.Value.desc);
            }
        }
    }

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
        BtnList[(int)time].SetActive(false);
    }

    public void OnDrag(PointerEventData eventData)
    {
        HideWeapon();
    }
}
