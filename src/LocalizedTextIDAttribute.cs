/*
 * Marks a field as holding a localized text ID, optionally with a language selector.
 */
using UnityEngine;


public class LocalizedTextIDAttribute : PropertyAttribute
{
    public readonly bool ShowLanguageSelector;

    public LocalizedTextIDAttribute() : this(true)
    {
    }
    public LocalizedTextIDAttribute(bool showLanguageSelector)
    {
        ShowLanguageSelector = showLanguageSelector;
    }
}
