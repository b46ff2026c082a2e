/*
 * Shows a hint, an optional image and a tutorial object when enabled, but only while the save
 * manager's IsFreeWeaponLottery and IsFinishFirstLevel checks both return true. Update hides all
 * three as soon as either check fails, and OnDisable hides them too. They are shown again only by
 * a later OnEnable, never by Update.
 */
using DG.Tweening;
using UnityEngine;

public class FreeGetWeaponEvent : MonoBehaviour
{
    public GameObject tutorial;

    private GameObject freeGetWeaponHint;
    private GameObject freeGetWeaponImage;

    private void Awake()
    {
        freeGetWeaponHint = transform.Find("FreeGetWeaponHint").gameObject;
        // The image child is optional, so every later use is null-checked.
        if (transform.Find("FreeGetWeaponImage"))
        {
            freeGetWeaponImage = transform.Find("FreeGetWeaponImage").gameObject;
        }
    }

    private void OnEnable()
    {
        if (TSingleton<Global>.Singleton.saveManager.IsFreeWeaponLottery() && TSingleton<Global>.Singleton.saveManager.IsFinishFirstLevel())
        {
            if (freeGetWeaponImage)
            {
                freeGetWeaponImage.SetActive(true);
            }
            freeGetWeaponHint.SetActive(true);
            tutorial.SetActive(true);

            // The tutorial is moved onto this object 0.3 s after enabling, not at once.
            DOVirtual.DelayedCall(0.3f, () =>
            {
                tutorial.transform.position = transform.position;
            });
        }
    }

    private void Update()
    {
        // Polled every frame, so the items hide while the panel is still open.
        if (TSingleton<Global>.Singleton.saveManager.IsFreeWeaponLottery() && TSingleton<Global>.Singleton.saveManager.IsFinishFirstLevel())
        {
            return;
        }
        if (freeGetWeaponImage)
        {
            freeGetWeaponImage.SetActive(false);
        }
        freeGetWeaponHint.SetActive(false);
        tutorial.SetActive(false);
    }

    private void OnDisable()
    {
        if (freeGetWeaponImage)
        {
            freeGetWeaponImage.SetActive(false);
        }
        freeGetWeaponHint.SetActive(false);
        tutorial.SetActive(false);
    }
}
