using UnityEngine;

public class CharacterColorTemplates : MonoBehaviour
{
    [System.Serializable]
    public class Template
    {
        public Color m_Color0 = Color.white;
        public Color m_Color1 = Color.white;
        public Color m_Color2 = Color.white;
        public Color m_Color3 = Color.white;
        public Color m_Color4 = Color.white;
        public Color m_Color5 = Color.white;
    }

    public Template[] m_Templates = new Template[4];
    public int m_ActiveTemplateIndex = -1;
    private int m_CurrActiveTemplate = -1;

    /// <summary>
    /// Runs once at start. An index of -1 becomes 0, and any other index set in the inspector moves
    /// on by one.
    /// </summary>
    void Awake()
    {
        CycleActiveTemplate();
    }

    /// <summary>
    /// Each template colour goes to the shader property with the same number, _Color0 to _Color5.
    /// </summary>
    void MaterialUpdateColors(ref Material mat, Template colPal)
    {
        mat.SetColor("_Color0", colPal.m_Color0);
        mat.SetColor("_Color1", colPal.m_Color1);
        mat.SetColor("_Color2", colPal.m_Color2);
        mat.SetColor("_Color3", colPal.m_Color3);
        mat.SetColor("_Color4", colPal.m_Color4);
        mat.SetColor("_Color5", colPal.m_Color5);
    }

    void UpdateColors(Template colPal)
    {
        Renderer[] renderers = this.gameObject.GetComponentsInChildren<Renderer>();
        foreach (Renderer rend in renderers)
        {
            for (int i = 0; i < rend.materials.Length; i++)
            {
                MaterialUpdateColors(ref rend.materials[i], colPal);
            }
        }
    }

    /// <summary>
    /// Wraps to 0 after the last template. With no templates the index is left unchanged.
    /// </summary>
    public void CycleActiveTemplate()
    {
        if (m_Templates.Length > 0)
        {
            if (m_ActiveTemplateIndex < 0)
            {
                m_ActiveTemplateIndex = 0;
            }
            else
            {
                m_ActiveTemplateIndex = (m_ActiveTemplateIndex + 1) % m_Templates.Length;
            }
        }
    }

	void Update()
	{
        // Colours are pushed only when the index differs from the one last applied.
        if (m_ActiveTemplateIndex >= 0 && m_Templates.Length > 0 && m_ActiveTemplateIndex != m_CurrActiveTemplate)
        {
            // An index past the end is clamped to the last template, not wrapped.
            if (m_ActiveTemplateIndex >= m_Templates.Length)
            {
                m_ActiveTemplateIndex = m_Templates.Length - 1;
            }
            UpdateColors(m_Templates[m_ActiveTemplateIndex]);
            m_CurrActiveTemplate = m_ActiveTemplateIndex;
        }
    }
}
