/*
 * Describes one named Animator parameter of type bool, int or float, together with the value it
 * takes when "on" and when "off". SetOn and SetOff write the matching value through the Animator
 * setter for that type, then raise Model.AnimParamChanged with this parameter. IsOn and IsOff read
 * the parameter back and compare it with those values. AnimParamInfo carries just a name and a
 * type.
 */
using System;
using UnityEngine;

[Serializable]
public class AnimParam
{
    #region Sub-classes

    [Serializable]
    public class AnimParamInfo
    {
        #region Public variables

        public string Name;
        public E_ParamType Type;

        #endregion
    }

    #endregion

    #region Public enumerations

    public enum E_ParamType
    {
        Bool,
        Int,
        Float
    }

    #endregion

    #region Public variables
   
    public string Name;
    public E_ParamType Type;

    public Model Model;

    /// <summary>
    /// Only the bool pair differs by default; the int and float on/off values both start at 0, so
    /// until they are set, IsOn and IsOff are both true for those types.
    /// </summary>
    public bool BoolValueOn = true;
    public bool BoolValueOff;

    public int IntValueOn;
    public int IntValueOff;

    public float FloatValueOn;
    public float FloatValueOff;

    #endregion

    #region Constructor

    public AnimParam(string name, E_ParamType type, Model model)
    {
        Name = name;
        Type = type;
        Model = model;
    }

    #endregion

    #region Public methods

    public void SetOn(Animator animator, bool requiredStateChanged)
    {
        switch (Type)
        {
            case E_ParamType.Bool: 
                animator.SetBool(Name, BoolValueOn);
                break;
            case E_ParamType.Int: 
                animator.SetInteger(Name, IntValueOn);
                break;
            case E_ParamType.Float:
                animator.SetFloat(Name, FloatValueOn);
                break;
        }

        // Without a Model the Animator is still set, but no change is announced.
        if (Model == null)
        {
            return;
        }

        // AnimParamChanged is invoked directly as a delegate, so it is checked for having no
        // subscribers first; requiredStateChanged passes through unchanged.
        if (Model.AnimParamChanged != null)
        {
            Model.AnimParamChanged(this, requiredStateChanged);
        }
    }


    public void SetOff(Animator animator, bool requiredStateChanged)
    {
        switch (Type)
        {
            case E_ParamType.Bool: 
                animator.SetBool(Name, BoolValueOff);
                break;
            case E_ParamType.Int: 
                animator.SetInteger(Name, IntValueOff);
                break;
            case E_ParamType.Float:
                animator.SetFloat(Name, FloatValueOff);
                break;
        }

        if (Model == null)
        {
            return;
        }

        if (Model.AnimParamChanged != null)
        {
            Model.AnimParamChanged(this, requiredStateChanged);
        }
    }


    public bool IsOn(Animator animator)
    {
        switch (Type)
        {
            case E_ParamType.Bool:
                return animator.GetBool(Name) == BoolValueOn;
            case E_ParamType.Int:
                return animator.GetInteger(Name) == IntValueOn;
            case E_ParamType.Float:
                // Exact float equality: 0.999 does not count as on when FloatValueOn is 1.
                return animator.GetFloat(Name) == FloatValueOn;
        }

        // Reached only for a Type value outside the three members.
        return false;
    }


    public bool IsOff(Animator animator)
    {
        switch (Type)
        {
            case E_ParamType.Bool:
                return animator.GetBool(Name) == BoolValueOff;
            case E_ParamType.Int:
                return animator.GetInteger(Name) == IntValueOff;
            case E_ParamType.Float:
                return animator.GetFloat(Name) == FloatValueOff;
        }

        return false;
    }

    #endregion
}
