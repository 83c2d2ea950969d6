/*
 * Keeps a static Run flag shared by all instances; Start resets it to false, and Update checks it
 * each frame.
 */
using UnityEngine;

public class RealtimeShadowTickedClass : MonoBehaviour
{
#region properties
    public static bool Run { get; set; }
#endregion // properties

#region method
    void Start()
    {
        RealtimeShadowTickedClass.Run = false;
    }

    void Update()
    {
        if (RealtimeShadowTickedClass.Run)
        {

        }
    }
#endregion // method
}
