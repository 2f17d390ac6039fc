// The engine's part for the game, through the Unity stand-in: builds the scenes in code as their files
// would hold them, plays typed commands as the UI would deliver them, and tells what the screen shows.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Drives the game from text: a host calls Start once and then Play for each typed line, and both
/// run frames and return what Screen composes. The static constructor registers the scene builders
/// before either can run.
/// </summary>
public static class Player
{
    // Assets, made once: each load of Game registers its listeners on the same two events.
    public static readonly GameEvent inIdlePosition = ScriptableObject.CreateInstance<GameEvent>();
    public static readonly GameEvent inExitPosition = ScriptableObject.CreateInstance<GameEvent>();
    /// <summary>
    /// Set by the Application.quitting handler; it ends Play's frame loop, and the host reads it to
    /// stop asking for commands.
    /// </summary>
    public static bool quit;
    /// <summary>
    /// The item frame object that last got OnPointerEnter; hovering the same frame again sends
    /// nothing, and Press clears it so the next hover or click sends the event again, even to that
    /// frame.
    /// </summary>
    static GameObject pointerOn;

    /// <summary>
    /// Runs once, before the first use of any Player member, so the builders are registered and the
    /// handler attached once, however many times Start is called.
    /// </summary>
    static Player()
    {
        SceneManager.AddScene("Main", BuildMain);
        SceneManager.AddScene("Game", BuildGame);
        Application.quitting += () => quit = true;
    }

    // Starts as the engine does: time running, the cursor free, the Main scene loaded.
    public static string Start()
    {
        // Reset so that a Start after a quit plays frames again; otherwise Play would stop after
        // its first frame.
        quit = false;
        // Time.timeScale and Cursor.lockState are static and outlive scene loads, so a new start
        // puts both back.
        Time.timeScale = 1f;
        Cursor.lockState = CursorLockMode.None;
        // Removes the current root objects that are not kept and runs BuildMain at once; the new
        // behaviours get Awake, OnEnable and Start only in the frames that Play("") runs next.
        SceneManager.LoadScene("Main");
        return Play("");
    }

    // One command, then frames of 1/60 s until the cursor is free or 5 s of frames have passed.
    public static string Play(string command)
    {
        // Splits on single spaces and drops empty pieces, so "  click   2 " becomes ["click",
        // "2"], and a blank line gives no words, which skips Do and only runs frames.
        string[] words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string said = words.Length == 0 ? null : Do(words);
        // The do-while always plays at least one frame and goes on only while the cursor is
        // locked: ++frames reaches 300 after the 300th frame, 5 s at 60 per second, and ends the
        // loop, as quit does sooner.
        int frames = 0;
        do
        {
            // deltaTime is this times Time.timeScale, so at a time scale of 0 the frames run but
            // add no game time.
            PlayerLoop.RunFrame(1f / 60f);
        }
        while (Cursor.lockState == CursorLockMode.Locked && ++frames < 300 && !quit);
        // A message from Do comes first on its own line, then the screen; with no message only the
        // screen is returned.
        return (said == null ? "" : said + "\n") + Screen();
    }

    /// <summary>
    /// Expects at least one word, as Play guarantees. Returns null when a command was carried out
    /// and a message when it was refused; only managers on active objects are found, and a missing
    /// one tests false.
    /// </summary>
    static string Do(string[] words)
    {
        var menu = Object.FindObjectOfType<MainGameManager>();
        var game = Object.FindObjectOfType<GameManager>();
        // The pause key is no pointer event: it works while the cursor is locked.
        if (game && (words[0] == "pause" || words[0] == "unpause"))
        {
            (words[0] == "pause" ? (Action)game.PauseGame : game.UnpauseGame)();
            return null;
        }
        // Every other command stands for a pointer event, so none is carried out while the cursor
        // is locked.
        if (Cursor.lockState == CursorLockMode.Locked)
        {
            return "The cursor is locked: no pointer event reaches the game.";
        }
        // Each case needs its manager through a when guard; a command whose manager is absent,
        // such as "play" in Main, falls through to the message at the end.
        switch (words[0])
        {
            case "start" when menu:
                menu.ButtonStart();
                return null;
            case "quit" when menu:
                menu.ButtonQuit();
                return null;
            case "play" when game:
                // Press refuses while the panel is hidden; otherwise it hides the panel and then
                // calls the handler, as a button on that panel would.
                return Press(game.tutorial, game.StartGame);
            case "yes" when game:
                return Press(game.confirmItemPopup, game.VerifyItem);
            case "no" when game:
                // "no" closes the popup and passes false to ToggleFocusedItemLock.
                return Press(game.confirmItemPopup, () => game.scrollViewManager.ToggleFocusedItemLock(false));
            case "restart" when game:
                return Press(game.gameOverPopup, game.Restart);
            case "menu" when game:
                return Press(game.gameOverPopup, game.BackToMain);
            case "hover" when game:
            case "click" when game:
                // Frames are collected depth first under content, the order in which Screen
                // numbers them, so "click 2" acts on the item shown as 2.
                var frames = game.scrollViewManager.content.GetComponentsInChildren<ItemFrame>();
                // Numbers are 1-based: with three items, "click 0", "click 4", "click x" or a bare
                // "click" all get the message.
                if (words.Length < 2 || !int.TryParse(words[1], out int n) || n < 1 || n > frames.Length)
                {
                    return "No such item in the list.";
                }
                if (pointerOn != frames[n - 1].gameObject)
                {
                    pointerOn = frames[n - 1].gameObject;
                    // Uses the first component on the frame object that implements
                    // IPointerEnterHandler, with empty event data.
                    pointerOn.GetComponent<IPointerEnterHandler>().OnPointerEnter(new PointerEventData());
                }
                if (words[0] == "click")
                {
                    // A click always follows the hover above, so a clicked item has received
                    // OnPointerEnter first.
                    frames[n - 1].OnClick();
                }
                return null;
        }
        return "No such command here: " + words[0];
    }

    static string Press(GameObject panel, Action onClick)
    {
        // Checks the panel's own flag only; its parents' state is not read.
        if (!panel.activeSelf)
        {
            return "That button's panel is hidden.";
        }
        pointerOn = null;
        // Hidden before the handler runs, so a handler that shows this panel again leaves it
        // shown.
        panel.SetActive(false);
        onClick();
        return null;
    }

    /// <summary>
    /// Builds the answer line by line: scene and cursor, the parts of the menu or game that are up,
    /// the sounds since the last call, and the kept objects.
    /// </summary>
    static string Screen()
    {
        string screen = "[" + SceneManager.GetActiveScene().name + "] cursor " + Cursor.lockState;
        if (Object.FindObjectOfType<MainGameManager>())
        {
            screen += "\nbuttons: start, quit";
        }
        var game = Object.FindObjectOfType<GameManager>();
        if (game)
        {
            if (game.tutorial.activeSelf)
            {
                screen += "\ntutorial: play";
            }
            // The speaker line appears only while the name text is not empty, as "Name: phrase".
            if (game.dialogBox.textName.text != "")
            {
                screen += "\n" + game.dialogBox.textName.text + ": " + game.dialogBox.textPhrase.text;
            }
            var frames = game.scrollViewManager.content.GetComponentsInChildren<ItemFrame>();
            // Items are numbered from 1 by sprite name, and a frame scaled above 1 on x gets a
            // star, e.g. " 1.apple 2.rope* 3.candle".
            screen += "\nitems:" + string.Concat(frames.Select((f, i) => " " + (i + 1) + "." + f.itemImage.sprite.name + (f.transform.localScale.x > 1f ? "*" : "")));
            // Positions have one decimal, e.g. " Ana at x -6.0 Bruno at x 0.0".
            screen += "\ncharacters:" + string.Concat(game.characters.Select(c => " " + c.characterName + " at x " + c.transform.position.x.ToString("0.0")));
            if (game.confirmItemPopup.activeSelf)
            {
                screen += "\nconfirm this item? yes, no";
            }
            if (game.gameOverPopup.activeSelf)
            {
                screen += "\ngame over: right " + game.textRightCounter.text + ", wrong " + game.textWrongCounter.text + ": " + game.textPointsMessage.text + "\nbuttons: restart, menu";
            }
            if (Time.timeScale == 0f)
            {
                screen += "\npaused";
            }
        }
        // AudioSource.played gathers every PlayOneShot clip; clearing it after printing makes each
        // sound appear once, in the answer to the command whose handling or frames played it.
        if (AudioSource.played.Count > 0)
        {
            screen += "\nsounds: " + string.Join(", ", AudioSource.played.Select(s => s.name));
            AudioSource.played.Clear();
        }
        // Names the active objects that carry a DontDestroyOnLoad component, whichever scene built
        // them.
        return screen + "\nkept across loads: " + string.Join(", ", Object.FindObjectsOfType<DontDestroyOnLoad>().Select(k => k.gameObject.name));
    }

    static void BuildMain()
    {
        new GameObject("Main Game Manager").AddComponent<MainGameManager>();
        new GameObject("Music").AddComponent<DontDestroyOnLoad>();
    }

    /// <summary>
    /// Registered as the Game scene: sets each GameManager reference and setting that the scene's
    /// inspector would hold, before any frame sends its behaviours a message.
    /// </summary>
    static void BuildGame()
    {
        var game = new GameObject("Game Manager").AddComponent<GameManager>();
        // Three root points on the x axis at -6, 0 and 6, with y and z at 0.
        game.enterPosition = Place("Enter Position", -6f);
        game.idlePosition = Place("Idle Position", 0f);
        game.exitPosition = Place("Exit Position", 6f);
        game.characters = new[] { "Ana", "Bruno", "Carla" }.Select(Character).ToArray();
        var canvas = new GameObject("Canvas").transform;
        game.scrollViewManager = Child("Scroll View", canvas).AddComponent<ScrollViewManager>();
        // The Content object's transform becomes this RectTransform, and Do and Screen list the
        // item frames found under it.
        game.scrollViewManager.content = Child("Content", game.scrollViewManager.transform).AddComponent<RectTransform>();
        // The stand-in has no prefab assets: the prefab waits under an inactive holder.
        var prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);
        // Under the inactive holder the prefab is skipped by FindObjectsOfType and gets no frame
        // messages, while a copy keeps its own activeSelf of true and runs once it sits under an
        // active parent.
        var frame = Child("Item Frame", prefabs.transform).AddComponent<ItemFrame>();
        // PlayOneShot on this AudioSource records clips for Screen.
        frame.gameObject.AddComponent<AudioSource>();
        frame.itemImage = Child("Item", frame.transform).AddComponent<Image>();
        frame.rulerImage = Child("Ruler", frame.transform).AddComponent<Image>();
        frame.icon1Image = Child("Icon 1", frame.transform).AddComponent<Image>();
        frame.icon2Image = Child("Icon 2", frame.transform).AddComponent<Image>();
        game.scrollViewManager.itemFramePrefab = frame.gameObject;
        game.dialogBox = Child("Dialog Box", canvas).AddComponent<DialogBox>();
        game.dialogBox.textName = Child("Name", game.dialogBox.transform).AddComponent<Text>();
        game.dialogBox.textPhrase = Child("Phrase", game.dialogBox.transform).AddComponent<Text>();
        // The tutorial starts shown and both popups hidden, which Press checks before it acts.
        game.tutorial = Child("Tutorial", canvas);
        game.confirmItemPopup = Child("Confirm Item Popup", canvas);
        game.confirmItemPopup.SetActive(false);
        game.gameOverPopup = Child("Game Over Popup", canvas);
        game.gameOverPopup.SetActive(false);
        game.textRightCounter = Child("Right Counter", game.gameOverPopup.transform).AddComponent<Text>();
        game.textWrongCounter = Child("Wrong Counter", game.gameOverPopup.transform).AddComponent<Text>();
        game.textPointsMessage = Child("Points Message", game.gameOverPopup.transform).AddComponent<Text>();
        game.items = new[]
        {
            NewItem("apple", "One red apple, please.", "I could eat an apple."),
            NewItem("bread", "A loaf of bread, please.", "Is the bread fresh today?"),
            NewItem("candle", "I need a candle for tonight.", "One candle, please."),
            NewItem("hammer", "My hammer broke: I need a new one.", "Could I have a hammer?"),
            NewItem("rope", "Some rope, please.", "I need a long rope."),
        };
        game.itemsPerGame = 3;
        game.charactersPerGame = 3;
        game.pointsToOneStar = 1;
        game.pointsToTwoStars = 3;
        game.zeroStarMessage = "No stars. Try again!";
        game.oneStarMessage = "One star. Not bad!";
        game.twoStarMessage = "Two stars. Perfect!";
        // The private listeners array is set by reflection before any frame has sent the listener
        // a message, pairing inIdlePosition with CharacterInIdlePosition and inExitPosition with
        // CharacterInExitPosition.
        var listener = game.gameObject.AddComponent<GameEventListener.GameEventListener>();
        typeof(GameEventListener.GameEventListener).GetField("listeners", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(listener, new[]
        {
            new GameEventListener.Listener { Event = inIdlePosition, Response = Response(game.CharacterInIdlePosition) },
            new GameEventListener.Listener { Event = inExitPosition, Response = Response(game.CharacterInExitPosition) },
        });
    }

    /// <summary>
    /// Setting parent also adds the child to the parent's list, which activeInHierarchy and
    /// GetComponentsInChildren read.
    /// </summary>
    static GameObject Child(string name, Transform parent)
    {
        var child = new GameObject(name);
        child.transform.parent = parent;
        return child;
    }

    static Transform Place(string name, float x)
    {
        var place = new GameObject(name).transform;
        place.position = new Vector3(x, 0f, 0f);
        return place;
    }

    /// <summary>
    /// Every character gets the same two event assets and the same speeds, 6 on x and 4 on y.
    /// </summary>
    static CharacterController Character(string name)
    {
        var character = new GameObject(name).AddComponent<CharacterController>();
        character.characterName = name;
        character.inIdlePosition = inIdlePosition;
        character.inExitPosition = inExitPosition;
        character.speedX = 6f;
        character.speedY = 4f;
        return character;
    }

    /// <summary>
    /// All art is blank sprites that carry only a name: Screen prints the item sprite's name, and
    /// the clip's name, such as "apple sound", under sounds.
    /// </summary>
    static Item NewItem(string name, params string[] phrases)
    {
        return new Item
        {
            name = name,
            sprite = new Sprite { name = name },
            rulerSprite = new Sprite { name = "ruler" },
            iconOneSprite = new Sprite { name = "icon" },
            iconTwoSprite = new Sprite { name = "icon" },
            sound = new AudioClip { name = name + " sound" },
            phrases = phrases,
        };
    }

    /// <summary>
    /// Wraps one method in a UnityEvent, the form that a Listener's Response takes.
    /// </summary>
    static UnityEvent Response(UnityAction call)
    {
        var response = new UnityEvent();
        response.AddListener(call);
        return response;
    }
}
