/*
 * Base for a one-shot asynchronous action. Start enables it and runs the subclass start hook, and
 * the subclass later reports through EvActionSuccess or EvActionFailed. Both paths end in
 * ActionCompleted, which raises EventCompleted with the action itself.
 */
using System.Diagnostics;
using UnityEngine;


public abstract class IDSystemAction
{
    #region MEMBERS

    public IDEvent <IDSystemAction> EventCompleted;

    public static IDEvent <string> EventPrintLog;

    protected bool m_bEnabled;
    protected string m_strError = "Unknown";

    #endregion

    #region METHODS

    public bool IsEnabled
    {
        get { return m_bEnabled; }
    }

    public string ErrorDescription
    {
        get { return m_strError; }
    }

    public void Start()
    {
        // A second Start while enabled does nothing; the flag is cleared only by Stop, not by
        // success or failure.
        if (!m_bEnabled)
        {
            m_bEnabled = true;
            EvActionStarted();
        }
    }

    public void Stop()
    {
        m_bEnabled = false;
        // Cancelling goes through the failure path, so listeners still get EventCompleted, with
        // ErrorDescription set to "Canceled".
        ActionCanceled();
    }
    
    protected void EvActionStarted()
    {
        ActionStartedTypeSpecific();
    }

    protected abstract void ActionStartedTypeSpecific();

    protected void EvActionSuccess()
    {
        ActionSuccessTypeSpecific();
        ActionCompleted();
    }

    protected abstract void ActionSuccessTypeSpecific();

    protected void EvActionFailed(string strError)
    {
        // Set before the hook runs, so ActionFailedTypeSpecific and completion listeners can read
        // it.
        m_strError = strError;
        ActionFailedTypeSpecific(strError);
        ActionCompleted();
    }

    protected abstract void ActionFailedTypeSpecific(string strError);

    protected virtual void ActionCanceled()
    {
        m_strError = "Canceled";
        EvActionFailed(m_strError);
    }

    protected void ActionCompleted()
    {
        EventCompleted.FastInvoke(this);
    }

    public virtual void Dispose()
    {
        EventCompleted.Dispose();
    }

    [Conditional("DEBUG_SYSTEM_ACTIONS")]
    public void Log(string strLog)
    {
        UnityEngine.Debug.Log(base.GetType().Name + " -> " + strLog);
        EventPrintLog.FastInvoke(base.GetType().Name + " -> " + strLog);
    }

    #endregion
}
