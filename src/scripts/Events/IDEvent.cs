/*
 * Wraps one multicast delegate in small value types, one for each arity from zero to four
 * arguments, so callers can subscribe with + and -, check for listeners and fire the event.
 * Subscribing removes the handler before adding it, so no handler is ever listed twice. Firing
 * comes in two forms. FastInvoke calls the chain directly and lets any exception escape, which
 * stops the remaining handlers. SafeInvoke walks a snapshot of the handler list, skips handlers
 * whose target is null or a destroyed Unity object, and catches and logs each handler's exception
 * so the rest still run. Dispose drops every handler at once.
 */
using System;
using UnityEngine;
using System.Runtime.InteropServices;
using Object = UnityEngine.Object;

#region FOR DESKTOP & DEVICE
/// <summary>
/// This is a value type, so the operators change a copy and return it. A subscription only sticks
/// when the result is assigned back, as in ev += handler. Copying an IDEvent copies its current
/// handler chain, and later changes to one copy do not reach the other.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
public struct IDEvent
{
    // Actions //////////////////////////////////////////
    private event Action m_pEvent;

    // Has Listener ///////////////////////
    public bool HasListeners { get { return m_pEvent != null; } }

    // Operators Define ////////////////////
    public static IDEvent operator +(IDEvent ev1, Action ev2)
    {
        // Removing first makes subscribing idempotent. With [A] present, ev + A still gives [A],
        // not [A, A]. With [A, B] present, ev + A gives [B, A], so re-subscribing moves a handler
        // to the end of the call order. If A is absent, the removal does nothing.
        ev1.m_pEvent -= ev2;
        ev1.m_pEvent += ev2;
        return ev1;
    }

    /// <summary>
    /// Removing a handler that was never added leaves the chain unchanged. Removing the last one
    /// sets the chain to null, so HasListeners turns false.
    /// </summary>
    public static IDEvent operator -(IDEvent ev1, Action ev2)
    {
        ev1.m_pEvent -= ev2;
        return ev1;
    }
    //////////////////////////////////////////
    // Fast Safe Connection
    public void FastInvoke()
    {
        // Invoke Per Event
        FastInvokeEvent();
    }

    // Slow Safe Connection
    public void SafeInvoke()
    {
        // Invoke Per Event
        SafeInvokeEvent();
    }

    // Dispose
    public void Dispose()
    {
        // null
        m_pEvent = null;
    }

    // Safe Invoke Event
    private void SafeInvokeEvent()
    {
        // Is Not Null?
        if (m_pEvent != null)
        {
            // Interation
            Delegate[] coDelegates = m_pEvent.GetInvocationList();
            // GetInvocationList returns a snapshot array in subscription order. Handlers added or
            // removed while this loop runs do not change the current pass.
            for (int nIndex = 0; nIndex < coDelegates.Length; nIndex++)
            {
                // Each handler runs in its own try, so one failure is logged and the loop goes on.
                // A handler is called only when its Target is non-null and does not Equals(null).
                // UnityEngine.Object overrides equality so that a destroyed object reports equal
                // to null, which lets handlers on destroyed objects be skipped with a log line.
                // Handlers on static methods have no Target and also take the skip branch.
                // DynamicInvoke calls through reflection, so an exception a handler throws reaches
                // the catch wrapped in TargetInvocationException.
                try
                {
                    // Check
                    if (coDelegates[nIndex].Target != null && !coDelegates[nIndex].Target.Equals(null))
                    {
                        // Invoke
                        coDelegates[nIndex].DynamicInvoke();
                    }
                    else
                    {
                        // Condition
                        Debug.Log("Error Invoke -> " + m_pEvent.Method.Name + " -> Type = " + (coDelegates[nIndex].Target != null ? coDelegates[nIndex].Target.GetType().Name : "null") + " -> Target Equals Null!");
                    }
                }
                catch (System.Exception e)
                {
                    // print exception message
                    Debug.Log("Error Invoke -> " + m_pEvent.Method.Name + " -> Type = " + coDelegates[nIndex].Target.GetType().Name + " -> Exception = " + e.Message);
                }
            }
        }
    }

    // Fast Invoke Event
    private void FastInvokeEvent()
    {
        // Is Not Null
        if (m_pEvent != null)
        {
            // Invoke
            m_pEvent();
        }
    }
}
#endregion

#region FOR DESKTOP & DEVICE
/// <summary>
/// This is the one-argument form of the same wrapper. Subscription, the listener check and disposal
/// behave as in the parameterless IDEvent, and both invoke paths pass p1 unchanged to every
/// handler.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
public struct IDEvent<T>
{
    // Actions //////////////////////////////////////////
    private event Action<T> m_pEvent;

    // Has Listener ///////////////////////
    public bool HasListeners { get { return m_pEvent != null; } }

    // Operators Define ////////////////////
    public static IDEvent<T> operator +(IDEvent<T> ev1, Action<T> ev2)
    {
        // Remove-then-add keeps each Action<T> at most once in the chain. A handler subscribed
        // twice still runs once per invoke.
        ev1.m_pEvent -= ev2;
        ev1.m_pEvent += ev2;
        return ev1;
    }

    /// <summary>
    /// Unsubscribing an absent handler is a no-op, and the returned copy must be assigned back for
    /// the removal to take effect.
    /// </summary>
    public static IDEvent<T> operator -(IDEvent<T> ev1, Action<T> ev2)
    {
        ev1.m_pEvent -= ev2;
        return ev1;
    }
    //////////////////////////////////////////
    // Fast Safe Connection
    public void FastInvoke(T p1)
    {
        // Invoke Per Event
        FastInvokeEvent(p1);
    }

    // Slow Safe Connection
    public void SafeInvoke(T p1)
    {
        // Invoke Per Event
        SafeInvokeEvent(p1);
    }

    // Dispose
    public void Dispose()
    {
        // null
        m_pEvent = null;
    }

    // Safe Invoke Event
    private void SafeInvokeEvent(T p1)
    {
        // Is Not Null?
        if (m_pEvent != null)
        {
            // Interation
            Delegate[] coDelegates = m_pEvent.GetInvocationList();
            // Same snapshot loop as the parameterless form, with p1 handed to each handler that
            // passes the null and destroyed-target check.
            for (int nIndex = 0; nIndex < coDelegates.Length; nIndex++)
            {
                // DynamicInvoke takes its arguments as an object array, so a value-type T is boxed
                // on every call. Reflection plus boxing makes this path slower than the direct
                // call in FastInvoke.
                try
                {
                    // Check
                    if (coDelegates[nIndex].Target != null && !coDelegates[nIndex].Target.Equals(null))
                    {
                        // Invoke
                        coDelegates[nIndex].DynamicInvoke(p1);
                    }
                    else
                    {
                        // Condition
                        Debug.Log("Error Invoke -> " + m_pEvent.Method.Name + " -> Type = " + (coDelegates[nIndex].Target != null ? coDelegates[nIndex].Target.GetType().Name : "null") + " -> Target Equals Null!");
                    }
                }
                catch (System.Exception e)
                {
                    // print exception message
                    Debug.Log("Error Invoke -> " + m_pEvent.Method.Name + " -> Type = " + coDelegates[nIndex].Target.GetType().Name + " -> Exception = " + e.Message);
                }
            }
        }
    }

    // Fast Invoke Event
    private void FastInvokeEvent(T p1)
    {
        // Is Not Null
        if (m_pEvent != null)
        {
            // Invoke
            m_pEvent(p1);
        }
    }
}
#endregion

#region FOR DESKTOP & DEVICE
/// <summary>
/// This is the two-argument form. p1 and p2 reach each handler in that order through both invoke
/// paths.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
public struct IDEvent<T1, T2>
{
    // Actions //////////////////////////////////////////
    private event Action<T1, T2> m_pEvent;

    // Has Listener ///////////////////////
    public bool HasListeners { get { return m_pEvent != null; } }

    // Operators Define ////////////////////
    public static IDEvent<T1, T2> operator +(IDEvent<T1, T2> ev1, Action<T1, T2> ev2)
    {
        // Same duplicate guard as the other arities: removing before adding leaves at most one
        // copy of the handler.
        ev1.m_pEvent -= ev2;
        ev1.m_pEvent += ev2;
        return ev1;
    }

    /// <summary>
    /// Removing the last handler leaves the chain null, so HasListeners becomes false and both
    /// invoke methods do nothing.
    /// </summary>
    public static IDEvent<T1, T2> operator -(IDEvent<T1, T2> ev1, Action<T1, T2> ev2)
    {
        ev1.m_pEvent -= ev2;
        return ev1;
    }
    //////////////////////////////////////////
    // Fast Safe Connection
    public void FastInvoke(T1 p1, T2 p2)
    {
        // Invoke Per Event
        FastInvokeEvent(p1, p2);
    }

    // Slow Safe Connection
    public void SafeInvoke(T1 p1, T2 p2)
    {
        // Invoke Per Event
        SafeInvokeEvent(p1, p2);
    }

    // Dispose
    public void Dispose()
    {
        // null
        m_pEvent = null;
    }

    // Safe Invoke Event
    private void SafeInvokeEvent(T1 p1, T2 p2)
    {
        // Is Not Null?
        if (m_pEvent != null)
        {
            // Interation
            Delegate[] coDelegates = m_pEvent.GetInvocationList();
            for (int nIndex = 0; nIndex < coDelegates.Length; nIndex++)
            {
                // A throwing handler is logged here and the loop continues with the next one in
                // the snapshot.
                try
                {
                    // Check
                    if (coDelegates[nIndex].Target != null && !coDelegates[nIndex].Target.Equals(null))
                    {
                        // Invoke
                        coDelegates[nIndex].DynamicInvoke(p1, p2);
                    }
                    else
                    {
                        // Condition
                        Debug.Log("Error Invoke -> " + m_pEvent.Method.Name + " -> Type = " + (coDelegates[nIndex].Target != null ? coDelegates[nIndex].Target.GetType().Name : "null") + " -> Target Equals Null!");
                    }
                }
                catch (System.Exception e)
                {
                    // print exception message
                    Debug.Log("Error Invoke -> " + m_pEvent.Method.Name + " -> Type = " + coDelegates[nIndex].Target.GetType().Name + " -> Exception = " + e.Message);
                }
            }
        }
    }

    // Fast Invoke Event
    private void FastInvokeEvent(T1 p1, T2 p2)
    {
        // Is Not Null
        if (m_pEvent != null)
        {
            // Invoke
            m_pEvent(p1, p2);
        }
    }
}
#endregion

#region FOR DESKTOP & DEVICE
/// <summary>
/// This is the three-argument form; it keeps the same subscription rules and the same two invoke
/// paths.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
public struct IDEvent<T1, T2, T3>
{
    // Actions //////////////////////////////////////////
    private event Action<T1, T2, T3> m_pEvent;

    // Has Listener ///////////////////////
    public bool HasListeners { get { return m_pEvent != null; } }

    // Operators Define ////////////////////
    public static IDEvent<T1, T2, T3> operator +(IDEvent<T1, T2, T3> ev1, Action<T1, T2, T3> ev2)
    {
        // Re-adding an existing handler moves it to the end rather than duplicating it.
        ev1.m_pEvent -= ev2;
        ev1.m_pEvent += ev2;
        return ev1;
    }

    public static IDEvent<T1, T2, T3> operator -(IDEvent<T1, T2, T3> ev1, Action<T1, T2, T3> ev2)
    {
        ev1.m_pEvent -= ev2;
        return ev1;
    }
    //////////////////////////////////////////
    // Fast Safe Connection
    public void FastInvoke(T1 p1, T2 p2, T3 p3)
    {
        // Invoke Per Event
        FastInvokeEvent(p1, p2, p3);
    }

    // Slow Safe Connection
    public void SafeInvoke(T1 p1, T2 p2, T3 p3)
    {
        // Invoke Per Event
        SafeInvokeEvent(p1, p2, p3);
    }

    // Dispose
    public void Dispose()
    {
        // null
        m_pEvent = null;
    }

    // Safe Invoke Event
    private void SafeInvokeEvent(T1 p1, T2 p2, T3 p3)
    {
        // Is Not Null?
        if (m_pEvent != null)
        {
            // Interation
            Delegate[] coDelegates = m_pEvent.GetInvocationList();
            // Handlers run in subscription order, the same order FastInvoke uses.
            for (int nIndex = 0; nIndex < coDelegates.Length; nIndex++)
            {
                try
                {
                    // Check
                    if (coDelegates[nIndex].Target != null && !coDelegates[nIndex].Target.Equals(null))
                    {
                        // Invoke
                        coDelegates[nIndex].DynamicInvoke(p1, p2, p3);
                    }
                    else
                    {
                        // Condition
                        Debug.Log("Error Invoke -> " + m_pEvent.Method.Name + " -> Type = " + (coDelegates[nIndex].Target != null ? coDelegates[nIndex].Target.GetType().Name : "null") + " -> Target Equals Null!");
                    }
                }
                catch (System.Exception e)
                {
                    // print exception message
                    Debug.Log("Error Invoke -> " + m_pEvent.Method.Name + " -> Type = " + coDelegates[nIndex].Target.GetType().Name + " -> Exception = " + e.Message);
                }
            }
        }
    }

    // Fast Invoke Event
    private void FastInvokeEvent(T1 p1, T2 p2, T3 p3)
    {
        // Is Not Null
        if (m_pEvent != null)
        {
            // Invoke
            m_pEvent(p1, p2, p3);
        }
    }
}
#endregion

#region FOR DESKTOP & DEVICE
/// <summary>
/// This is the four-argument form, the largest arity provided; it keeps the same subscription rules
/// and invoke paths.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
public struct IDEvent<T1, T2, T3, T4>
{
    // Actions //////////////////////////////////////////
    private event Action<T1, T2, T3, T4> m_pEvent;

    // Has Listener ///////////////////////
    public bool HasListeners { get { return m_pEvent != null; } }

    // Operators Define ////////////////////
    public static IDEvent<T1, T2, T3, T4> operator +(IDEvent<T1, T2, T3, T4> ev1, Action<T1, T2, T3, T4> ev2)
    {
        // Remove then add, so each Action<T1, T2, T3, T4> appears at most once.
        ev1.m_pEvent -= ev2;
        ev1.m_pEvent += ev2;
        return ev1;
    }

    public static IDEvent<T1, T2, T3, T4> operator -(IDEvent<T1, T2, T3, T4> ev1, Action<T1, T2, T3, T4> ev2)
    {
        ev1.m_pEvent -= ev2;
        return ev1;
    }
    //////////////////////////////////////////
    // Fast Safe Connection
    public void FastInvoke(T1 p1, T2 p2, T3 p3, T4 p4)
    {
        // Invoke Per Event
        FastInvokeEvent(p1, p2, p3, p4);
    }

    // Slow Safe Connection
    public void SafeInvoke(T1 p1, T2 p2, T3 p3, T4 p4)
    {
        // Invoke Per Event
        SafeInvokeEvent(p1, p2, p3, p4);
    }

    // Dispose
    public void Dispose()
    {
        // null
        m_pEvent = null;
    }

    // Safe Invoke Event
    private void SafeInvokeEvent(T1 p1, T2 p2, T3 p3, T4 p4)
    {
        // Is Not Null?
        if (m_pEvent != null)
        {
            // Interation
            Delegate[] coDelegates = m_pEvent.GetInvocationList();
            for (int nIndex = 0; nIndex < coDelegates.Length; nIndex++)
            {
                // All four arguments are boxed into one object array for DynamicInvoke, and
                // failures are caught and logged for each handler.
                try
                {
                    // Check
                    if (coDelegates[nIndex].Target != null && !coDelegates[nIndex].Target.Equals(null))
                    {
                        // Invoke
                        coDelegates[nIndex].DynamicInvoke(p1, p2, p3, p4);
                    }
                    else
                    {
                        // Condition
                        Debug.Log("Error Invoke -> " + m_pEvent.Method.Name + " -> Type = " + (coDelegates[nIndex].Target != null ? coDelegates[nIndex].Target.GetType().Name : "null") + " -> Target Equals Null!");
                    }
                }
                catch (System.Exception e)
                {
                    // print exception message
                    Debug.Log("Error Invoke -> " + m_pEvent.Method.Name + " -> Type = " + coDelegates[nIndex].Target.GetType().Name + " -> Exception = " + e.Message);
                }
            }
        }
    }

    // Fast Invoke Event
    private void FastInvokeEvent(T1 p1, T2 p2, T3 p3, T4 p4)
    {
        // Is Not Null
        if (m_pEvent != null)
        {
            // Invoke
            m_pEvent(p1, p2, p3, p4);
        }
    }
}
#endregion
