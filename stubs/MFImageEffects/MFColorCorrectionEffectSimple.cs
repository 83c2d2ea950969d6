// Stand-in for the colour-correction image effect (MFColorCorrectionEffectSimple) that sits under the game camera; the book reads only whether it is enabled.
using UnityEngine;

public class MFColorCorrectionEffectSimple : MonoBehaviour
{
}
