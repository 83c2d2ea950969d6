/*
 * Holds an inspector-editable list of Part references, each wrapped in a serializable RequiredPart
 * entry.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class RequiredPart
{
    public Part m_Part;
}

public class ShadowRequiredPartsContent : MonoBehaviour
{
    public List<RequiredPart> Parts;
}
