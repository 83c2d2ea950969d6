/*
 * Drives one Animator parameter of a model from the model's current parts and animator state.
 * Awake registers the component with the enclosing Model and names the parameter after the game
 * object, and Start subscribes to work-group changes, part taps and drag starts. Each work-group
 * change checks whether required parts are present, banned parts are absent and the required
 * parameter states hold. When that outcome changes, it either starts the animation by itself (when
 * no play button is used) or stops it. With a play button, tapping a highlighted part toggles the
 * parameter, and a static counter of running animations decides when the part selector's scan
 * texture is rebuilt after the clips finish.
 */
using System.Collections.Generic;
using UnityEngine;

using Random = UnityEngine.Random;

[System.Serializable]
public class AnimParamSetup : MonoBehaviour
{
    /// <summary>
    /// When true the animation starts and stops by tapping a highlighted part; when false it starts
    /// by itself as soon as PlayPossible turns true in OnWorkGroupChanged.
    /// </summary>
    public bool ShowPlayButton;
    // which AnimParam should be set
    public AnimParam AnimationParameter;
    // additional animation parameters that must be set or reset
    // on start and stop 	
    public List<AnimParam> AdditionalParamsToSet;
    // the Part(s) that have to be added to the model to see this
    public List<Part> RequiredParts;
    /// <summary>
    /// Checked only when every entry of RequiredParts is present, see OnWorkGroupChanged.
    /// </summary>
    public List<MultiPart> RequiredMultiParts;
    // banned Part(s) prevent this from playing	
    public List<Part> BannedParts;
    /// <summary>
    /// Checked only when none of BannedParts was found in the work group.
    /// </summary>
    public List<MultiPart> BannedMultiParts;
    // sounds
    public bool SoundPlayLooped;
    public AudioClip SoundPlay;
    public AudioClip SoundStop;
    // where to shine
    public List<Renderer> Highlighters;
    // additional animation parameters that must have a specific
    // value (e.g. off) to perform this animation
    public List<AnimParamState> RequiredAnimParamState;
    // dictionary handling OR conditions in RequiredAnimParamState
    private Dictionary<string, bool> OrTable = new Dictionary<string, bool>();
    // list of AnimParamNames that are ORed
    private List<string> IsOr = new List<string>();
    /// <summary>
    /// Overwritten in Awake with the Animator on the model's RootObject, so a value set in the
    /// Inspector is not kept.
    /// </summary>
    public Animator Animator;
    /// <summary>
    /// Optional; when present it is told about every change of PlayPossible.
    /// </summary>
    private BaseModel BaseModel;
    // internal flags
    private bool RequiredPartsPresent;
    private bool BannedPartsPresent;
    private bool AnimParamStateOK;
    /// <summary>
    /// Last PlayPossible value seen by OnWorkGroupChanged, so that handler acts only on a change
    /// rather than on every work-group event.
    /// </summary>
    private bool ConditionSatisfied;
    /// <summary>
    /// Set in Start so OnEnable can tell the first enable, which Unity runs before Start, from
    /// later re-enables.
    /// </summary>
    private bool StartCalled;
    /// <summary>
    /// True only when the play button is used, play is possible, no celebration is open and the
    /// model either has no box or its box is hidden; Highlight uses it to decide whether to shine.
    /// </summary>
    public bool isReadyToPlay
    {
        get
        {
            return ShowPlayButton && PlayPossible
                 && !model.celebrationOpen
                 && (!model.hasBox || !model.Box.isShown);
         }
    }
    private bool PlayPossible
    {
        get
        {
            return RequiredPartsPresent
                && !BannedPartsPresent
                && AnimParamStateOK;
        }
    }
    private Player player { get { return Player.Instance; } }

    /// <summary>
    /// Found in Awake by searching upward from this game object; Awake dereferences it at once, so
    /// this component must sit below a Model.
    /// </summary>
    private Model model;
    // count how many animations are running
    private static int PlayRefCount;
    #region life_cycle
    /// <summary>
    /// Resets every flag so nothing counts as playable before the first work-group event. Because
    /// the parameter is named after the game object, renaming the object in the scene changes which
    /// Animator parameter is driven.
    /// </summary>
    void Awake()
    {
        RequiredPartsPresent = false;
        BannedPartsPresent = false;
        AnimParamStateOK = false;
        ConditionSatisfied = false;
        StartCalled = false;
        model = gameObject.GetFirstComponentUpward<Model>();
        Animator = model.RootObject.GetComponent<Animator>();
        BaseModel = model.GetComponent<BaseModel>();
        AnimationParameter.Name = gameObject.name;
        AnimationParameter.Model = model;
        model.AnimParams.Add(this);
    }
    /// <summary>
    /// Marks every parameter name that occurs more than once in the list as ORed. For entries A, A,
    /// B the table gets keys A and B, both false, and IsOr holds only A.
    /// </summary>
    void InitOrTable(List<AnimParamState> animParamStates)
    {
        OrTable.Clear();
        IsOr.Clear();
        for (int i = 0; i < animParamStates.Count; ++i)
        {
            if (OrTable.ContainsKey(animParamStates[i].ParamInfo.Name))
            {
                // add to IsOr
                IsOr.AddUnique(animParamStates[i].ParamInfo.Name);
                continue;
            }
            OrTable.Add(animParamStates[i].ParamInfo.Name, false);
        }
    }
    /// <summary>
    /// Subscribes once here; OnEnable re-subscribes after a later disable, and OnDisable removes
    /// all three handlers.
    /// </summary>
    void Start()
    {
        StartCalled = true;
        model.WorkGroupChanged += OnWorkGroupChanged;
        model.PartTapped += OnPartTapped;
        player.DragBegins += OnDragBegins;
    }
    void OnEnable()
    {
        // do not execute if initial OnEnable event is triggered
        if (!StartCalled)
        {
            return;
        }
        model.WorkGroupChanged += OnWorkGroupChanged;
        model.PartTapped += OnPartTapped;
        player.DragBegins += OnDragBegins;
    }
    /// <summary>
    /// Also stops a pending UpdatePartSelector coroutine so the scan texture is not rebuilt on
    /// behalf of a disabled component.
    /// </summary>
    void OnDisable()
    {
        if (model != null)
        {
            model.WorkGroupChanged -= OnWorkGroupChanged;
            model.PartTapped -= OnPartTapped;
        }
        if (player != null)
        {
            player.DragBegins -= OnDragBegins;
        }
        Coroutines.Stop(UpdatePartSelector);
    }
    #endregion
    #region helper
    /// <summary>
    /// Entries with a unique name must all hold; entries sharing a name form an OR group of which
    /// at least one must hold. Example: entries Door Is 1, Door Is 2, Light Is true with Door = 2
    /// and Light = true: the first Door entry fails but is ORed, the second sets Door to true,
    /// Light sets its own key, so the result is true. With Door = 3 the Door key stays false and
    /// the result is false. An empty list gives true.
    /// </summary>
    bool CheckAnimParamState(List<AnimParamState> animParamStates, Animator animator)
    {
        // Rebuilt on every call, including the per-frame call from Update, so OrTable always
        // matches the list passed in.
        InitOrTable(animParamStates);
        for (int i = 0; i < animParamStates.Count; i++)
        {
            if (!CheckAnimParamState(animParamStates[i], animator))
            {
                if (!IsOr.Contains(animParamStates[i].ParamInfo.Name))
                {
                    return false;
                }
                continue;
            }
            OrTable[animParamStates[i].ParamInfo.Name] = true;
        }
        // if no OR condition exists
        if (IsOr.Count == 0)
        {
            return true;
        }
        // AND all OR values
        bool result = true;
        // Keys of non-ORed names can only be true here, since a failing one already returned
        // false, so this effectively requires each OR group to have at least one passing entry.
        foreach (KeyValuePair<string, bool> kvp in OrTable)
        {
            result &= kvp.Value;
        }
        return result;
    }
    /// <summary>
    /// A parameter type other than Bool, Int or Float makes the condition fail.
    /// </summary>
    private bool CheckAnimParamState(AnimParamState animParamState, Animator animator)
    {
        switch (animParamState.ParamInfo.Type)
        {
            case AnimParam.E_ParamType.Bool:
                return CheckAnimParamState_Bool(animParamState, animator);
            case AnimParam.E_ParamType.Int:
                return CheckAnimParamState_Int(animParamState, animator);
            case AnimParam.E_ParamType.Float:
                return CheckAnimParamState_Float(animParamState, animator);
        }

        return false;
    }
	
    /// <summary>
    /// Only Is and IsNot apply to bools; any other condition is treated as met.
    /// </summary>
    private bool CheckAnimParamState_Bool(AnimParamState animParamState, Animator animator)
    {
        bool value = animator.GetBool(animParamState.ParamInfo.Name);
        switch (animParamState.Condition)
        {
            case AnimParamState.E_ParamCondition.Is:
                return (animParamState.BoolValue == value) ? true : false;
            case AnimParamState.E_ParamCondition.IsNot:
                return (animParamState.BoolValue == value) ? false : true;
        }

        return true;
    }
	
    /// <summary>
    /// IsGreater and IsLess compare the animator's value against IntValue: with IntValue 3,
    /// IsGreater holds for 4 and up and IsLess for 2 and below. Unlisted conditions count as met.
    /// </summary>
    private bool CheckAnimParamState_Int(AnimParamState animParamState, Animator animator)
    {
        int value = animator.GetInteger(animParamState.ParamInfo.Name);
        switch (animParamState.Condition)
        {
            case AnimParamState.E_ParamCondition.Is:
                return (animParamState.IntValue == value) ? true : false;
            case AnimParamState.E_ParamCondition.IsNot:
                return (animParamState.IntValue == value) ? false : true;
            case AnimParamState.E_ParamCondition.IsGreater:
                return (animParamState.IntValue < value) ? true : false;
            case AnimParamState.E_ParamCondition.IsLess:
                return (animParamState.IntValue > value) ? true : false;
        }
        return true;
    }
    /// <summary>
    /// Is and IsNot use Mathf.Approximately so tiny float drift still counts as equal; IsGreater
    /// and IsLess are strict comparisons of the animator value against FloatValue.
    /// </summary>
    private bool CheckAnimParamState_Float(AnimParamState animParamState, Animator animator)
    {
        float value = animator.GetFloat(animParamState.ParamInfo.Name);
        switch (animParamState.Condition)
        {
            case AnimParamState.E_ParamCondition.Is:
                return (Mathf.Approximately(animParamState.FloatValue, value)) ? true : false;
            case AnimParamState.E_ParamCondition.IsNot:
                return (Mathf.Approximately(animParamState.FloatValue, value)) ? false : true;
            case AnimParamState.E_ParamCondition.IsGreater:
                return (value > animParamState.FloatValue) ? true : false;
            case AnimParamState.E_ParamCondition.IsLess:
                return (value < animParamState.FloatValue) ? true : false;
        }
        return true;
    }

    #endregion
    #region callbacks
    /// <summary>
    /// Triggered when pocket contents are changed
    /// </summary>
    void OnWorkGroupChanged(Group workGroup, Group addedGroup, E_ChangeWG_Reason reason)
    {
        // Multi-part requirements are evaluated only once all single required parts are present,
        // and banned multi-parts only when no single banned part was found, so the second check
        // runs only while the result is still open.
        RequiredPartsPresent = TelrotroUtils.CheckRequiredParts(RequiredParts, workGroup);
        if (RequiredPartsPresent)
        {
            RequiredPartsPresent &= TelrotroUtils.CheckRequiredMultiParts(RequiredMultiParts, workGroup, true);
        }
        BannedPartsPresent = TelrotroUtils.CheckBannedParts(BannedParts, workGroup);
        if (!BannedPartsPresent)
        {
            BannedPartsPresent |= TelrotroUtils.CheckBannedMultiParts(BannedMultiParts, workGroup);
        }
        // Animator state is read here as well as in Update so a part change is judged against the
        // current parameter values immediately.
        AnimParamStateOK = CheckAnimParamState(RequiredAnimParamState, Animator);
        bool newConditionSatisfied = PlayPossible;
        // Acts only on a transition; repeated events with an unchanged outcome neither restart nor
        // stop the animation.
        if (ConditionSatisfied != newConditionSatisfied)
        {
            ConditionSatisfied = newConditionSatisfied;
            if (ConditionSatisfied)
            {
                // if no play button is defined, start animation without Play button
                if (!ShowPlayButton)
                {
                    // This start path sets the parameters and counts the animation in PlayRefCount
                    // but plays no sound, unlike StartStopAnim.
                    AnimationParameter.SetOn(Animator, false);
                    ++PlayRefCount;
          
                    AdditionalParamsToSet.ForEach(delegate (AnimParam obj)
                    {
                        obj.SetOn(Animator, false);
                    });
                }
            }
            else
            {
                // should only happen when work group is cleaned so it's okay to assume that no animation will start afterwards
                StopAnimation();
            }
            
            // BaseModel is notified on every transition, both to playable and to not playable.
            if (BaseModel != null) BaseModel.AnimParamChanged(AnimationParameter, false);
            // Clean and SetCurrentBag changes do not highlight; other reasons shine the
            // highlighters after 0.15 s. Invoke looks the method up by its name string, so
            // renaming Highlight breaks this call without a compile error.
            switch (reason)
            {
                case E_ChangeWG_Reason.Clean:
                case E_ChangeWG_Reason.SetCurrentBag:
                    break;
                default:
                    Invoke("Highlight", 0.15f);
                    break;
            }
        }
    }
    #endregion
    #region util
    /// <summary>
    /// Returns true if an animation is running on one of the animator's layers
    /// </summary>
    bool IsAnimRunning(Animator animator)
    {
        // A layer counts as busy if it is transitioning into a non-looping clip, or if its current
        // state does not loop and is below 95 % of its length. For example a one-shot state at
        // normalizedTime 0.5 is running, while at 0.97 it is treated as finished. Looping states
        // never count.
        for (int layer = 0; layer < animator.layerCount; layer++)
        {
            // determine if and which animator state is currently in the transition phase
            AnimatorClipInfo[] result = animator.GetNextAnimatorClipInfo(layer);
            if (result.Length > 0 && result[0].clip.wrapMode != WrapMode.Loop)
            {
                return true;
            }
            // determine if and which animator state is currently active
            AnimatorStateInfo info = animator.GetCurrentAnimatorStateInfo(layer);
            if (!info.loop && info.normalizedTime < 0.95f)
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Returns the max length of all current animations
    /// </summary>
    float GetNextAnimLenght(Animator animator)
    {
        // Uses the same per-layer tests as IsAnimRunning but returns the largest full clip length,
        // not the remaining time. Example: layer 0 transitioning into a 2 s one-shot and layer 1
        // in a 3.5 s one-shot at 20 % gives 3.5. Returns 0 when nothing qualifies.
        float animLength = 0.0f;
        for (int layer = 0; layer < animator.layerCount; layer++)
        {
            // determine if and which animator state is currently in the transition phase
            AnimatorClipInfo[] result = animator.GetNextAnimatorClipInfo(layer);
            if (result.Length > 0 && result[0].clip.wrapMode != WrapMode.Loop)
            {
                if (result[0].clip.length > animLength)
                {
                    animLength = result[0].clip.length;
                }
                continue;
            }
            // determine if and which animator state is currently active
            AnimatorStateInfo info = animator.GetCurrentAnimatorStateInfo(layer);
            if (!info.loop && info.normalizedTime < 0.95f)
            {
                if (info.length > animLength)
                {
                    animLength = info.length;
                }
            }
        }
        return animLength;
    }
    /// <summary>
    /// Checks if a part is highlighted using the shine material
    /// </summary>
    public bool CheckHighlighter(Part part)
    {
        // check the part first...
        if (Highlighters.Contains(part.renderer))
        {
            return true;
        }
        // ... then check all subparts
        for (int i = 0; i < part.SubParts.Count; i++)
        {
            if (Highlighters.Contains(part.SubParts[i].renderer))
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Hightlight all renderers with shine materials
    /// </summary>
    public void Highlight()
    {
        // Covers the play-button, play-possible, celebration and box conditions, so an Invoke
        // scheduled before the state changed does nothing.
        if (!isReadyToPlay)
        {
            return;
        }
        // animation possible, shine
        for (int i = 0; i < Highlighters.Count; ++i)
        {
            // Every shared material of each renderer is passed, so a renderer with several
            // materials shines on all of them.
            for (int j = 0; j < Highlighters[i].sharedMaterials.Length; ++j)
            {
                Game.Instance.ModelPartSelector.ShineOnMaterial(Highlighters[i].sharedMaterials[j]);
            }
        }
    }
    /// <summary>
    /// Cancels this animation if it is running
    /// </summary>
    public void StopAnimation()
    {
        // Only stops when the parameter reads as on, so calling it twice, or while the animation
        // is off, does not decrement PlayRefCount again.
        if (AnimationParameter.IsOn(Animator))
        {
            StartStopAnim(false);
        }
    }
    #endregion
    #region input_handling
    /// <summary>
    /// Triggered when a model part is tapped
    /// </summary>
    void OnPartTapped(Part part, SubPart subPart, int materialIndex)
    {
        bool True = true; //needed to prevent resharper warning!
        if (Game.Instance.mode == Game.E_Mode.PaintShop)
        {
            return;
        }
        if (Game.Instance.mode == Game.E_Mode.StickerShop)
        {
            return;
        }
        // Taps are ignored for animations that start by themselves and while requirements are
        // unmet.
        if (!ShowPlayButton || !PlayPossible)
        {
            return;
        }
        // Ignores taps while any layer is still in a one-shot clip, so a toggle cannot be
        // interrupted halfway.
        if (IsAnimRunning(Animator))
        {
            return;
        }
        if (CheckHighlighter(part))
        {
            bool isOn = AnimationParameter.IsOn(Animator);
            bool isOff = AnimationParameter.IsOff(Animator);
            // When the parameter is neither on nor off, the tap does nothing. An off parameter is
            // started and an on parameter stopped; model.AnimPlay receives true when the animation
            // was on before the tap.
            if (isOn || isOff)
            {
                StartStopAnim(isOff == True);
                if (model.AnimPlay != null)
                {
                    model.AnimPlay(part, isOn == True);
                }
                // Rebuilds the part scanner's texture once the clips triggered by this tap have
                // finished.
                Coroutines.Start(UpdatePartSelector);
            }
        }
    }

    /// <summary>
    /// The main parameter and every additional one are always set together, on start and on stop.
    /// PlayRefCount is static and shared by all instances, so the texture rebuild on stop waits
    /// until no instance has a counted animation left.
    /// </summary>
    void StartStopAnim(bool start)
    {
        if (start)
        {
            AnimationParameter.SetOn(Animator, false);
            AdditionalParamsToSet.ForEach(delegate (AnimParam obj)
            {
                obj.SetOn(Animator, false);
            });
            ++PlayRefCount;
            Player.Instance.PlaySound(SoundPlay, SoundPlayLooped);
        }
        else
        {
            AnimationParameter.SetOff(Animator, false);
            AdditionalParamsToSet.ForEach(delegate (AnimParam obj)
            {
                obj.SetOff(Animator, false);
            });
            --PlayRefCount;
            // A looped play sound has to be stopped explicitly before the stop sound is played.
            if (SoundPlayLooped)
            {
                Player.Instance.StopSound();
            }
            Player.Instance.PlaySound(SoundStop);
            if (PlayRefCount == 0)
            {
                Coroutines.Start(UpdatePartSelector);
            }
        }
    }
    /// <summary>
    /// Waits one frame so the Animator has processed the new parameter values before clip lengths
    /// are read. It then waits the longest one-shot length and asks the part selector to rebuild
    /// its scan texture with argument 0.
    /// </summary>
    private System.Collections.IEnumerator UpdatePartSelector()
    {
        yield return null;
        float newTime = GetNextAnimLenght(Animator);
        if (newTime > 0.0f)
        {
            yield return new WaitForSeconds(newTime);
        }
        // update part scanner
        Game.Instance.ModelPartSelector.PrepareRenderTextureForAreaScan(0);
    }
    /// <summary>
    /// Triggered when a drag and drop begins
    /// </summary>
    void OnDragBegins(Group originalGroup, Group draggedGroup)
    {
        // Dragging parts stops an animation started by a tap; the others are handled by
        // OnWorkGroupChanged.
        if (ShowPlayButton)
        {
            StopAnimation();
        }
    }
    /// <summary>
    /// Refreshes AnimParamStateOK each frame while the parts allow play and time is not paused, so
    /// PlayPossible and isReadyToPlay follow animator changes made elsewhere. It does not update
    /// ConditionSatisfied, so the start without a play button happens only on work-group events.
    /// </summary>
    void Update()
    {
        if (!RequiredPartsPresent || BannedPartsPresent)
        {
            return;
        }
        // A time scale of effectively zero, as when paused, skips the check.
        if (Time.timeScale < Mathf.Epsilon)
        {
            return;
        }
        bool animParamStateOK = CheckAnimParamState(RequiredAnimParamState, Animator);
        if (AnimParamStateOK != animParamStateOK)
        {
            AnimParamStateOK = animParamStateOK;
        }
    }
    /// <summary>
    /// Picks the first required part, else the first part of the first required multi-part, else
    /// null.
    /// </summary>
    private Part GetMainPart()
    {
        if (RequiredParts.Count > 0)
        {
            return RequiredParts[0];
        }
        if (RequiredMultiParts.Count > 0)
        {
            return RequiredMultiParts[0].parts[0];
        }
        return null;
    }
    // get the screen position of the part which represents this action
    private Vector3 GetScreenPosition()
    {
        // Expects at least one required part or multi-part, since the part's transform is read
        // directly.
        Part part = GetMainPart();
        return GameCamera.Instance.WorldCamera.WorldToScreenPoint(part.transform.position);
    }
    // local variable to hold the GUIStyle needed for Unity's 
    // labels and buttons defined in Telrotro GUI Skin
    private GUIStyle btnStyle;
    #endregion
}
