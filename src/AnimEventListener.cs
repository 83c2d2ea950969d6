/*
 * Receives Unity animation events on this GameObject and turns each into a side effect: setting
 * Animator parameters, fading a material's transparency, playing or stopping pooled sounds,
 * showing hints, switching light maps, playing particles or toggling a renderer. Sounds come from
 * a pool of SoundSource objects built once on the first Game.ModelPostChange after Awake. A source
 * counts as busy while its GameObject is active and is handed back by deactivating it. Looping
 * sounds stay busy until a StopSound event or StopAllSounds, while one-shot sounds are freed by a
 * coroutine after the clip length. Light maps and particles are looked up by path under the parent
 * Transform captured in Awake.
 */
using System.Collections;
using UnityEngine;

public class AnimEventListener : MonoBehaviour
{
    #region Private fields

    /// <summary>
    /// Fixed size of the sound pool: at most this many clips play at once, and a further PlaySound
    /// is dropped while all are busy.
    /// </summary>
    private const int AUDIO_SOURCES_POOL_LENGHT = 10;

    private Animator m_Animator;
    private Transform m_Parent;
    private SoundSource m_OneShotSoundSource;
    private FastList<SoundSource> m_SoundSourcePool;
    /// <summary>
    /// These two handlers are kept so OnDestroy can unsubscribe the same delegate instances;
    /// removing one that has already detached itself does nothing in C#.
    /// </summary>
    private Game.ModelPostChangeDelegate m_ModelPostChange;
    private Options.OptionsChangedDelegate m_OptionsChanged;

    #endregion

    #region Private consts

    /// <summary>
    /// Child path prefixes under m_Parent: particles are found at "_Particles/&lt;name&gt;" and
    /// light-map sets at "_LightMaps/&lt;name&gt;".
    /// </summary>
    private static readonly string particleRoot = "_Particles/";
    private static readonly string lightMapsRoot = "_LightMaps/";

    #endregion

    #region MonoBehaviour methods

    private void Awake()
    {
        global::Log.DisableGroup(LogGroup.AnimEvents);

        // Cached once, so the particle and light-map lookups keep searching under this parent even
        // if the object is reparented later.
        m_Parent = transform.parent;
        m_Animator = GetComponent<Animator>();

        // Game.Instance must already exist when Awake runs, because InitSoundPool subscribes to it
        // immediately.
        InitSoundPool();
    }

    private void OnDestroy()
    {
        // Either singleton may already be gone during shutdown, hence the null checks before
        // unsubscribing.
        if (Game.Instance != null)
        {
            Game.Instance.ModelPostChange -= m_ModelPostChange;
        }
        if (Options.Instance != null)
        {
            Options.Instance.OptionsChanged -= m_OptionsChanged;
        }
    }

    #endregion

    #region Private methods

    private void InitSoundPool()
    {
        m_SoundSourcePool = new FastList<SoundSource>();

        // The pool is filled at the first model change after Awake, not in Awake; the handler
        // then lets go of the event, so later changes keep the same ten entries.
        Game.Instance.ModelPostChange += m_ModelPostChange = newModel =>
        {
            Game.Instance.ModelPostChange -= m_ModelPostChange;
            GameObject soundPool = new GameObject("AnimEventListenerSoundPool");
            soundPool.transform.position = Vector3.zero;

            for (int i = 0; i < AUDIO_SOURCES_POOL_LENGHT; ++i)
            {
                GameObject soundSource = new GameObject(i.ToString());
                soundSource.transform.parent = soundPool.transform;

                SoundSource sourceComponent = soundSource.AddComponent<SoundSource>();
                sourceComponent.gameObject.SetActive(false);
                // Each source starts inactive, which marks it free, and at the current sound
                // volume option.
                sourceComponent.SetGlobalVolume(Options.Instance.VolumeSound);
                m_SoundSourcePool.Add(sourceComponent);
            }

            // Subscribed only once the pool is filled; every later options change then pushes the
            // new sound volume to all ten sources, busy or not.
            Options.Instance.OptionsChanged += m_OptionsChanged = options =>
            {
                m_SoundSourcePool.ForEach(delegate(SoundSource obj)
                {
                    obj.SetGlobalVolume(options.VolumeSound);
                });
            };
        };
    }


    private void Pokus(AnimationEvent animEvent)
    {

    }

    #region Animation events handling

    private void SetBoolParam(AnimationEvent animEvent)
    {
        string boolName = animEvent.stringParameter;
        // Any positive intParameter means true; zero and negative values mean false.
        bool boolState = animEvent.intParameter > 0 ? true : false;

        m_Animator.SetBool(boolName, boolState);
    }


    private void SetIntParam(AnimationEvent animEvent)
    {
        string intName = animEvent.stringParameter;
        int intState = animEvent.intParameter;

        m_Animator.SetInteger(intName, intState);
    }


    private void SetFloatParam(AnimationEvent animEvent)
    {
        string floatName = animEvent.stringParameter;
        float floatValue = animEvent.floatParameter;

        m_Animator.SetFloat(floatName, floatValue);
    }


    private void FadeMaterial(AnimationEvent animEvent)
    {
        // stringParameter has the form "objectPath/materialPrefix". Any other number of
        // '/'-separated parts, e.g. a nested path "A/B/Glass" giving three parts, makes the event
        // do nothing.
        string[] parameters = animEvent.stringParameter.Split('/');
        if (parameters.Length != 2)
        {
            return;
        }

        string gameObjectPath = parameters[0];
        string materialName = parameters[1];

        GameObject objectToFade = GameObject.Find(gameObjectPath);

        if (objectToFade == null)
        {
            return;
        }

        // Only the first shared material whose name starts with the prefix is faded, and because
        // it is the shared material, every renderer using it sees the change.
        Material[] materials = objectToFade.GetComponent<Renderer>().sharedMaterials;
        foreach (Material material in materials)
        {
            if (material.name.StartsWith(materialName))
            {
                bool fadeIn = animEvent.intParameter > 0;
                // floatParameter is the target transparency, capped at 1 but not floored;
                // intParameter > 0 fades in from 0 up to it, otherwise it fades out from it down
                // to 0.
                float defaultTransparency = Mathf.Min(animEvent.floatParameter, 1.0f);
                Coroutines.Start(Fade(material, defaultTransparency, fadeIn));
                return;
            }
        }
    }


    private IEnumerator Fade(Material material, float defaultTransparency, bool fadeIn)
    {
        float fadeTo, fadeFrom;
        float durationOfFadeInSec = 1.0f; // seconds
        fadeFrom = fadeIn ? 0f : defaultTransparency;
        fadeTo = fadeIn ? defaultTransparency : 0.0f;
        float time = 0.0f;

        // The Lerp factor is elapsed time over one second. For example, when fading in to 0.8, the
        // shader's _Transparency is 0.4 at 0.5 s. One value is written per frame, before time
        // advances.
        while (time < durationOfFadeInSec)
        {
            material.SetFloat("_Transparency", Mathf.Lerp(fadeFrom, fadeTo, time / durationOfFadeInSec));
            yield return null;
            time += Time.deltaTime;
        }
    }


    private void PlaySound(AnimationEvent animEvent)
    {
        // Events whose objectReferenceParameter is not an AudioClip are ignored.
        if (!(animEvent.objectReferenceParameter is AudioClip))
        {
            return;
        }

        AudioClip audioClip = animEvent.objectReferenceParameter as AudioClip;
        bool loop = animEvent.intParameter > 0 ? true : false;

        // A looping clip already sounding on a busy source is not started twice; one-shot clips
        // may overlap.
        if (loop && IsClipPlaying(audioClip))
        {
            return;
        }

        // Null when all sources are busy or the pool has not been filled yet, in which case the
        // sound is skipped.
        SoundSource soundSource = GetSoundSourceFromPool();
        if (soundSource == null)
        {
            return;
        }

        // The returned clip length drives the release timer for one-shots; loops keep their source
        // until stopped.
        float clipLength = soundSource.PlaySound(audioClip, loop);

        if (!loop)
        {
            Coroutines.Start(ReleaseSoundSource(soundSource, clipLength));
        }
    }


    private IEnumerator ReleaseSoundSource(SoundSource source, float time)
    {
        yield return new WaitForSeconds(time);

        // A source already freed in the meantime by StopClip or StopAllSounds is left alone.
        if (!source.gameObject.activeInHierarchy)
        {
            yield break;
        }

        source.StopSound();
        source.gameObject.SetActive(false);
    }


    private bool IsClipPlaying(AudioClip clip)
    {
        for (int i = 0, count = m_SoundSourcePool.Count; i < count; ++i)
        {
            SoundSource source = m_SoundSourcePool[i];
            // Only active sources are busy, so inactive ones cannot be playing anything.
            if (!source.gameObject.activeInHierarchy)
            {
                continue;
            }

            // A null clip never counts as playing.
            if (clip != null && source.IsPlaying(clip))
            {
                return true;
            }
        }

        return false;
    }


    private SoundSource GetSoundSourceFromPool()
    {
        // Returns the first free source and marks it busy by activating it before handing it out.
        for (int i = 0, count = m_SoundSourcePool.Count; i < count; ++i)
        {
            SoundSource source = m_SoundSourcePool[i];
            if (source.gameObject.activeInHierarchy)
            {
                continue;
            }

            source.gameObject.SetActive(true);
            return source;
        }

        return null;
    }


    private void StopSound(AnimationEvent animEvent)
    {
        // A StopSound event with no object stops every busy source; an object that is not a clip
        // is ignored.
        if (animEvent.objectReferenceParameter == null)
        {
            StopAllSounds();

            return;
        }

        if (!(animEvent.objectReferenceParameter is AudioClip))
        {
            return;
        }

        AudioClip audioClip = animEvent.objectReferenceParameter as AudioClip;

        StopClip(audioClip);
    }


    /// <summary>
    /// Stops and frees only the first busy source playing the clip, and returns whether one was
    /// found.
    /// </summary>
    private bool StopClip(AudioClip clip)
    {
        for (int i = 0, count = m_SoundSourcePool.Count; i < count; ++i)
        {
            SoundSource source = m_SoundSourcePool[i];
            if (!source.gameObject.activeInHierarchy)
            {
                continue;
            }

            if (source.IsPlaying(clip))
            {
                source.StopSound();
                source.gameObject.SetActive(false);
                return true;
            }
        }

        return false;
    }


    /// <summary>
    /// Public, so code outside animation events can also free every busy source at once.
    /// </summary>
    public void StopAllSounds()
    {
        for (int i = 0, count = m_SoundSourcePool.Count; i < count; ++i)
        {
            SoundSource source = m_SoundSourcePool[i];
            if (!source.gameObject.activeInHierarchy)
            {
                continue;
            }
         
            source.StopSound();
            source.gameObject.SetActive(false);
        }
    }


    private void ShowHint(AnimationEvent animEvent)
    {
        int hintId = animEvent.intParameter;
        // intParameter is the hint id, which is shown at low priority.
        StaticHint.Instance.ShowHint(hintId, false, StaticHint.E_HintPriority.Low);
    }


    private void SetLightMap(AnimationEvent animEvent)
    {
        string LightMapsSetName = animEvent.stringParameter;
        LightMapSet lightMapSet = FindLightMapSet(LightMapsSetName);
        if (lightMapSet == null)
            return;

        // intParameter selects the light map, which is passed straight to
        // LightMapSet.SetAnimLightMap.
        int newMapIndex = animEvent.intParameter;
        lightMapSet.SetAnimLightMap(newMapIndex);
    }


    private void ResetLightMap(AnimationEvent animEvent)
    {
        string LightMapsSetName = animEvent.stringParameter;
        LightMapSet lightMapSet = FindLightMapSet(LightMapsSetName);
        if (lightMapSet == null)
            return;
        lightMapSet.ResetAnimationLightMap();
    }


    private LightMapSet FindLightMapSet(string name)
    {
        // Yields null when no child exists at "_LightMaps/<name>"; otherwise returns whatever
        // LightMapSet that child holds.
        Transform LightMapsSetTransform = m_Parent.Find(lightMapsRoot + name);

        if (LightMapsSetTransform != null)
            return LightMapsSetTransform.GetComponent<LightMapSet>();

        return null;
    }

    #endregion Lightmaps

    private void Log(string text)
    {
    }
    #region Particles

    /// <summary>
    /// Takes the child name directly as a string argument, and a missing particle system is
    /// ignored.
    /// </summary>
    private void PlayParticle(string particleName)
    {
        ParticleSystem particle = FindParticle(particleName);

        if (particle == null)
        {
            return;
        }

        // Passing true also plays child particle systems; Stop(true) below stops them the same
        // way.
        particle.Play(true);
    }


    private void StopParticle(string particleName)
    {
        ParticleSystem particle = FindParticle(particleName);

        if (particle == null)
        {
            return;
        }

        particle.Stop(true);
    }


    private ParticleSystem FindParticle(string particleName)
    {
        // Null when there is no child at "_Particles/<name>" or it has no ParticleSystem.
        Transform particleTransform = m_Parent.Find(particleRoot + particleName);

        return particleTransform != null ? particleTransform.GetComponent<ParticleSystem>() : null;
    }

    #endregion

    #endregion

    private void ShowRenderer(AnimationEvent animEvent)
    {
        // Searches this object's own children by name, not m_Parent; intParameter 0 hides the
        // renderer and any other value shows it.
        Transform transform = this.transform.FindChildByName(animEvent.stringParameter);
        Renderer component = transform != null ? transform.GetComponent<Renderer>() : null;
        if (component != null)
        {
            component.enabled = animEvent.intParameter == 0 ? false : true;
            
        }
    }
}
