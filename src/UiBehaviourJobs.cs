/*
 * Shows one button for each saved job of the current model, with its thumbnail, and lets the user
 * switch the active job by clicking one. OnVRModeEntered, called from OnEnable, builds the list,
 * and OnVRModeLeft tears it down; if the model has one job or none, the canvas is hidden and no
 * buttons are made. OnModelPostChange rebuilds everything when the model object changes. A click
 * runs _ChangeJob, which stores the new job through GameSave, reloads the model and moves the
 * selection marks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

#pragma warning disable 0168
#pragma warning disable 0219
#pragma warning disable 0414

public sealed class UiBehaviourJobs : UiBehaviourBase
{
    const int MAX_JOBS = 5;

    const string BUTTON_ITEM = "ButtonItem";
    const string IMAGE_SELECTION = "ImageSelection";
    const string IMAGE_SHADOW = "Shadow";

    [Range(0, 200)]
    [SerializeField]
    float m_ItemHighlightZAmount = 75.0f;

    [SerializeField]
    Color m_ItemShadowColorSelected = new Color32(165, 165, 165, 255);

    [SerializeField]
    Texture2D m_ThumbnailPlaceholder;

    Text m_TextTitle;
    GridLayoutGroup m_Grid;
    Button m_ButtonItem;
    Color m_ItemShadowColor;
    Canvas m_Canvas;

    Model m_Model;
    string m_ModelName;

    /// <summary>
    /// Index of the active job and number of jobs, both filled by GameSave for m_ModelName.
    /// </summary>
    int m_CurrentJob;
    int m_JobsCount;

    protected override void Awake()
    {
        base.Awake();

        m_TextTitle = GetChild<Text>("TextTitle");
        m_TextTitle.text = TextDatabase.Localize[6001];
        m_Grid = GetChild<GridLayoutGroup>("Grid");

        m_ButtonItem = GetChild<Button>(BUTTON_ITEM);
        m_ButtonItem.gameObject.SetActive(false);
        m_ItemShadowColor = m_ButtonItem.GetChild<Image>(IMAGE_SHADOW).color;

        m_Canvas = GetComponent<Canvas>();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        // If VR mode is already active when this game object is enabled, sign up for VR mode events now. 
        OnVRModeEntered();
    }

    protected override void OnDisable()
    {
        OnVRModeLeft();

        base.OnDisable();
    }

    void OnVRModeEntered()
    {
        Game.Instance.ModelPostChange += OnModelPostChange;
        m_Model = Game.Instance.Model;
        // The package name is the save key; a model without one falls back to its object name.
        m_ModelName = string.IsNullOrEmpty(m_Model.AssetBundleInfo.PackageName)
            ? m_Model.name
            : m_Model.AssetBundleInfo.PackageName;

        GameSave.GetModelSavesInfo(m_ModelName, out m_CurrentJob, out m_JobsCount);
        // With one job or none there is nothing to switch to, so the canvas is hidden and no items
        // are built.
        if (m_JobsCount <= 1)
        {
            m_Canvas.enabled = false;
            return;
        }
        m_Canvas.enabled = true;

        CreateItems();
        // The selection is applied 0.1 s later through Invoke. CancelInvoke in OnVRModeLeft drops
        // it if teardown comes first.
        Invoke("UpdateSelection", 0.1f);
    }

    void OnVRModeLeft()
    {
        CancelInvoke();

        DestroyItems();
        Game.Instance.ModelPostChange -= OnModelPostChange;
    }

    void OnModelPostChange(Model newModel)
    {
        // Only a different model object triggers a rebuild; if the event passes the same object,
        // the list stays as it is.
        if (newModel != m_Model)
        {
            OnVRModeLeft();
            OnVRModeEntered();
        }
    }

    void CreateItems()
    {
        for (var i = 0; i < m_JobsCount; i++)
        {
            GameObject buttonItemGO = Instantiate(m_ButtonItem.gameObject);
            // Names run ButtonItem0, ButtonItem1 and so on, matching the index every lookup adds
            // to BUTTON_ITEM.
            buttonItemGO.name = BUTTON_ITEM + i;
            buttonItemGO.GetComponent<RectTransform>().SetParent(m_Grid.gameObject.transform, false);

            Button buttonItem = buttonItemGO.GetComponent<Button>();
            RawImage ri = buttonItemGO.GetComponentInChildren<RawImage>(true);
            Text text = buttonItemGO.GetComponentInChildren<Text>(true);
            Image selectionImage = buttonItem.GetChild<Image>(IMAGE_SELECTION);

            Texture2D thumb = GameSave.LoadModelThumb(m_ModelName, i);
            if (thumb == null)
            {
                thumb = m_ThumbnailPlaceholder;
                // The placeholder is drawn through part of its UVs, x from 0.275 to 0.695 and y
                // from 0.215 to 0.765. A real thumbnail uses the whole texture.
                ri.uvRect = new Rect(0.275f, 0.215f, 0.42f, 0.55f);
            }
            else
            {
                ri.uvRect = new Rect(0.0f, 0.0f, 1.0f, 1.0f);
            }
            ri.texture = thumb;

            selectionImage.enabled = false;
            text.enabled = thumb == null;
            if (thumb == null)
            {
                text.text = "Thumbnail Not Available";
            }

            // Copy the loop counter; otherwise all the lambdas below would share the single
            // for-loop variable and see its final value.
            var index = i;

            buttonItem.onClick.AddListener(() => {
                OnJobButtonClick(index);
            });

            buttonItem.GetComponent<EventTrigger>().triggers.Find(e => e.eventID == EventTriggerType.PointerEnter).callback.AddListener((evtData) => {
                OnJobButtonPointerEnter(index);
            });

            buttonItem.GetComponent<EventTrigger>().triggers.Find(e => e.eventID == EventTriggerType.PointerExit).callback.AddListener((evtData) => {
                OnJobButtonPointerExit(index);
            });

            buttonItemGO.SetActive(true);
        }
    }

    void DestroyItems()
    {
        var buttons = m_Grid.GetComponentsInChildren<Button>(true);
        foreach (var button in buttons)
        {
            if (button == m_ButtonItem)
            {
                continue;
            }

            var rawImage = button.gameObject.GetComponentInChildren<RawImage>(true);
            var texture = rawImage.texture;
            // The placeholder is a shared serialized asset and must survive. Loaded thumbnails
            // belong to one button each and are destroyed.
            if (texture != null && texture != m_ThumbnailPlaceholder)
            {
                Destroy(texture);
            }

            Destroy(button.gameObject);
        }
    }

    void OnJobButtonClick(int jobId)
    {
        // Ignores indexes beyond the job count and clicks on the job that is already active.
        if (jobId < m_JobsCount && jobId != m_CurrentJob)
        {
            StartCoroutine(_ChangeJob(jobId));
        }
    }

    void OnJobButtonPointerEnter(int index)
    {
        Button button = m_Grid.GetChild<Button>(BUTTON_ITEM + index);
        RectTransform rt = button.GetComponentInChildren<RawImage>().GetComponent<RectTransform>();
        rt.localPosition = new Vector3(rt.localPosition.x, rt.localPosition.y, -m_ItemHighlightZAmount);
    }

    void OnJobButtonPointerExit(int index)
    {
        Button button = m_Grid.GetChild<Button>(BUTTON_ITEM + index);
        RectTransform rt = button.GetComponentInChildren<RawImage>().GetComponent<RectTransform>();
        rt.localPosition = new Vector3(rt.localPosition.x, rt.localPosition.y, 0.0f);
    }

    void UpdateSelection()
    {
        Button button = m_Grid.GetChild<Button>(BUTTON_ITEM + m_CurrentJob);
        Image selectionImage = button.GetChild<Image>(IMAGE_SELECTION);
        Image shadowImage = button.GetChild<Image>(IMAGE_SHADOW);

        button.enabled = false;
        selectionImage.enabled = true;
        shadowImage.color = m_ItemShadowColorSelected;
    }

    IEnumerator _ChangeJob(int index)
    {
        Button btnCurrent = m_Grid.GetChild<Button>(BUTTON_ITEM + m_CurrentJob);
        Image selCurrent = btnCurrent.GetChild<Image>(IMAGE_SELECTION);
        Image shadowCurrent = btnCurrent.GetChild<Image>(IMAGE_SHADOW);

        btnCurrent.enabled = true;
        selCurrent.enabled = false;
        shadowCurrent.color = m_ItemShadowColor;

        // m_CurrentJob changes before the reload, so UpdateSelection at the end marks the new
        // button.
        m_CurrentJob = index;
        GameSave.SetCurrentModelSave(m_ModelName, m_CurrentJob);

        // Make sure hinge & slider waydoors don't try to reconstruct their doors
        Player.Instance.BlackBoard.Desire.OrbitCamera.HideModel = true;
        // Restore any moved white walls and redefine stairs
        Game.Instance.Model.ResetToDefaultState();
        // loading the model in slot 0 when we are in job 0,
        // and slot 1 when we are j1 will create the m_jobs folder
        yield return Game.Instance.ReloadModel();

        if (Game.Instance.AssemblyManual != null)
        {
            Game.Instance.AssemblyManual.Show(false, false);
        }

        // HideModel, set before the reload, is cleared only once ReloadModel has finished.
        Player.Instance.BlackBoard.Desire.OrbitCamera.HideModel = false;
        // obj canvas hints will be overriden by the reload model so unwrap them
        Game.Instance.ModelPartSelector.PrepareMonzoModelCurrentVisibility(null);

        UpdateSelection();
    }
}
