/*
 * Records two presses, each a state plus a position, as a value type whose equality treats
 * positions as equal when their squared distances from the origin approximately match.
 */
using System;
using UnityEngine;

public struct InputState {
    public E_PressState Press0_State;
    public E_PressState Press1_State;
    public Vector2 Press0_Position;
    public Vector2 Press1_Position;

    public override bool Equals(System.Object o) {
        return this == (InputState)o;
    }

    public override int GetHashCode() {
        // Squared magnitudes are truncated to int before the XOR, so (3,4) and (4,3), both 25,
        // hash alike and also compare equal.
        return (int)Press0_State ^ (int)Press1_State ^ (int)Press0_Position.sqrMagnitude ^ (int)Press1_Position.sqrMagnitude;
    }

    public static bool operator == (InputState lhs, InputState rhs) {
        return lhs.Press0_State == rhs.Press0_State && lhs.Press1_State == rhs.Press1_State && 
            Mathf.Approximately(lhs.Press0_Position.sqrMagnitude, rhs.Press0_Position.sqrMagnitude) && 
            Mathf.Approximately(lhs.Press1_Position.sqrMagnitude, rhs.Press1_Position.sqrMagnitude);
    }

    public static bool operator != (InputState lhs, InputState rhs) {
        return !(lhs == rhs);
    }
}
