/*
 * Shows the saved coin and diamond totals in two input fields and animates both their changes and
 * their pickups. OnEnable subscribes to the coin and diamond change events and writes the current
 * totals into the fields, and OnDisable removes the same listeners. Each change event restarts a
 * coroutine that waits one second, then counts the shown number step by step toward the saved
 * value. The production methods spawn copies of a coin or diamond icon near a point, scale them
 * in, fly them along a jittered Catmull-Rom path to this panel's first child, then destroy them.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIGoldPanel : MonoBehaviour
{
    /// <summary>
    /// The rolling coroutines read this text back with int.Parse as the current shown count, so it
    /// must hold only an integer string.
    /// </summary>
    public InputField diamondInputField;
    public InputField coinInputField;
    public GameObject coinObj;
    public GameObject diamondObj;
    void Start()
    {
    }
    private void OnDisable()
    {
        // Pairs with the StartListening calls in OnEnable, so each enable adds exactly one
        // listener per event and a disabled panel receives no change events.
        EventManager.StopListening(EVENT_TYPE.OnCoinChanged, UICoinShow);
        EventManager.StopListening(EVENT_TYPE.OnDiamondChanged, UIDiamondShow);
    }
    private void OnEnable()
    {
        EventManager.StartListening(EVENT_TYPE.OnCoinChanged, UICoinShow);
        EventManager.StartListening(EVENT_TYPE.OnDiamondChanged, UIDiamondShow);
        // Writing the text directly shows the current total when the panel opens, with no rolling
        // animation.
        coinInputField.text = Global.Singleton.saveManager.GetCoin().ToString();
        diamondInputField.text = Global.Singleton.saveManager.GetDiamond().ToString();
    }
    void UICoinShow(object t)
    {
        // StartCoroutine cannot run on an inactive object, so events that arrive while the panel
        // is hidden are ignored.
        if (!transform.gameObject.activeSelf) return;
        // The coroutine is stopped and started by its string name, so a second event during a roll
        // restarts it, with a fresh one-second wait, instead of running two rolls at once.
        StopCoroutine("CoinRolling");
        StartCoroutine("CoinRolling");
    }
    IEnumerator CoinRolling()
    {
        yield return new WaitForSeconds(1f);
        // timeLength is the starting gap and sets both the step size and the wait. For example,
        // with 100 shown and 150 saved it is 50, so each step waits 0.02 s and adds ceil(50 ×
        // deltaTime), which is 1 at about 60 fps. A gap of 0 or 1 skips the loop, so 1f /
        // timeLength never divides by zero.
        float timeLength = Mathf.Abs(int.Parse(coinInputField.text) - Global.Singleton.saveManager.GetCoin());
        var Need_rendering_coin_count = Mathf.Abs(int.Parse(coinInputField.text) - Global.Singleton.saveManager.GetCoin());
        while (Need_rendering_coin_count > 1)
        {
            // The gap is measured before the text changes, so the loop runs once more after the
            // gap reaches 1 and exits only when the measured gap is 1 or less.
            Need_rendering_coin_count = Mathf.Abs(int.Parse(coinInputField.text) - Global.Singleton.saveManager.GetCoin());
            coinInputField.text = (int.Parse(coinInputField.text) + Mathf.Sign(Global.Singleton.saveManager.GetCoin() - int.Parse(coinInputField.text)) * Mathf.Min(Need_rendering_coin_count, Mathf.CeilToInt(timeLength * Time.deltaTime))).ToString();
            yield return new WaitForSeconds(1f / timeLength);
        }
        // Ends on the exact saved value, whatever rounding the stepping left.
        coinInputField.text = Global.Singleton.saveManager.GetCoin().ToString();
    }

    public void DiamondProdution(int count, Vector3 originPos)
    {
        // At most ten icons fly, whatever count is passed.
        count = Mathf.Min(10, count);
        for (int i = 0; i < count; i++)
        {
            var obj = Instantiate(diamondObj);
            obj.transform.SetParent(transform);
            obj.transform.localScale = Vector3.zero;
            // Each icon starts within one unit of originPos in x and y. z is zero.
            Vector3 ObjPos = new Vector3(originPos.x + Random.Range(-1f, 1f), originPos.y + Random.Range(-1f, 1f));
            obj.transform.position = ObjPos;
            // The flight target is the world position of the panel's first child, so the panel
            // must have at least one child before any icon is spawned.
            Vector3 Endpos = transform.GetChild(0).position;
            // Splits the straight line to the target into five equal parts and offsets the four
            // inner points by up to one unit each way. The end point is exact, so every icon lands
            // on the target.
            var path = new Vector3[] {
                ObjPos,
                new Vector3(ObjPos.x + (Endpos.x - ObjPos.x)/5*1,ObjPos.y + (Endpos.y - ObjPos.y)/5*1) + new Vector3(Random.Range(1f,-1f),Random.Range(1f,-1f)),
                new Vector3(ObjPos.x + (Endpos.x - ObjPos.x)/5*2,ObjPos.y + (Endpos.y - ObjPos.y)/5*2) + new Vector3(Random.Range(1f,-1f),Random.Range(1f,-1f)),
                new Vector3(ObjPos.x + (Endpos.x - ObjPos.x)/5*3,ObjPos.y + (Endpos.y - ObjPos.y)/5*3) + new Vector3(Random.Range(1f,-1f),Random.Range(1f,-1f)),
                new Vector3(ObjPos.x + (Endpos.x - ObjPos.x)/5*4,ObjPos.y + (Endpos.y - ObjPos.y)/5*4) + new Vector3(Random.Range(1f,-1f),Random.Range(1f,-1f)),
                new Vector3(ObjPos.x + (Endpos.x - ObjPos.x)/5*5,ObjPos.y + (Endpos.y - ObjPos.y)/5*5),
            };
            // The scale-in is staggered by i times a random value of up to 0.05 s, and the path
            // tween starts only when the scale-in completes. The icon is destroyed when its flight
            // ends.
            obj.transform.DOScale(Vector3.one, Random.Range(0.1f, 0.2f)).SetEase(Ease.OutBack).SetDelay(i * Random.Range(0f, 0.05f))
                .OnComplete(() => { obj.transform.DOPath(path, Random.Range(0.3f, 0.9f), PathType.CatmullRom, PathMode.Full3D, 10).SetEase(Ease.Linear).OnComplete(() => { Destroy(obj); }); });
        }
        // Plays once per call, even when count is zero or negative and no icon spawns.
        TSingleton<Global>.Singleton.audioManager.PlaySFX(AUDIO_SFX.DIAMOND);
    }
    /// <summary>
    /// Same flight as DiamondProdution, but with no cap on count, three path segments, faster
    /// tweens, a fixed 0.05 s stagger and no sound.
    /// </summary>
    public void DiamondProdution1(int count, Vector3 originPos)
    {
        for (int i = 0; i < count; i++)
        {
            var obj = Instantiate(diamondObj);
            obj.transform.SetParent(transform);
            obj.transform.localScale = Vector3.zero;
            Vector3 ObjPos = new Vector3(originPos.x + Random.Range(-1f, 1f), originPos.y + Random.Range(-1f, 1f));
            obj.transform.position = ObjPos;
            Vector3 Endpos = transform.GetChild(0).position;
            var path = new Vector3[] {
                ObjPos,
                new Vector3(ObjPos.x + (Endpos.x - ObjPos.x)/3*1,ObjPos.y + (Endpos.y - ObjPos.y)/3*1) + new Vector3(Random.Range(1f,-1f),Random.Range(1f,-1f)),
                new Vector3(ObjPos.x + (Endpos.x - ObjPos.x)/3*2,ObjPos.y + (Endpos.y - ObjPos.y)/3*2) + new Vector3(Random.Range(1f,-1f),Random.Range(1f,-1f)),
                new Vector3(ObjPos.x + (Endpos.x - ObjPos.x)/3*3,ObjPos.y + (Endpos.y - ObjPos.y)/3*3)
            };

            obj.transform.DOScale(Vector3.one, Random.Range(0f, 0.08f)).SetEase(Ease.OutBack).SetDelay(i * 0.05f)
                .OnComplete(() => { obj.transform.DOPath(path, Random.Range(0.1f, 0.4f), PathType.CatmullRom, PathMode.Full3D, 10).SetEase(Ease.Linear).OnComplete(() => { Destroy(obj); }); });
        }

    }
    /// <summary>
    /// Coin version of DiamondProdution1, with the same three-segment path, timings and missing
    /// sound.
    /// </summary>
    public void CoinProdution1(int count, Vector3 originPos)
    {
        for (int i = 0; i < count; i++)
        {
            var obj = Instantiate(coinObj);
            obj.transform.SetParent(transform);
            obj.transform.localScale = Vector3.zero;
            Vector3 ObjPos = new Vector3(originPos.x + Random.Range(-1f, 1f), originPos.y + Random.Range(-1f, 1f));
            obj.transform.position = ObjPos;
            Vector3 Endpos = transform.GetChild(0).position;
            var path = new Vector3[] {
                ObjPos,
                new Vector3(ObjPos.x + (Endpos.x - ObjPos.x)/3*1,ObjPos.y + (Endpos.y - ObjPos.y)/3*1) + new Vector3(Random.Range(1f,-1f),Random.Range(1f,-1f)),
                new Vector3(ObjPos.x + (Endpos.x - ObjPos.x)/3*2,ObjPos.y + (Endpos.y - ObjPos.y)/3*2) + new Vector3(Random.Range(1f,-1f),Random.Range(1f,-1f)),
                new Vector3(ObjPos.x + (Endpos.x - ObjPos.x)/3*3,ObjPos.y + (Endpos.y - ObjPos.y)/3*3)
            };

            obj.transform.DOScale(Vector3.one, Random.Range(0f, 0.08f)).SetEase(Ease.OutBack).SetDelay(i * 0.05f)
                .OnComplete(() => { obj.transform.DOPath(path, Random.Range(0.1f, 0.4f), PathType.CatmullRom, PathMode.Full3D, 10).SetEase(Ease.Linear).OnComplete(() => { Destroy(obj); }); });
        }

    }
    /// <summary>
    /// Coin version of DiamondProdution, with the same cap of ten icons and five-segment path.
    /// </summary>
    public void CoinProdution(int count, Vector3 originPos)
    {
        count = Mathf.Min(10, count);
        for (int i = 0; i < count; i++)
        {
            var obj = Instantiate(coinObj);
            obj.transform.SetParent(transform);
            obj.transform.localScale = Vector3.zero;
            Vector3 ObjPos = new Vector3(originPos.x + Random.Range(-1f, 1f), originPos.y + Random.Range(-1f, 1f));
            obj.transform.position = ObjPos;
            Vector3 Endpos = transform.GetChild(0).position;
            var path = new Vector3[] {
                ObjPos,
                new Vector3(ObjPos.x + (Endpos.x - ObjPos.x)/5*1,ObjPos.y + (Endpos.y - ObjPos.y)/5*1) + new Vector3(Random.Range(1f,-1f),Random.Range(1f,-1f)),
                new Vector3(ObjPos.x + (Endpos.x - ObjPos.x)/5*2,ObjPos.y + (Endpos.y - ObjPos.y)/5*2) + new Vector3(Random.Range(1f,-1f),Random.Range(1f,-1f)),
                new Vector3(ObjPos.x + (Endpos.x - ObjPos.x)/5*3,ObjPos.y + (Endpos.y - ObjPos.y)/5*3) + new Vector3(Random.Range(1f,-1f),Random.Range(1f,-1f)),
                new Vector3(ObjPos.x + (Endpos.x - ObjPos.x)/5*4,ObjPos.y + (Endpos.y - ObjPos.y)/5*4) + new Vector3(Random.Range(1f,-1f),Random.Range(1f,-1f)),
                new Vector3(ObjPos.x + (Endpos.x - ObjPos.x)/5*5,ObjPos.y + (Endpos.y - ObjPos.y)/5*5)
            };
            // The stagger is i times a random value of up to 1/count seconds. With ten icons, the
            // last one waits up to 0.9 s. A count of zero or less skips the loop, so 1f / count is
            // never computed.
            obj.transform.DOScale(Vector3.one, Random.Range(0f, 0.2f)).SetEase(Ease.OutBack).SetDelay(i * Random.Range(0f, 1f / count))
                .OnComplete(() => { obj.transform.DOPath(path, Random.Range(0.3f, 0.9f), PathType.CatmullRom, PathMode.Full3D, 10).SetEase(Ease.Linear).OnComplete(() => { Destroy(obj); }); });
        }
        TSingleton<Global>.Singleton.audioManager.PlaySFX(AUDIO_SFX.COIN);
    }

    /// <summary>
    /// Same guard and restart-by-name pattern as UICoinShow, using the diamond coroutine.
    /// </summary>
    void UIDiamondShow(object t)
    {
        if (!transform.gameObject.activeSelf) return;
        StopCoroutine("DiamondRolling");
        StartCoroutine("DiamondRolling");
    }
    /// <summary>
    /// Mirrors CoinRolling for diamonds, with the same one-second delay, step rule and final snap
    /// to the saved value.
    /// </summary>
    IEnumerator DiamondRolling()
    {
        yield return new WaitForSeconds(1f);
        var Need_rendering_diamond_count = Mathf.Abs(int.Parse(diamondInputField.text) - Global.Singleton.saveManager.GetDiamond());
        float timeLength = Mathf.Abs(int.Parse(diamondInputField.text) - Global.Singleton.saveManager.GetDiamond());
        while (Need_rendering_diamond_count > 1)
        {
            Need_rendering_diamond_count = Mathf.Abs(int.Parse(diamondInputField.text) - Global.Singleton.saveManager.GetDiamond());
            diamondInputField.text = (int.Parse(diamondInputField.text) + Mathf.Sign(Global.Singleton.saveManager.GetDiamond() - int.Parse(diamondInputField.text)) * Mathf.Min(Need_rendering_diamond_count, Mathf.CeilToInt(timeLength * Time.deltaTime))).ToString();
            yield return new WaitForSeconds(1f / timeLength);
        }
        diamondInputField.text = Global.Singleton.saveManager.GetDiamond().ToString();
    }
}
