/*
 * Holds inspector settings for a prefab: a data string, a platform type that defaults to Old, and
 * two flags.
 */
using UnityEngine;

public enum PrefabLabObjectType
{
    Old,
    Android,
    Iphone,
}



public class PrefabLabData : MonoBehaviour 
{
    public string Data;

    public bool SkinnedMeshes;


    public PrefabLabObjectType Type = PrefabLabObjectType.Old;

    public bool ImportAnimationsAutomatically = true;


}
