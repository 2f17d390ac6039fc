using UnityEngine;

public class DontDestroyOnLoad : MonoBehaviour
{
    private void Awake()
    {
        // Keeps this object across SceneManager.LoadScene calls such as Restart and BackToMain.
        DontDestroyOnLoad(this.gameObject);
    }
}
