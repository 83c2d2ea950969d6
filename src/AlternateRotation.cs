/*
 * Subclass of BaseModel whose drag-start and animation-parameter overrides only forward to the
 * base methods, which have empty bodies.
 */
using UnityEngine;

public class AlternateRotation : BaseModel
{
    #region Unity_Functions
    
    void Awake()
    {
    }

    #endregion 

    #region Callbacks
    protected override void DragBegins(Group originalGroup, Group draggedGroup)
    {
        base.DragBegins(originalGroup, draggedGroup);
    }

    
    public override void AnimParamChanged(AnimParam param, bool requiredStateChanged)
    {
        base.AnimParamChanged(param, requiredStateChanged);
    }

    #endregion
}
