/*
 * Keeps a static reference to the most recently awakened instance.
 */
using UnityEngine;

public class Panel_BlockAll : MonoBehaviour
{
    public static Panel_BlockAll ms_Instance;

    void Awake()
    {
        ms_Instance = this;
    }

    void OnDestroy()
    {
        // The reference is cleared only if it still points here, so destroying an older instance
        // does not wipe out a newer one.
        if (ms_Instance == this)
        {
            ms_Instance = null;
        }
    }
}
