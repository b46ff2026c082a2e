/*
 * Base for challenge UI components, holding their shared manager reference.
 */
using UnityEngine;

public class ChallengeUIBase : MonoBehaviour
{
    public ChallengeUIManager uiManager;
}
