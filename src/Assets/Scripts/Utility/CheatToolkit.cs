/*
 * A debug tool that unlocks weapon ids 1 through 80, either from a RestoreButton child or by
 * tapping screen quadrants in a fixed sequence. Each new touch is mapped to a quadrant of main
 * camera world space around the origin and compared with the next expected step.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class CheatToolkit : MonoBehaviour
{
    int index;
    Vector3 lastMousePosition;
    //熟悉顺序1,3,1,3,4,2,4,2
    int[] unlock_weapon = { 1, 3, 1, 3, 4, 2, 4, 2};

    static UnityAction hw;

    void Start()
    {
        index = 0;

        transform.Find("RestoreButton").GetComponent<Button>().onClick.AddListener(() =>
        {
            // Runs i from 1 to 80 inclusive.
            for(int i = 1; i< 81; i++)
            {
                TSingleton<Global>.Singleton.saveManager.SetWeaponUnlock(i);
            }
        });
    }

    void Update()
    {
        foreach (Touch touch in Input.touches)
        {
            if (touch.phase == TouchPhase.Began)
                HandleTouch(touch);
        }
    }

    void HandleTouch(Touch touch)
    {
        int direction = GetDirectionOfTouch(touch);
        // A wrong tap resets progress and is not counted as a new first step. Example: after 1, 3,
        // 1, a tap on 1 instead of 3 sets index to 0, and the sequence must start again with a
        // fresh tap.
        if (unlock_weapon[index] == direction)
        {
            index++;
        }
        else
        {
            index = 0;
        }

        // Reaching the end unlocks everything and rearms the sequence.
        if (index == unlock_weapon.Length)
        {
            index = 0;
            Debug.Log("给你给你");
            for (int i = 1; i < 81; i++)
            {
                TSingleton<Global>.Singleton.saveManager.SetWeaponUnlock(i);
            }
        }
    }

    int GetDirectionOfTouch(Touch touch)
    {
        // A touch exactly on either axis returns 0, which matches no step and so resets progress.
        Vector2 TouchPos = (Vector2)Camera.main.ScreenToWorldPoint(new Vector2(touch.position.x, touch.position.y));

        if (TouchPos.x < 0 && TouchPos.y > 0)//左上
        {
            return 1;
        }
        if (TouchPos.x > 0 && TouchPos.y > 0)//右上
        {
            return 2;
        }
        if (TouchPos.x > 0 && TouchPos.y < 0)//右下
        {
            return 3;
        }
        if (TouchPos.x < 0 && TouchPos.y < 0)//左下
        {
            return 4;
        }
        return 0;
    }
}
