/*
 * Holds one item's sprites, sound and phrases, with an id that GameManager assigns from the item's
 * position in its array.
 */
using NaughtyAttributes;
using UnityEngine;

[System.Serializable]
public class Item
{
    public string name;
    public Sprite rulerSprite;
    public Sprite iconOneSprite;
    public Sprite iconTwoSprite;
    public AudioClip sound;
    [ShowAssetPreview(64, 64)]
    public Sprite sprite;
    [TextArea]
    public string[] phrases;
    private int id;

    public int GetId()
    {
        return id;
    }

    public void SetId(int itemId)
    {
        id = itemId;
    }
    
    /// <summary>
    /// With several phrases, one is picked at random; with none, a fixed fallback string is
    /// returned instead of indexing an empty array.
    /// </summary>
    public string GetRandomPhrase()
    {
        if (phrases.Length == 0)
        {
            return "Nenhuma frase seu animal!!!!!";
        }
        else if (phrases.Length > 1)
        {
            int randomId = Random.Range(0, phrases.Length);
            return phrases[randomId];
        }
        else
        {
            return phrases[0];
        }
    }
}
