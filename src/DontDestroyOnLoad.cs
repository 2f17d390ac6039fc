/*
 * Keeps this object across scene loads; a later copy that finds a same-named instance in Awake
 * destroys itself instead.
 */
using UnityEngine;

public class DontDestroyOnLoad : MonoBehaviour
{
    private void Awake()
    {
        foreach (var kept in FindObjectsOfType<DontDestroyOnLoad>())
        {
            if (kept != this && kept.name == name)
            {
                Destroy(gameObject);
                return;
            }
        }
        DontDestroyOnLoad(this.gameObject);
    }
}
