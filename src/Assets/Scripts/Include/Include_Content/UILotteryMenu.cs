/*
 * Menu component whose enable handler runs no code at all.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;


public class UILotteryMenu : MonoBehaviour
{
    void OnEnable()
    {
    }
}
