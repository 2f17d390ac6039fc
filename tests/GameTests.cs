/*
 * Drives the game end to end through Player, which replays text commands from the main menu and
 * returns the screen text, then checks that text and the live scene objects. The helpers look up
 * the current GameManager and its item frames again on every access, so a reference taken before a
 * restart still points into the old scene. Pick reads the phrase the dialog shows, finds the item
 * that owns it, and clicks either that item's frame or another frame before confirming.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using Xunit;
using Object = UnityEngine.Object;

// The stand-in's world is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    /// <summary>
    /// Found afresh on each access, so after restart or menu it returns whichever GameManager the
    /// current scene holds.
    /// </summary>
    static GameManager Game => Object.FindObjectOfType<GameManager>();
    /// <summary>
    /// Frames come back in child order, which the hover tests index into; a picked frame no longer
    /// appears here.
    /// </summary>
    static ItemFrame[] Frames => Game.scrollViewManager.content.GetComponentsInChildren<ItemFrame>();

    static void NewGame(params string[] commands)
    {
        // Start resets to the main menu and start enters the game, so each test begins from the
        // menu and then the game scene before its own commands.
        Player.Start();
        Player.Play("start");
        Array.ForEach(commands, c => Player.Play(c));
    }

    // Clicks and confirms the item that the waiting character asks for, or another one.
    static string Pick(bool right)
    {
        var asked = Game.items.First(i => i.phrases.Contains(Game.dialogBox.textPhrase.text));
        // FindIndex is zero-based while click numbers frames from one. With right true it finds
        // the asked item's frame; with right false it finds the first frame whose sprite differs.
        Player.Play("click " + (Array.FindIndex(Frames, f => (f.itemImage.sprite == asked.sprite) == right) + 1));
        return Player.Play("yes");
    }

    [Fact]
    public void MenuStartsTheGameAndQuits()
    {
        Assert.StartsWith("[Main]", Player.Start());
        Assert.StartsWith("[Game]", Player.Play("start"));
        Player.Start();
        Player.Play("quit");
        Assert.True(Player.quit);
    }

    [Fact]
    public void SetupShowsTheTutorialListsEveryItemOnceAndParksTheCharacters()
    {
        NewGame();
        Assert.True(Game.tutorial.activeSelf);
        // Sorting both sides by sprite name ignores frame order, but a missing or doubled item
        // still fails.
        Assert.Equal(Game.items.Select(i => i.sprite).OrderBy(s => s.name), Frames.Select(f => f.itemImage.sprite).OrderBy(s => s.name));
        // Before play, every character waits parked at x = -6.
        Assert.All(Game.characters, c => Assert.Equal(-6f, c.transform.position.x));
    }

    [Fact]
    public void PlayBringsACharacterThatAsksForAnItem()
    {
        NewGame("play");
        Assert.False(Game.tutorial.activeSelf);
        // The frontmost character must have walked to within half a unit of x = 0.
        Assert.InRange(Game.characters.Max(c => c.transform.position.x), -0.5f, 0.5f);
        Assert.Contains(Game.dialogBox.textName.text, Game.characters.Select(c => c.characterName));
        Assert.Contains(Game.items, i => i.phrases.Contains(Game.dialogBox.textPhrase.text));
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
    }

    [Fact]
    public void HoverMovesTheFocusWithHighlightAndSoundUnlessItIsLocked()
    {
        NewGame("play");
        // hover 2 focuses Frames[1], so the sound named after that frame's sprite plays.
        Assert.Contains("sounds: " + Frames[1].itemImage.sprite.name + " sound", Player.Play("hover 2"));
        // Only the hovered frame grows to 1.1; the other frames stay at scale 1.
        Assert.Equal(new[] { 1f, 1.1f, 1f, 1f, 1f }, Frames.Select(f => f.transform.localScale.x));
        // Clicking frame 3 locks the focus on it, so hovering frame 1 afterwards leaves frame 3
        // highlighted.
        Player.Play("click 3");
        Player.Play("hover 1");
        Assert.Equal(new[] { 1f, 1f, 1.1f, 1f, 1f }, Frames.Select(f => f.transform.localScale.x));
    }

    [Fact]
    public void APickRemovesItsFrameAndTheNextCharacterComes()
    {
        NewGame("play");
        string first = Game.dialogBox.textName.text;
        Pick(true);
        Assert.Equal(4, Frames.Length);
        Assert.NotEqual(first, Game.dialogBox.textName.text);
        Assert.Contains(Game.items, i => i.phrases.Contains(Game.dialogBox.textPhrase.text));
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
    }

    [Theory]
    [InlineData(0, "No stars. Try again!")]
    [InlineData(1, "One star. Not bad!")]
    [InlineData(3, "Two stars. Perfect!")]
    public void GameOverCountsRightAndWrongPicksAndShowsTheStarMessage(int right, string message)
    {
        NewGame("play");
        string screen = "";
        // The first right picks are correct and the rest are wrong. For example, right = 1 gives
        // one correct pick and two wrong ones, expecting "right 1, wrong 2". Only the screen from
        // the third pick is checked.
        for (int i = 0; i < 3; i++)
        {
            screen = Pick(i < right);
        }
        Assert.Contains("game over: right " + right + ", wrong " + (3 - right) + ": " + message, screen);
    }

    [Fact]
    public void RestartAndBackToMainResetTheGameAndKeepTheMusic()
    {
        NewGame("play");
        // Objects marked to survive scene loads, such as the music, are captured here and must
        // still exist after restart and menu.
        var kept = Object.FindObjectsOfType<DontDestroyOnLoad>();
        Pick(true);
        Pick(true);
        Pick(true);
        var oldDialog = Game.dialogBox;
        Player.Play("restart");
        Assert.True(Game.tutorial.activeSelf);
        Assert.Equal(5, Frames.Length);
        Player.Play("play");
        // The unloaded scene's listeners are gone: only the new dialog shows the phrase.
        Assert.Equal("", oldDialog.textPhrase.text);
        // Only the third pick's screen holds the game-over text, and its counts start from zero,
        // so scores from before the restart are not carried over.
        Assert.Contains("game over: right 1, wrong 2", Pick(true) + Pick(false) + Pick(false));
        Assert.StartsWith("[Main]", Player.Play("menu"));
        // A destroyed Unity object converts to false, so this checks that each kept object is
        // still alive.
        Assert.All(kept, k => Assert.True(k));
    }

    [Fact]
    public void PauseStopsTheCharactersUntilUnpause()
    {
        // The click selects frame 1 and the game is paused before the yes that confirms it.
        NewGame("play", "click 1", "pause");
        var positions = Game.characters.Select(c => c.transform.position.x).ToArray();
        Player.Play("yes");
        // While the game is paused, confirming leaves every character where it was.
        Assert.Equal(positions, Game.characters.Select(c => c.transform.position.x));
        Player.Play("unpause");
        // After unpause, some character has moved past x = 5 and a name shows in the dialog again.
        Assert.Contains(Game.characters, c => c.transform.position.x > 5f);
        Assert.NotEqual("", Game.dialogBox.textName.text);
    }

    [Fact]
    public void GetRandomPhraseFallsBackTakesTheOnlyOneAndDrawsEachOfSeveral()
    {
        // An empty phrase list returns a fixed fallback text instead of drawing a phrase.
        Assert.Equal("Nenhuma frase seu animal!!!!!", new Item { phrases = new string[0] }.GetRandomPhrase());
        Assert.Equal("a", new Item { phrases = new[] { "a" } }.GetRandomPhrase());
        var several = new Item { phrases = new[] { "a", "b", "c" } };
        // With 200 draws from three phrases, missing one is very unlikely. The distinct draws,
        // sorted, must equal all three phrases.
        Assert.Equal(several.phrases, Enumerable.Range(0, 200).Select(_ => several.GetRandomPhrase()).Distinct().OrderBy(p => p));
    }

    [Fact]
    public void GameEventRaisesOnlyToRegisteredListeners()
    {
        var gameEvent = ScriptableObject.CreateInstance<GameEvent>();
        int first = 0, second = 0;
        var one = new GameEventListener.Listener { Event = gameEvent, Response = new UnityEvent() };
        var two = new GameEventListener.Listener { Event = gameEvent, Response = new UnityEvent() };
        one.Response.AddListener(() => first++);
        two.Response.AddListener(() => second++);
        gameEvent.RegisterListener(one);
        gameEvent.RegisterListener(two);
        gameEvent.UnregisterListener(one);
        gameEvent.Raise();
        // Only two is still registered after one is removed, so Raise yields (0, 1).
        Assert.Equal((0, 1), (first, second));
    }
}
