/*
 * Turns the VR interface root on or off as CardboardManager enters or leaves VR mode, after moving
 * this object under the configured parent on Awake.
 */
using UnityEngine;

#pragma warning disable 0168 // warning: variable declared but not used
#pragma warning disable 0219 // warning: variable assigned but not used
#pragma warning disable 0414 // warning: private field assigned but not used

public class UiFrontendVR : MonoBehaviour
{
    [SerializeField]
    Transform m_Parent;

    [SerializeField]
    GameObject m_UIRoot;

    void Awake()
    {
        // Assigning transform.parent keeps the current world position.
        gameObject.transform.parent = m_Parent;

        // Sign up to listen for VR mode changes
        if (Game.Instance != null) 
        {
            // If Game.Instance is null during Awake, these handlers are never registered.
            Game.Instance.CardboardManager.VRModeEntered += OnVRModeEntered;
            Game.Instance.CardboardManager.VRModeLeft += OnVRModeLeft;
        }
    }

    void OnDestroy()
    {
        // Unsubscribe event handlers
        if (Game.Instance != null) 
        {
            Game.Instance.CardboardManager.VRModeEntered -= OnVRModeEntered;
            Game.Instance.CardboardManager.VRModeLeft -= OnVRModeLeft;
        }
    }

    void OnVRModeEntered()
    {
        // Activating the root runs OnEnable on the enabled components beneath it.
        m_UIRoot.SetActive(true);
    }

    void OnVRModeLeft()
    {
        m_UIRoot.SetActive(false);
    }
}
