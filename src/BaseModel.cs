/*
 * Base component for model behaviours: Awake caches the Animator on the current model's root
 * object, Start hooks DragBegins to the player's drag event, and subclasses override the empty
 * virtual callbacks.
 */
using UnityEngine;

public class BaseModel : MonoBehaviour
{
    Animator Animator    = null;

    Model model     { get { return Game.Instance.Model; } }
    Player player   { get { return Player.Instance; } }

    void Awake()
    {    
        Animator = model.RootObject.GetComponent<Animator>();
    }

    void Start()
    {
        player.DragBegins += DragBegins;
        
    }   

    #region Callbacks

    public virtual void AnimParamChanged(AnimParam param, bool requiredStateChanged)
    {
        
    }

    protected virtual void DragBegins(Group originalGroup, Group draggedGroup)
    {

    }

    #endregion 

    /// <summary>
    /// Projects the part's world position through the world camera; x and y are in pixels and z is
    /// the distance from the camera.
    /// </summary>
    protected Vector3 GetScreenPosition(Part part)
    {
        return GameCamera.Instance.WorldCamera.WorldToScreenPoint(part.transform.position);
    }


}
