/*
 * Base class for UI panels that lets subclasses look up their own child UI components by name.
 */
using UnityEngine;
using UnityEngine.EventSystems;

[RequireComponent(typeof(RectTransform))]
public class UiBehaviourBase : UIBehaviour
{
    protected T GetChild<T>(string name) where T : UIBehaviour
    {
        return UIBehaviourExtension.GetChild<T>(this, name);
    }
}
