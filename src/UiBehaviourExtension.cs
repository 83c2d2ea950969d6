/*
 * Finds a child UI component of type T by exact object name, searching inactive children too, and
 * returns the first match or null.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

internal static class UIBehaviourExtension
{
    internal static T GetChild<T>(this UIBehaviour _this, string name) where T : UIBehaviour
    {
        var childs = _this.GetComponentsInChildren<T>(true);
        foreach (var c in childs)
        {
            if (c.name.Equals(name))
            {
                return c;
            }
        }

        return null;
    }
}
