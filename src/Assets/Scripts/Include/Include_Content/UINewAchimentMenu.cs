/*
 * Each time the panel is enabled, calls ShowTheGameNewAchimet on UIPanelSwitch.instan.amb.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;


public class UINewAchimentMenu : MonoBehaviour
{
    void OnEnable()
    {
        UIPanelSwitch.instan.amb.ShowTheGameNewAchimet();
    }
}
