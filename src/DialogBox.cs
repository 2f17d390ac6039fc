using UnityEngine;
using UnityEngine.UI;

public class DialogBox : MonoBehaviour
{
    public Text textName;
    public Text textPhrase;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Passing empty strings clears both labels, as GameManager does between characters.
    /// </summary>
    public void DisplayText(string name, string phrase)
    {
        textName.text = name;
        textPhrase.text = phrase;
    }
}
