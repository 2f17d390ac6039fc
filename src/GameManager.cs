/*
 * Runs one round of matching characters to requested items. Start draws itemsPerGame items and
 * charactersPerGame characters at random without repeats, parks the characters at enterPosition
 * and fills the scroll view with every item in random order. StartGame sends the first character
 * to idlePosition, and CharacterInIdlePosition then shows its name and a phrase from the item at
 * the same index. VerifyItem scores the focused scroll-view item, and CharacterInExitPosition
 * advances to the next pair until GameOver. The cursor is locked while a character walks and
 * unlocked when the player must act.
 */
using System.Collections.Generic;
using System.Linq;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameManager : MonoBehaviour
{
    [Header("Hierarchy References")]
    public CharacterController[] characters;
    [Space]
    public Transform enterPosition;
    public Transform idlePosition;
    public Transform exitPosition;
    [Space]
    public ScrollViewManager scrollViewManager;
    public GameObject tutorial;
    public DialogBox dialogBox;
    public GameObject confirmItemPopup;
    public GameObject gameOverPopup;
    public Text textRightCounter;
    public Text textWrongCounter;
    public Text textPointsMessage;
    
    [Header("Config")]
    public Item[] items;
    [Space]
    public int itemsPerGame = 5;
    public int charactersPerGame = 5;
    [Space]
    public int pointsToOneStar;
    public int pointsToTwoStars;
    public string zeroStarMessage = "none";
    public string oneStarMessage = "none";
    public string twoStarMessage = "none";
    [ReadOnly] [SerializeField] private int activeCharacterId;
    [ReadOnly] [SerializeField] private int activeItemId;
    [ReadOnly] [SerializeField] private int totalRight;
    [ReadOnly] [SerializeField] private int totalWrong;

    /// <summary>
    /// Gives each item its array index as id, the value VerifyItem compares with the scroll view's
    /// focused index.
    /// </summary>
    private void OnValidate()
    {
        for (int i = 0; i < items.Length; i++)
        {
            items[i].SetId(i);
        }
    }

    private List<CharacterController> charactersInGame;
    private List<Item> itemsInGame;

    private void Awake()
    {
        // Item.id is a private field, which Unity does not serialize, so ids set in OnValidate are
        // lost and must be assigned again here.
        for (int i = 0; i < items.Length; i++)
        {
            items[i].SetId(i);
        }
        
        // These lists must exist before Start, because ShuffleItems and ShuffleCharacters add to
        // them.
        charactersInGame = new List<CharacterController>();
        itemsInGame = new List<Item>();
        dialogBox.DisplayText("", "");
    }

    private void Start()
    {
        tutorial.SetActive(true);

        ShuffleItems();
        ShuffleCharacters();
        // Draws from a copy without replacement, so with 4 items each appears exactly once, just
        // in random order.
        List<Item> scrollviewItems = items.ToList();
        Item[] shuffledItems = new Item[scrollviewItems.Count];
        for (int i = 0; i < shuffledItems.Length; i++)
        {
            int randomIndex = UnityEngine.Random.Range(0, scrollviewItems.Count);
            shuffledItems[i] = scrollviewItems[randomIndex];
            scrollviewItems.RemoveAt(randomIndex);
        }
        scrollViewManager.SetupScrollView(shuffledItems);
    }

    private void Update()
    {
        
    }

    /// <summary>
    /// activeCharacterId is still 0 here, so this walks in the first drawn character.
    /// </summary>
    public void StartGame()
    {
        Cursor.lockState = CursorLockMode.Locked;
        charactersInGame[activeCharacterId].GoToIdlePosition(idlePosition.position);
    }

    /// <summary>
    /// Picks distinct items; itemsPerGame must not exceed items.Length.
    /// </summary>
    private void ShuffleItems()
    {
        List<Item> allItems = items.ToList();
        for (int i = 0; i < itemsPerGame; i++)
        {
            int randomIndex = UnityEngine.Random.Range(0, allItems.Count);
            itemsInGame.Add(allItems[randomIndex]);
            allItems.RemoveAt(randomIndex);
        }
    }

    private void ShuffleCharacters()
    {
        // OfType drops null entries left in the characters array.
        List<CharacterController> allCharacters = characters.OfType<CharacterController>().ToList();
        for (int i = 0; i < charactersPerGame; i++)
        {
            int randomIndex = UnityEngine.Random.Range(0, allCharacters.Count);
            charactersInGame.Add(allCharacters[randomIndex]);
            allCharacters[randomIndex].SetPosition(enterPosition.position);
            allCharacters.RemoveAt(randomIndex);
        }
    }

    /// <summary>
    /// Both indexes move together, so character i always asks for item i. With 5 characters, the
    /// game ends once index 4 has exited.
    /// </summary>
    private void NextCharacter()
    {
        if (activeCharacterId == charactersInGame.Count - 1)
        {
            GameOver();
            return;
        }
        
        activeCharacterId++;
        activeItemId++;
        charactersInGame[activeCharacterId].GoToIdlePosition(idlePosition.position);
    }

    public void VerifyItem()
    {
        Cursor.lockState = CursorLockMode.Locked;
        // The answer is right only when the focused index equals this item's id, its position in
        // items.
        int targetId = itemsInGame[activeItemId].GetId();
        
        if (targetId == scrollViewManager.GetFocusedItemIndex())
        {
            // Right
            totalRight++;
        }
        else
        {
            // Wrong
            totalWrong++;
        }
        
        // Scoring happens first, so the focused item is read before it is removed and unlocked.
        scrollViewManager.RemoveFocusedItem();
        scrollViewManager.ToggleFocusedItemLock(false);

        dialogBox.DisplayText("", "");
        // Reaching the exit leads to CharacterInExitPosition and the next character.
        charactersInGame[activeCharacterId].GoToExitPosition(exitPosition.position);
    }

    public void ConfirmItemPopup()
    {
        confirmItemPopup.SetActive(true);
    }

    public void CharacterInIdlePosition()
    {
        dialogBox.DisplayText(charactersInGame[activeCharacterId].characterName, itemsInGame[activeItemId].GetRandomPhrase());
        // The cursor stays free until the player picks an item.
        Cursor.lockState = CursorLockMode.None;
    }

    public void CharacterInExitPosition()
    {
        NextCharacter();
    }

    private void GameOver()
    {
        gameOverPopup.SetActive(true);
        Cursor.lockState = CursorLockMode.None;
        textRightCounter.text = totalRight.ToString();
        textWrongCounter.text = totalWrong.ToString();
        
        // With pointsToOneStar 2 and pointsToTwoStars 4, a total of 1 gives zero stars, 3 gives
        // one star and 4 gives two stars.
        if (totalRight < pointsToOneStar)
        {
            textPointsMessage.text = zeroStarMessage;
        }
        else if (totalRight < pointsToTwoStars)
        {
            textPointsMessage.text = oneStarMessage;
        }
        else
        {
            textPointsMessage.text = twoStarMessage;
        }
    }

    public void Restart()
    {
        // Reloading the active scene runs Awake and Start again, drawing a fresh round.
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    public void BackToMain()
    {
        SceneManager.LoadScene("Main");
    }

    public void PauseGame()
    {
        // Game time stops, so characters stand still until UnpauseGame.
        Time.timeScale = 0f;
    }

    public void UnpauseGame()
    {
        // Restores normal time so movement resumes.
        Time.timeScale = 1f;
    }
}
