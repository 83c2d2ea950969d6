/*
 * Unity component that only holds an editable, serialized list of AnimParam entries and has no
 * logic of its own.
 */
using System.Collections.Generic;
using UnityEngine;

public class AdditionalAnimParamsDefaults : MonoBehaviour
{
    #region Public fields

    public List<AnimParam> AnimParams;

    #endregion
}
