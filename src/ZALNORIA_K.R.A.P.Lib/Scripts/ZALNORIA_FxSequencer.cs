/*
 * Runs an inspector-built list of effect actions one after another, each after its own delay,
 * using Unity's Invoke so that every ExecuteAction call schedules the next step itself.
 * m_nActionIndex tracks the current step. An action's _Loops count repeats it before moving on,
 * and a ProceedWithChance step can end the run early. ResetSequence restarts from the first
 * action, or defers the restart if it is called while a step is running. A restart raises
 * EventSequenceLaunched, and running past the last step raises EventSequenceFinished. Stop, called
 * directly or from two global exit events, halts the sequencer for good.
 */
using System;
using UnityEngine;

#pragma warning disable CS0109
public class ZALNORIA_FxSequencer : MonoBehaviour
{
    public enum FxSequencerActions
    {
        ParticleSystemEmit,     // / Emits particles from a given particle system component.
        ParticleSystemPlay,     // / Plays back a Particle system.,
        AudioPlay,	            // / Plays back an Audio Source component.,
        GameObjectActivation,   // / Activates/Deactivates a game object.,
        SendMessage,	        // / Sends a message to a gameObject.,
        SetParent,	            // / Attaches a Transform to another.,
        PlayAnimation,	        // / Plays Back an Animation component.  ,
        SetAnimatorState,	    // / Fires a State of an Animator Component.  ,
        ParticleSystemStop,	    // / Stops emissions of Particle Systems.  ,
        SetRotation,		    // / Rotates an Object to a specified rotation.  ,
        EnableScript, 		    // / Enables a given script or disables it.  ,
        SetAnimatorTrigger,	    // / Sets an Animator trigger parameter.  ,
        SetAnimatorBool,	    // / Sets an Animator bool parameter.  ,
        ProceedWithChance,      // / Generates a random number and serves as a probability check for the next actions to execute. 
        EnableAnimator          // / Enables or disables an Animator component.
    }

    /// <summary>
    /// One step of the sequence; which fields matter depends on _ActionType, and the others are
    /// ignored for that step.
    /// </summary>
    [Serializable]
    public class ActionData
    {
        public FxSequencerActions _ActionType;
        public AudioSource _AudioSource;
        public ParticleSystem _ParticleSystem;
        public GameObject _GameObject;
        public GameObject _NewParent;
        /// <summary>
        /// Method name delivered by the SendMessage action.
        /// </summary>
        public string _Message;
        public string _AnimationName;
        public string _MessageTargetTag;
        public string _AnimatorState;
        /// <summary>
        /// Parameter name used by both SetAnimatorTrigger and SetAnimatorBool.
        /// </summary>
        public string _AnimatorTrigger;
        /// <summary>
        /// No entries sends no argument, one sends that float, and two or more send the whole array
        /// as a single argument.
        /// </summary>
        public float[] _MessageParameters;
        /// <summary>
        /// A value of 1 with a non-empty _MessageTargetTag makes SendMessage look the target up by
        /// tag on each run and store it in _GameObject.
        /// </summary>
        public int _MessageTargetReference;
        public int _ParticlesToEmit;
        /// <summary>
        /// For GameObjectActivation and EnableScript, 0 turns on, 1 turns off and any other value
        /// toggles; in GameObjectActivation, 3 destroys the object instead.
        /// </summary>
        public int _ActivationType;
        /// <summary>
        /// Extra repeats of this step before advancing, so 2 runs it three times. The count is
        /// decremented in place, so once it reaches 0 a later restart runs the step only once.
        /// </summary>
        public int _Loops;
        /// <summary>
        /// 0 means false and any other value means true, for SetAnimatorBool and EnableAnimator.
        /// </summary>
        public int _AnimatorBool = 1;
        /// <summary>
        /// Compared against a roll of 0 to 99; for example, 30 continues on rolls 0 through 30 (31
        /// in 100), 0 continues only on a roll of 0, and 99 or more always continues.
        /// </summary>
        public int _ProceedProbability;
        /// <summary>
        /// Delay in seconds before this step runs, counted from the previous step; for the first
        /// step it is counted from Start or ResetSequence.
        /// </summary>
        public float _Time, _AnimationCrossFadeTime;
        public Vector3 _Rotation;
        public MonoBehaviour _Script;
        /// <summary>
        /// Volume is picked in this range and then scaled by GameSettings.SfxVolume; pitch is
        /// picked in its own range without scaling.
        /// </summary>
        public float _AudioVolumeMin = 0.5f;
        public float _AudioVolumeMax = 1.0f;
        public float _AudioPitchMin = 1.0f;
        public float _AudioPitchMax = 1.0f;

        public ActionData()
        {
        }

        /// <summary>
        /// Copies the fields one by one. _MessageParameters gets a new array, so editing the copy's
        /// values leaves the source untouched, while component and object references are shared.
        /// </summary>
        public ActionData(ActionData source)
        {
            this._ActionType = source._ActionType;
            this._AudioSource = source._AudioSource;
            this._ParticleSystem = source._ParticleSystem;
            this._GameObject = source._GameObject;
            this._NewParent = source._NewParent;
            this._Time = source._Time;
            this._Message = source._Message;
            this._AnimationName = source._AnimationName;
            this._MessageTargetReference = source._MessageTargetReference;
            this._MessageTargetTag = source._MessageTargetTag;
            this._AnimatorState = source._AnimatorState;
            if(source._MessageParameters != null)
            {
                this._MessageParameters = new float[source._MessageParameters.Length];
                for(int i = 0; i < this._MessageParameters.Length; i++)
                {
                    this._MessageParameters[i] = source._MessageParameters[i];
                }
            }
            this._ParticlesToEmit = source._ParticlesToEmit;
            this._AudioVolumeMin = source._AudioVolumeMin;
            this._AudioVolumeMax = source._AudioVolumeMax;
            this._AudioPitchMin = source._AudioPitchMin;
            this._AudioPitchMax = source._AudioPitchMax;
            this._AnimationCrossFadeTime = source._AnimationCrossFadeTime;
            this._ActivationType = source._ActivationType;
            this._Loops = source._Loops;
            this._AnimatorBool = source._AnimatorBool;
            this._ProceedProbability = source._ProceedProbability;
        }
    }

    public ActionData[] _Actions;
    /// <summary>
    /// When true, the global next and quit events do not stop this sequencer.
    /// </summary>
    public bool _IgnoreExitEvent = false;
    public bool _PlayOnAwake = true;

    /// <summary>
    /// Raised only by restarts through ResetSequence, not by the automatic start in Start.
    /// </summary>
    public event System.Action EventSequenceLaunched;
    
    public event System.Action EventSequenceFinished;

    /// <summary>
    /// Index of the step that will run next.
    /// </summary>
    private int m_nActionIndex;
    /// <summary>
    /// Restart request that is held until the currently running step finishes.
    /// </summary>
    private bool m_ResetSequence;
    /// <summary>
    /// Set only by Stop and cleared nowhere in this class, so a stopped sequencer ignores
    /// ResetSequence and any ExecuteAction call.
    /// </summary>
    private bool m_Stopped;

    private void Awake()
    {
        // These are static events, so they are unsubscribed in OnDestroy, which keeps them from
        // calling into a destroyed sequencer.
        ButtonGamePanelCollect.EventBtnNextPressed += EvBtnNextPressed;
        DialogConsolePauseMenu.EventQuitStage += EvBtnNextPressed;
    }

    private void OnDestroy()
    {
        ButtonGamePanelCollect.EventBtnNextPressed -= EvBtnNextPressed;
        DialogConsolePauseMenu.EventQuitStage -= EvBtnNextPressed;
    }

    private void EvBtnNextPressed()
    {
        if (!_IgnoreExitEvent) Stop();
    }

    // Use this for initialization
    private void Start ()
    {
        // Only the first step is scheduled here, and each ExecuteAction call schedules the next.
        // With _PlayOnAwake off, nothing runs until ResetSequence is called.
        if(_PlayOnAwake)
        {
            if(_Actions.Length > 0) Invoke("ExecuteAction", _Actions[0]._Time);
        }	
	}
    
    public void Stop()
    {
        // CancelInvoke drops any scheduled step, and disabling marks the sequencer idle.
        CancelInvoke();
        enabled = false;
        m_Stopped = true;
    }

    public void ResetSequence()
    {
        if(m_Stopped) return;
        // Being enabled, or having an Invoke pending, means a run is in progress.
        if(enabled || IsInvoking())
        {
            // A step is waiting out its delay, so the run is cancelled and restarted at step 0
            // right away.
            if(IsInvoking())
            {
                CancelInvoke();
                m_nActionIndex = 0;
                Invoke("ExecuteAction", _Actions[0]._Time);
                if (EventSequenceLaunched != null) EventSequenceLaunched();
            }
            else
            {
                // The sequencer is enabled but nothing is scheduled, for example while a running
                // step calls back into this method, so ExecuteAction restarts the run after the
                // current step.
                m_ResetSequence = true;
            }
        }
        else
        {
            // Idle, either because the run finished or because a chance check stopped it, so start
            // again from step 0.
            m_nActionIndex = 0;
            Invoke("ExecuteAction", _Actions[0]._Time);
            if (EventSequenceLaunched != null) EventSequenceLaunched();
        }
    }

    private void ExecuteAction()
    {
        if (m_Stopped) return;
        // Reached only if a call arrives after the index has passed the end; it logs and does
        // nothing.
        if(m_nActionIndex >= _Actions.Length)
        {
            Debug.LogError("Sequencer.ActionIndex out of range. (" + m_nActionIndex.ToString() + ") " + gameObject.name);
            return;
        }
        // Marks the sequencer as running, which ResetSequence reads.
        enabled = true;
        switch(_Actions[m_nActionIndex]._ActionType)
        {
            case FxSequencerActions.AudioPlay:
                if(_Actions[m_nActionIndex]._AudioSource != null)
                {
                    // For example, a range of 0.5 to 1.0 with SfxVolume 0.8 gives a volume between
                    // 0.4 and 0.8.
                    _Actions[m_nActionIndex]._AudioSource.volume = UnityEngine.Random.Range(_Actions[m_nActionIndex]._AudioVolumeMin, _Actions[m_nActionIndex]._AudioVolumeMax) * GameSettings.SfxVolume;
                    _Actions[m_nActionIndex]._AudioSource.pitch = UnityEngine.Random.Range(_Actions[m_nActionIndex]._AudioPitchMin, _Actions[m_nActionIndex]._AudioPitchMax);
                    _Actions[m_nActionIndex]._AudioSource.Play();
                }
                break;
            case FxSequencerActions.ParticleSystemEmit:
                if(_Actions[m_nActionIndex]._ParticleSystem != null)
                {
                    _Actions[m_nActionIndex]._ParticleSystem.Emit(_Actions[m_nActionIndex]._ParticlesToEmit);
                }
                break;
            case FxSequencerActions.ParticleSystemPlay:
                if(_Actions[m_nActionIndex]._ParticleSystem != null)
                {
                    _Actions[m_nActionIndex]._ParticleSystem.Play();
                }
                break;
            case FxSequencerActions.GameObjectActivation:
                if(_Actions[m_nActionIndex]._GameObject == null) break;
                if(_Actions[m_nActionIndex]._ActivationType == 3)
                {
                    Destroy(_Actions[m_nActionIndex]._GameObject);
                }
                else
                {
                    // 0 activates the object, 1 deactivates it, and other values flip its
                    // activeSelf.
                    _Actions[m_nActionIndex]._GameObject.SetActive(_Actions[m_nActionIndex]._ActivationType == 0 ? true : (_Actions[m_nActionIndex]._ActivationType == 1 ? false : !(_Actions[m_nActionIndex]._GameObject.activeSelf)));
                }
                break;
            case FxSequencerActions.SendMessage:
                if(_Actions[m_nActionIndex]._MessageTargetReference == 1 && _Actions[m_nActionIndex]._MessageTargetTag != string.Empty)
                {
                    // The found object replaces _GameObject, so it stays the target if the tag
                    // lookup later finds nothing.
                    _Actions[m_nActionIndex]._GameObject = GameObject.FindWithTag(_Actions[m_nActionIndex]._MessageTargetTag);
                }
                if(_Actions[m_nActionIndex]._GameObject == null) break;
                if(_Actions[m_nActionIndex]._MessageParameters.Length == 0)
                {
                    _Actions[m_nActionIndex]._GameObject.SendMessage(_Actions[m_nActionIndex]._Message, SendMessageOptions.DontRequireReceiver);
                }
                else if(_Actions[m_nActionIndex]._MessageParameters.Length == 1)
                {
                    _Actions[m_nActionIndex]._GameObject.SendMessage(_Actions[m_nActionIndex]._Message, _Actions[m_nActionIndex]._MessageParameters[0], SendMessageOptions.DontRequireReceiver);
                }
                else
                {
                    _Actions[m_nActionIndex]._GameObject.SendMessage(_Actions[m_nActionIndex]._Message, _Actions[m_nActionIndex]._MessageParameters, SendMessageOptions.DontRequireReceiver);
                }
                break;
            case FxSequencerActions.SetParent:
                if(_Actions[m_nActionIndex]._GameObject == null) break;
                if(_Actions[m_nActionIndex]._NewParent == null)
                    _Actions[m_nActionIndex]._GameObject.transform.parent = null;
                else
                    _Actions[m_nActionIndex]._GameObject.transform.parent = _Actions[m_nActionIndex]._NewParent.transform;
                break;
            case FxSequencerActions.PlayAnimation:
                if(_Actions[m_nActionIndex]._GameObject == null) break;
                // An empty name plays the default clip; a named clip cross-fades when the fade
                // time is above 0 and otherwise plays directly.
                if(_Actions[m_nActionIndex]._AnimationName == string.Empty)
                    _Actions[m_nActionIndex]._GameObject.GetComponent<Animation>().Play();
                else
                {
                    if(_Actions[m_nActionIndex]._AnimationCrossFadeTime > 0)
                        _Actions[m_nActionIndex]._GameObject.GetComponent<Animation>().CrossFade(_Actions[m_nActionIndex]._AnimationName, _Actions[m_nActionIndex]._AnimationCrossFadeTime);
                    else
                        _Actions[m_nActionIndex]._GameObject.GetComponent<Animation>().Play(_Actions[m_nActionIndex]._AnimationName);
                }
                break;
            case FxSequencerActions.SetAnimatorState:
                if(_Actions[m_nActionIndex]._GameObject == null) break;
                _Actions[m_nActionIndex]._GameObject.GetComponent<Animator>().Play(_Actions[m_nActionIndex]._AnimatorState);
                break;
            case FxSequencerActions.ParticleSystemStop:
                {
                    _Actions[m_nActionIndex]._ParticleSystem.Stop();
                }
                break;
            case FxSequencerActions.SetRotation:
                if(_Actions[m_nActionIndex]._GameObject == null) break;
                // Euler angles in degrees, applied relative to the parent.
                _Actions[m_nActionIndex]._GameObject.transform.localRotation = Quaternion.Euler(_Actions[m_nActionIndex]._Rotation);
                break;
            case FxSequencerActions.EnableScript:
                if(_Actions[m_nActionIndex] != null && _Actions[m_nActionIndex]._Script != null)
                {
                    _Actions[m_nActionIndex]._Script.enabled = _Actions[m_nActionIndex]._ActivationType == 0 ? true : (_Actions[m_nActionIndex]._ActivationType == 1 ? false : !(_Actions[m_nActionIndex]._Script.enabled));
                }
                break;
            case FxSequencerActions.SetAnimatorTrigger:
                if(_Actions[m_nActionIndex]._GameObject == null) break;
                _Actions[m_nActionIndex]._GameObject.GetComponent<Animator>().SetTrigger(_Actions[m_nActionIndex]._AnimatorTrigger);
                break;
            case FxSequencerActions.SetAnimatorBool:
                if(_Actions[m_nActionIndex]._GameObject == null) break;
                _Actions[m_nActionIndex]._GameObject.GetComponent<Animator>().SetBool(_Actions[m_nActionIndex]._AnimatorTrigger, _Actions[m_nActionIndex]._AnimatorBool == 0 ? false : true);
                break;
            case FxSequencerActions.ProceedWithChance:
                // A failed check ends the run here without EventSequenceFinished. The index stays
                // on this step, and being disabled lets a later ResetSequence start again from
                // step 0.
                if(UnityEngine.Random.Range(0, 100) > _Actions[m_nActionIndex]._ProceedProbability)
                {
                    CancelInvoke();
                    enabled = false;
                    return;
                }
                break;
            case FxSequencerActions.EnableAnimator:
                if(_Actions[m_nActionIndex]._GameObject == null) break;
                _Actions[m_nActionIndex]._GameObject.GetComponent<Animator>().enabled = _Actions[m_nActionIndex]._AnimatorBool == 0 ? false : true;
                break;
        }
        // Deferred restart: the run jumps back to step 0 and skips any remaining steps and loops.
        if(m_ResetSequence)
        {
            m_ResetSequence = false;
            m_nActionIndex = 0;
            CancelInvoke();
            Invoke("ExecuteAction", _Actions[m_nActionIndex]._Time);
            if (EventSequenceLaunched != null) EventSequenceLaunched();
        }
        else
        {
            // A step with loops left stays current and runs again after its own _Time.
            if(_Actions[m_nActionIndex]._Loops == 0) m_nActionIndex ++;
            else _Actions[m_nActionIndex]._Loops--;
            if(m_nActionIndex < _Actions.Length)
            {
                // Clears any pending call so that at most one ExecuteAction stays scheduled.
                CancelInvoke();
                // A zero delay runs the next step at once in the same call chain; for example,
                // delays of 0.5, 0 and 1.0 run the first two steps together, then the third one
                // second later.
                if(_Actions[m_nActionIndex]._Time == 0)
                {
                    ExecuteAction();
                }
                else
                {
                    Invoke("ExecuteAction", _Actions[m_nActionIndex]._Time);
                }
            }
            else
            {
                // The event fires before the sequencer is disabled, so its handlers still see the
                // sequencer as enabled.
                if (EventSequenceFinished != null) EventSequenceFinished();
                enabled = false;
            }
        }
    }
}
