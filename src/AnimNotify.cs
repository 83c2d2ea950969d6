/*
 * Turns Animator float parameters into sound and particle cues. Each Notification watches the
 * float named by its Name, treats values at or above 0.5 as "in", plays SoundIn and Particle on
 * entering, and plays a fade plus SoundOut on leaving. The component finds its Model upward, takes
 * the Animator from Model.RootObject, and polls every notification each frame while that Animator
 * is enabled. Each notification's sound holder is created on Game.ModelPostChange for this Model
 * and destroyed on ModelPreChange for it and in OnDestroy, so cues only sound between those
 * events.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class AnimNotify : MonoBehaviour
{
    #region Sub-classes

    [Serializable]
    public class Notification
    {
        #region Private constants

        /// <summary>
        /// For example, 0.49 reads as out and 0.5 as in.
        /// </summary>
        private const float Threshold = 0.5f;

        #endregion

        #region Public variables

        public string Name;
        public AudioClip SoundIn;
        public bool SoundInLoop;
        /// <summary>
        /// Name of a second Animator float whose value becomes the pitch while SoundIn plays.
        /// </summary>
        public string SoundInPitchCurveName;
        public AudioClip SoundOut;
        public bool ParticleLoop;
        public ParticleSystem Particle;

        #endregion

        #region Private variables

        // State of the binary variable controling the notification
        private bool BinaryState;
        /// <summary>
        /// Holder object for Sound, created by Init and destroyed by Release.
        /// </summary>
        private GameObject gameObject;

        private SoundSource Sound;

        #endregion

        #region Properties

        public bool isIn
        {
            get { return BinaryState; }
        }

        public bool isOut
        {
            get { return !BinaryState; }
        }

        #endregion

        #region Public methods

        public void Init(GameObject parent)
        {
            // Each Init builds a new holder named "snd: " + Name with its own SoundSource at the
            // current sound volume, and subscribes to volume changes; Release undoes both.
            gameObject = new GameObject("snd: " + Name);
            Sound = gameObject.AddComponent<SoundSource>();
            Options.Instance.OptionsChanged += OptionsChanged;
            Sound.SetGlobalVolume(Options.Instance.VolumeSound);
        }


        public void Release()
        {
            // Before Init, or after an earlier Release, removing the handler does nothing and the
            // holder check skips Destroy.
            if (Options.Instance != null)
            {
                Options.Instance.OptionsChanged -= OptionsChanged;
            }
            if (gameObject != null)
            {
                UnityEngine.Object.Destroy(gameObject);
            }
        }

        private void OptionsChanged(Options options)
        {
            Sound.SetGlobalVolume(options.VolumeSound);
        }


        // Update the notification
        public void Update(Animator animator)
        {
            // An Animator with no layers has nothing to read, so the parameter check and pitch
            // update are skipped.
            if (animator.layerCount == 0)
            {
                return;
            }
            ProcessMecanimParameter(animator);

            UpdatePitch(animator);
        }


        #endregion

        #region Private methods

        // Set animator variable
        private void ProcessMecanimParameter(Animator animator)
        {
            bool newBinaryState = animator.GetFloat(Name) >= Threshold;

            // Only an edge fires a cue. BinaryState starts false, so a first value below 0.5
            // signals nothing, while a first value at or above it signals in. Edges before Init
            // still update BinaryState, but the signal methods return early, so those cues are
            // lost.
            if (BinaryState == newBinaryState)
            {
                return;
            }

            BinaryState = newBinaryState;

            if (isIn)
            {
                SignalIn();
            }
            else if (isOut)
            {
                SignalOut();
            }
        }


        private void KeepSoundsPlaying(Animator animator)
        {
        }


        /// Curve driven sound pitch
        private void UpdatePitch(Animator animator)
        {
            // Pitch follows the named float only while Sound is playing SoundIn.
            if (Sound != null && !string.IsNullOrEmpty(SoundInPitchCurveName) && Sound.IsPlaying(SoundIn))
            {
                Sound.pitch = animator.GetFloat(SoundInPitchCurveName);
            }
        }


        #endregion

        #region Public methods

        public void SignalIn()
        {
            // Sound is null before Init, and in Unity it compares equal to null once Release has
            // destroyed its object.
            if (Sound == null)
            {
                return;
            }

            // A SoundIn that is already playing is left running; otherwise whatever the source
            // plays is cut first.
            if (!Sound.IsPlaying(SoundIn))
            {
                Sound.StopSound();
                Sound.PlaySound(SoundIn, SoundInLoop);
            }

            if (Particle != null)
            {
                Particle.loop = ParticleLoop;
                Particle.Play(true);
            }
        }
               

        public void SignalOut()
        {
            if (Sound == null)
            {
                return;
            }

            // If we are coming out of an loop, do a fadeout before playing sound out
            if (Sound.isLooped || SoundOut)
            {
                Sound.FadeOutSound(0.2f);
            }
            Sound.PlaySound(SoundOut, false);

            if (Particle != null && Particle.isPlaying)
            {
                Particle.Stop();
            }
        }


        public void StopSound(float fadeOutTime = 0)
        {
            if (Sound)
            {
                Sound.FadeOutSound(fadeOutTime);
            }
        }


        #endregion
    }

    #endregion

    #region Public variables   

    public List<Notification> Notifications;
    #endregion

    #region Private variables

    private Animator Animator;
    private Model Model;

    #endregion

    #region Unity methods

    private void Start()
    {
        Model = gameObject.GetFirstComponentUpward<Model>();
        // Start assumes a Model is found upward and that its RootObject carries an Animator.
        Animator = Model.RootObject.GetComponent<Animator>();

        Model.AnimParamChanged += OnAnimParamChanged;
        Game.Instance.ModelPreChange += OnModelPreChange;
        Game.Instance.ModelPostChange += OnModelPostChange;
    }


    private void OnDestroy()
    {
        if (Model != null)
        {
            Model.AnimParamChanged -= OnAnimParamChanged;
        }
        if (Game.Instance != null)
        {
            Game.Instance.ModelPreChange -= OnModelPreChange;
            Game.Instance.ModelPostChange -= OnModelPostChange;
        }
        // Releases even if no ModelPostChange ever ran for this Model.
        ReleaseNotifications();
    }


    #endregion

    #region Private methods

    private void InitNotifications()
    {
        for (int i = 0; i < Notifications.Count; i++)
        {
            Notifications[i].Init(this.gameObject);
        }
    }


    private void ReleaseNotifications()
    {
        for (int i = 0; i < Notifications.Count; i++)
        {
            Notifications[i].Release();
        }
    }


    private void Update()
    {
        // A disabled Animator pauses all polling, so edges during that time are seen only once it
        // is enabled again.
        if (!Animator.enabled)
        {
            return;
        }

        UpdateNotifications();
    }


    private void UpdateNotifications()
    {
        for (int i = 0; i < Notifications.Count; i++)
        {
            Notifications[i].Update(Animator);
        }
    }


    private void OnAnimParamChanged(AnimParam param, bool stateChanged)
    {
    }


    private void OnModelPreChange(Model oldModel, Model newModel)
    {
        // Reacts only when this component's own Model is replaced; a later post-change back to it
        // builds fresh holders through InitNotifications.
        if (oldModel == Model)
        {
            ReleaseNotifications();
        }
    }


    private void OnModelPostChange(Model newModel)
    {
        if (newModel == Model)
        {
            InitNotifications();
        }
    }


    #endregion
}
