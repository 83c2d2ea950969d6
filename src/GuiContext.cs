/*
 * Holds one global tint colour, white unless code assigns another.
 */
using UnityEngine;

public static class GuiContext
{
    public static Color TintColor = Color.white;
}
