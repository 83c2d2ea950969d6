/*
 * Serializable condition on one Animator parameter: ParamInfo names the parameter and its type,
 * Condition picks the comparison, and one value field per type holds the operand.
 */
using System;

[Serializable]
public class AnimParamState
{
    #region Public enumerations

    public enum E_ParamCondition
    {
        Is,
        IsNot,
        IsGreater,
        IsLess
    }

    #endregion

    #region Public variables

    public AnimParam.AnimParamInfo ParamInfo;
    public E_ParamCondition Condition;

    public bool BoolValue;
    public int IntValue;
    public float FloatValue;

    #endregion

    #region Constructor

    public AnimParamState(bool boolValue, int intValue, float floatValue)
    {
        ParamInfo = new AnimParam.AnimParamInfo();
        // A new state compares with Is, using a ParamInfo whose Name is null and whose Type is
        // Bool until edited.
        Condition = E_ParamCondition.Is;

        BoolValue = boolValue;
        IntValue = intValue;
        FloatValue = floatValue;
    }

    #endregion
}
