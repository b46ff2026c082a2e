/*
 * Shows a row of skill dots on a background and changes their sprites as the charge count changes.
 */
using System.Collections.Generic;

using UnityEngine;

public class SkillUI : MonoBehaviour
{
    public SpriteRenderer bg;
    public Sprite spriteNormal;
    public Sprite spriteFull;

    public Sprite dotGray, dotNroaml, dotFull;
    public GameObject skillEffect;
    List<SpriteRenderer> dots = new List<SpriteRenderer>();
    float gap = 0.360f;

    public void Init(int count)
    {
        // Destroys the previous dots so that Init can rebuild the row for a new count.
        ClearDots();
        for (int i = 0; i < count; i++)
        {
            GameObject dot = GameObject.Instantiate(ResourceHelper.LoadPrefab("Prefab/UI/", "SkillBlock"));
            dot.transform.SetParent(transform);
            dot.transform.localScale = Vector3.one;
            // Centres the row at spacing 0.36: count 4 gives x −0.54, −0.18, 0.18 and 0.54, and
            // count 3 gives −0.36, 0 and 0.36.
            if (count % 2 == 0)
                dot.transform.localPosition = new Vector3((i - (count/2 - 0.5f))*gap, 0.074f);
            else
                dot.transform.localPosition = new Vector3((i - count / 2) * gap, 0.074f);
            dots.Add(dot.GetComponent<SpriteRenderer>());
        }
        if(count == 0)
        {
            bg.size = Vector2.zero;
        }
        else
        {
            // The background is 0.6 wide plus 0.36 per dot, so three dots give 1.68.
            bg.size = new Vector2(0.6f + count * gap, 0.610f);
        }
    }

    void ClearDots()
    {
        for (int i = 0; i < dots.Count; i++)
        {
            GameObject.Destroy(dots[i].gameObject);
        }
        dots.Clear();
    }

    public void Refresh(int count)
    {
        for (int i = 0; i < dots.Count; i++)
        {
            // A count equal to the number of dots turns every dot and the background to their full
            // sprites. Otherwise the first count dots are normal and the rest gray.
            if (count == dots.Count)
            {
                dots[i].sprite = dotFull;
            }
            else
            {
                dots[i].sprite = i < count ? dotNroaml : dotGray;
            }
        }
        bg.sprite = count == dots.Count ? spriteFull : spriteNormal;
    }
}
