using UnityEngine;

public class ColorTintOverride : MonoBehaviour 
{
    public float ColorMultiplier = 1.0f;
    public Color ColorOverride = Color.white;
    public Vector3 GlobalDir = Vector3.zero;

    /// <summary>
    /// These start values differ from the public defaults, so the first Update always pushes the
    /// colours.
    /// </summary>
    private float CurrMultiplier = -1.0f;
    private Color CurrColor = new Color(-1.0f, -1.0f, -1.0f, -1.0f);
    private Vector3 CurrGlobalDir = new Vector3(999999.0f, 999999.0f, 999999.0f);

    void UpdateColors()   
    {
        Renderer[] renderers = this.gameObject.GetComponentsInChildren<Renderer>();
        foreach (Renderer rend in renderers)
        {
            for (int i = 0; i < rend.materials.Length; i++)
            {
                UpdateMaterialColorParams(ColorMultiplier, ColorOverride, GlobalDir, ref rend.materials[i]);
            }
        }
    }

    void UpdateMaterialColorParams(float colMultiplier, Color col, Vector3 globalDir, ref Material mat)
    {
        // Both property names are set so that either shader naming gets the tint. The multiplier
        // also scales alpha: white × 0.5 gives (0.5,0.5,0.5,0.5).
        mat.SetColor("_ColorTint", col * colMultiplier);
        mat.SetColor("_TintColor", col * colMultiplier);

        // A zero direction leaves the material's light direction as it was, including any value
        // set earlier.
        if (globalDir.sqrMagnitude > 0.0f)
        {
            mat.SetVector("_CustomGlobalLightDir", globalDir);
        }
    }

	void Update()
	{
	    if ((ColorMultiplier != CurrMultiplier) || (ColorOverride != CurrColor) || (GlobalDir != CurrGlobalDir))
        {
            UpdateColors();
            CurrMultiplier = ColorMultiplier;
            CurrColor = ColorOverride;
            CurrGlobalDir = GlobalDir;
        }
	}
}
