/*
 * Exposes the most recently awakened instance through the static field.
 */
using UnityEngine;

public class UIMange : MonoBehaviour
{
    public static UIMange instan;
    void Awake()
    {
        instan = this;
    }
    void Start()
    {

    }
    void Update()
    {

    }
}
