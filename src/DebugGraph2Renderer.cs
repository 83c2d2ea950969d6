/*
 * Camera-side hook: Unity calls OnPostRender after this camera renders, and that call draws every
 * view registered in DebugGraph2Manager.
 */
using UnityEngine;

public class DebugGraph2Renderer : MonoBehaviour
{
    void Start()
    {
        GameObject gameObject = this.gameObject;
        
        if (gameObject.GetComponent<Camera>() == null)
        {
        }
    }

    //-----------------------------------------------------------------------------
    public void OnPostRender()
    {
        DebugGraph2Manager.RenderViews();
    }
}
