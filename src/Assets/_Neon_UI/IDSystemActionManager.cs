/*
 * Runs queued IDSystemAction objects one at a time, starting only the action at index 0. When that
 * action's EventCompleted fires, the manager forwards the event, removes and disposes the action,
 * and starts the next. Adding null or an action already queued has no effect.
 */
using System;
using System.Diagnostics;
using UnityEngine;
using System.Collections.Generic;

public class IDSystemActionManager
{   
    #region MEMBERS

    public IDEvent <IDSystemAction> EventActionCompleted;
    public static IDEvent <string> EventPrintLog;

    protected List <IDSystemAction> m_vSystemActions = new List<IDSystemAction>();

    #endregion

    #region METHODS

    public void StartAction(IDSystemAction pAction)
    {
        AddAction(pAction);
    }

    public void StopAction(IDSystemAction pAction)
    {
        // For a queued action, stopping raises its EventCompleted, so it is removed and the next
        // one started.
        if(pAction != null)
            pAction.Stop();
    }

    protected void RemoveAction(IDSystemAction pAction)
    {
        if (pAction != null)
        {
            if (m_vSystemActions.Contains(pAction))
                m_vSystemActions.Remove(pAction);

            pAction.Dispose();

            if(m_vSystemActions.Count > 0 && !m_vSystemActions[0].IsEnabled)
                m_vSystemActions[0].Start();
        }
    }

    protected void AddAction(IDSystemAction pAction)
    {
        if (pAction != null && !m_vSystemActions.Contains(pAction))
        {
            m_vSystemActions.Add(pAction);

            pAction.EventCompleted += EvActionCompleted;

            // Index 0 is checked rather than the new action, so an action added behind a running
            // one waits its turn.
            if(!m_vSystemActions[0].IsEnabled)
                m_vSystemActions[0].Start();
        }
    }

    protected void EvActionCompleted(IDSystemAction pAction)
    {
        EventActionCompleted.FastInvoke(pAction);
        RemoveAction(pAction);
    }

    public void Dispose()
    {
        for (int i = 0; i < m_vSystemActions.Count; ++i)
            m_vSystemActions[i].Dispose();

        m_vSystemActions.Clear();
    }

    [Conditional("DEBUG_SYSTEM_ACTIONS")]
    public void Log(string strLog)
    {
        UnityEngine.Debug.Log(GetType().Name + " -> " + strLog);
        EventPrintLog.FastInvoke(GetType().Name + " -> " + strLog);
    }

    #endregion
}
