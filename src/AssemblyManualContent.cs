using System;
using System.Collections.Generic;
using UnityEngine;

// part required on a page
[Serializable]
public class ManualRequiredPart
{
    public Part RequiredPart;
}

// multi part required on a page
[Serializable]
public class ManualRequiredMultiPart
{
    public MultiPart RequiredMultiPart;
}

// content of single page
[Serializable]
public class ManualPage
{
    public Texture2D Page;
    public List<ManualRequiredPart> RequiredParts;
    public List<ManualRequiredMultiPart> RequiredMultiParts;
    public int HintTextId;
    public bool PutBack;
    public bool SkipIfExpertMode;
}

// content of single Paper
[Serializable]
public class ManualPaper
{
    public Texture2D Paper;
}

// content of single chapter
[Serializable]
public class ManualChapter
{
    // pages with tutorial images
    public List<ManualPage> Pages;
    // papers that should be spread out together with this chapter
    public List<ManualPaper> Papers;

    // current non-public params:
    private int m_LeftPageIndex = -1;
    /// <summary>
    /// -1 means no page finished or reached yet.
    /// </summary>
    private int m_FinishedPageIndex = -1;
    private int m_ReachedPageIndex = -1;
    
    public int leftPageIndex
    {
        get
        {
            return m_LeftPageIndex;
        }
        set
        {
            m_LeftPageIndex = value;

            // left page index should be in range
            m_LeftPageIndex = Pages.Count - 1 <= m_LeftPageIndex ? Pages.Count - 1 : m_LeftPageIndex;
            
            // page yet not spread out
            if (m_LeftPageIndex % 2 == 0)
            {
                // open left side page
                m_LeftPageIndex--;
                
                m_LeftPageIndex = -1 >= m_LeftPageIndex ? -1 : m_LeftPageIndex;
            }
        }
    }

    public int finishedPageIndex
    {
        get
        {
            return m_FinishedPageIndex;
        }
        set
        {
            m_FinishedPageIndex = value;
        }
    }

    public int reachedPageIndex
    {
        get
        {
            return m_ReachedPageIndex;
        }
        set
        {
            m_ReachedPageIndex = value;
        }
    }

    /// <summary>
    /// Not clamped or checked against Pages.Count here.
    /// </summary>
    public int nextAssemblyPageIndex { get; set; }
}

// master record of the assembly manual
public class AssemblyManualContent : MonoBehaviour
{
    // list of chapters
    public List<ManualChapter> Chapters;
}
