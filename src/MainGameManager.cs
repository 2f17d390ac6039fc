using UnityEngine;
using UnityEngine.SceneManagement;

public class MainGameManager : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void ButtonStart()
    {
        // Loads by name, so a scene named Game must be in the build settings.
        SceneManager.LoadScene("Game");
    }

    public void ButtonQuit()
    {
        // Application.Quit has no effect inside the editor.
        Application.Quit();
    }
}
