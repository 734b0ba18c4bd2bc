using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A named set of sprites (icons of a kind). GetSprite gives a blank sprite for a name the set does
/// not hold, so a missing icon never breaks the screen.
/// </summary>
public class SpriteSet
{
    public Sprite[] sprites = new Sprite[0];

    Dictionary<string, Sprite> blanks = new Dictionary<string, Sprite>();

    public SpriteSet()
    {
    }

    public SpriteSet(Sprite[] sprites)
    {
        this.sprites = sprites ?? new Sprite[0];
    }

    /// <summary>
    /// Loads one sprite per name from the Resources folder given.
    /// </summary>
    public static SpriteSet Load(string folder, params string[] names)
    {
        Sprite[] sprites = new Sprite[names.Length];
        for (int i = 0; i < names.Length; i++)
        {
            sprites[i] = Resources.Load<Sprite>(folder + "/" + names[i]);
            if (sprites[i] == null) sprites[i] = Blank(names[i]);
            sprites[i].name = names[i];
        }
        return new SpriteSet(sprites);
    }

    public Sprite GetSprite(string name)
    {
        for (int i = 0; i < sprites.Length; i++)
        {
            if (sprites[i] != null && sprites[i].name == name) return sprites[i];
        }
        string key = name ?? string.Empty;
        Sprite blank;
        if (!blanks.TryGetValue(key, out blank) || blank == null)
        {
            blank = Blank(key);
            blanks[key] = blank;
        }
        return blank;
    }

    static Sprite Blank(string name)
    {
        Sprite sprite = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f));
        sprite.name = name;
        return sprite;
    }
}
