/*
 * Supplies text glyphs from a Unity Font whose texture is filled on demand. GetGlyph subscribes
 * once to the static textureRebuilt event, makes sure the character is requested into the texture,
 * and turns its CharacterInfo into a GuiGlyph with a screen rectangle and UV mapping. It then adds
 * a per-size vertical offset derived from the letter 'X'. When this font's texture is rebuilt, the
 * offset and requested-character caches are emptied and Invalidate is called, so later lookups ask
 * the font again.
 */
using UnityEngine;

[AddComponentMenu("Gui/Font/GuiFontVector")]
public sealed class GuiFontVector : GuiFont
{
    [SerializeField]
    private Font m_Font;

    private string m_MaterialName;
    private bool m_Initialized;

    /// <summary>
    /// Calls the struct's own Equals and GetHashCode through the generic constraint, so int and
    /// long keys are compared without boxing.
    /// </summary>
    private class Comparer<T> : System.Collections.Generic.IEqualityComparer<T>
        where T : struct, System.IEquatable<T>
    {
        bool System.Collections.Generic.IEqualityComparer<T>.Equals(T x, T y)
        {
            return x.Equals(y);
        }

        int System.Collections.Generic.IEqualityComparer<T>.GetHashCode(T obj)
        {
            return obj.GetHashCode();
        }
    }

    /// <summary>
    /// Offsets are keyed by pixel size. Requested-character strings are keyed by a value combining
    /// size and style.
    /// </summary>
    private FastDictionary<int, float> m_CachedOffsets = new FastDictionary<int, float>(new Comparer<int>());
    private FastDictionary<long, string> m_CachedChars = new FastDictionary<long, string>(new Comparer<long>());

    public override Material Material
    {
        get { return m_Font != null ? m_Font.material : null; }
    }

    public override string MaterialName
    {
        get
        {
            if (string.IsNullOrEmpty(m_MaterialName))
            {
                var material = this.Material;

                m_MaterialName = material != null ? material.name : null;
            }

            return m_MaterialName;
        }
    }

    public override bool Contains(char ch)
    {
        return (m_Font != null) && (m_Font.HasCharacter(ch));
	}

    /// <summary>
    /// Returns false with a default glyph when the font is unset or cannot report the character. A
    /// found glyph has the per-size offset added to its y position.
    /// </summary>
    public override bool GetGlyph(char ch, int size, FontStyle style, out GuiGlyph glyph)
    {
        Initialize();

        glyph = new GuiGlyph();

        if (TryGetGlyphFromCache(ch, size, style, ref glyph))
        {
            return true;
        }
        
        if (!TryGetGlyphFromFont(ch, size, style, ref glyph))
        {
            return false;
        }

        glyph.Position.y += GetGlyphOffset(size);

        PutGlyphIntoCache(ch, size, style, ref glyph);

        return true;
    }

    /// <summary>
    /// Requests the characters straight from the font and does not add them to m_CachedChars.
    /// </summary>
    public override void PrepareGlyphs(string characters, int size, FontStyle style)
    {
        size = GetReducedSize(size);

        m_Font.RequestCharactersInTexture(characters, size, style);
    }

    internal override void Initialize_Internal()
    {
        Initialize();
    }

    internal override void Deinitialize_Internal()
    {
        Deinitialize();
    }

    void OnValidate()
    {
        if (m_Font != null)
        {
            // Removing before adding keeps the static event from holding this handler twice when
            // validation runs repeatedly.
            Font.textureRebuilt -= OnTextureRebuilt;
            Font.textureRebuilt += OnTextureRebuilt;
        }

        m_MaterialName = null;
    }

    /// <summary>
    /// The event is static and fires for any font, so only a rebuild of this component's font
    /// clears the caches.
    /// </summary>
    void OnTextureRebuilt(Font font)
    {
        if (m_Font != font)
        {
            return;
        }

        m_CachedOffsets.Clear();
        m_CachedChars.Clear();

        Invalidate();
    }

    void Initialize()
    {
        if (m_Initialized)
        {
            return;
        }

        if (m_Font != null)
        {
            Font.textureRebuilt -= OnTextureRebuilt;
            Font.textureRebuilt += OnTextureRebuilt;
        }

        m_Initialized = true;
    }

    void Deinitialize()
    {
        if (!m_Initialized)
        {
            return;
        }

        if (m_Font != null)
        {
            Font.textureRebuilt -= OnTextureRebuilt;
        }

        m_Initialized = false;
    }

    bool TryGetGlyphFromCache(char ch, int size, FontStyle style, ref GuiGlyph glyph)
    {
        return false;
    }

    void PutGlyphIntoCache(char ch, int size, FontStyle style, ref GuiGlyph glyph)
    {
    }

    /// <summary>
    /// Worked example: at size 20 an 'X' spanning minY 0 to maxY 14 gives 20 - (14 + (20 - 14) *
    /// 0.5) = 3. If 'X' is unavailable, the offset is the size itself. In both cases the result is
    /// cached per size.
    /// </summary>
    float GetGlyphOffset(int size)
    {
        float result;

        if (m_CachedOffsets.TryGetValue(size, out result))
        {
            return result;
        }

        result = size;

        GuiGlyph glyph = new GuiGlyph();

        if (TryGetGlyphFromFont('X', size, FontStyle.Normal, ref glyph))
        {
            result -= glyph.Position.yMax + (size - glyph.Position.height) * 0.5f;
        }

        m_CachedOffsets[size] = result;

        return result;
    }

    bool TryGetGlyphFromFont(char ch, int size, FontStyle style, ref GuiGlyph glyph)
    {
        if (m_Font == null)
        {
            return false;
        }

        var charSize = GetReducedSize(size);

        RequestCharacterInTexture(ch, charSize, style);

        CharacterInfo characterInfo;

        if (!m_Font.GetCharacterInfo(ch, out characterInfo, charSize, style))
        {
            return false;
        }

        var uvTopLeft     = characterInfo.uvTopLeft;
        var uvBottomRight = characterInfo.uvBottomRight;
        // Both branches build Mapping from opposite UV corners. Flipped records which order was
        // used.
        var flipped       = uvBottomRight.y < uvTopLeft.y;

        glyph = new GuiGlyph
        {
            Letter   = ch,
            Font     = this,
            Advance  = characterInfo.advance,
            Position = new Rect(
                characterInfo.minX, 
                characterInfo.minY,
                characterInfo.maxX - characterInfo.minX,
                characterInfo.maxY - characterInfo.minY),
            Mapping  = flipped == false ? new Rect(
                uvTopLeft.x,
                uvBottomRight.y,
                uvBottomRight.x - uvTopLeft.x,
                uvTopLeft.y - uvBottomRight.y) : new Rect(
                uvBottomRight.x,
                uvTopLeft.y,
                uvTopLeft.x - uvBottomRight.x,
                uvBottomRight.y - uvTopLeft.y),
            Flipped  = flipped
        };

        return true;
    }

    int GetReducedSize(int size)
    {
        return size;
    }

    void RequestCharacterInTexture(char ch, int size, FontStyle style)
    {
        // For example, size 16 with style value 1 gives 16 << 8 = 4096, while style 0 leaves the
        // size unchanged.
        long key = size << ((int)style * 8);

        string characters;
        
        if (!m_CachedChars.TryGetValue(key, out characters))
        {
            characters = string.Empty;
        }

        if (characters.FastIndexOf(ch) != -1)
        {
            return;
        }

        // The full accumulated string is requested, so every character asked for at this size and
        // style is requested again together.
        characters += ch;

        m_Font.RequestCharactersInTexture(characters, size, style);

        m_CachedChars[key] = characters;
    }
}
