/*
 * Keeps a list of timed events keyed by category and name, and starts analytics by instantiating
 * the Managers/GAv3 prefab from Resources. A timed LogEvent call resets the stored time of a
 * matching entry to Time.time or appends a new entry; calls with isTimed false do nothing.
 * EndTimedEvent looks up the same key, sets its time to Time.time and logs a warning when nothing
 * matches. Entries are never removed from the list.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class IDAnalyticsManagerGoogle : IDAnalyticsManager
{
	private class TimedEvent
	{
		/// <summary>
		/// _Time holds the Time.time of the last start or end for this key; label and value are
		/// only filled by the dictionary overload.
		/// </summary>
		public string _Category = string.Empty;
		public string _Name = string.Empty;
		public float _Time = 0f;
		public string _Label = string.Empty;
		public long _Value = 0;

		public TimedEvent(string strCategory, string strName, float fTime)
		{
			_Category = strCategory;
			_Name = strName;
			_Time = fTime;
		}

		public TimedEvent(string strCategory, string strName, float fTime, string strLabel, long lValue)
		{
			_Category = strCategory;
			_Name = strName;
			_Time = fTime;
			_Label = strLabel;
			_Value = lValue;
		}
	}

	private List<TimedEvent> m_vTimedEvents = new List<TimedEvent>();

	public IDAnalyticsManagerGoogle()
	{
	}

	protected override void Awake()
	{
		base.Awake();
	}

	public override void Init()
	{
		UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Managers/GAv3"));
	}

	public override void LogEvent(string strEventCategory, string strEventName, bool isTimed)
	{
		if (isTimed)
		{
			bool bFound = false;
			for (int i=0; i<m_vTimedEvents.Count; i++)
			{
				// A new entry is only appended when no entry matches, so each category and name
				// pair appears at most once.
				if (m_vTimedEvents[i]._Category == strEventCategory && m_vTimedEvents[i]._Name == strEventName)
				{
					m_vTimedEvents[i]._Time = Time.time;
					bFound = true;
					break;
				}
			}

			if (!bFound)
			{
				m_vTimedEvents.Add(new TimedEvent(strEventCategory, strEventName, Time.time));
			}
		}
	}

	public override void LogEvent(string strEventCategory, string strEventName, Dictionary<string, string> parameters, bool isTimed)
	{
		if (isTimed)
		{
			bool bFound = false;
			for (int i=0; i<m_vTimedEvents.Count; i++)
			{
				if (m_vTimedEvents[i]._Category == strEventCategory && m_vTimedEvents[i]._Name == strEventName)
				{
					m_vTimedEvents[i]._Time = Time.time;
					bFound = true;
					break;
				}
			}
			
			if (!bFound)
			{
				// Label and Value are read only when the entry is created; restarting an existing
				// key keeps its first label and value. Convert.ToInt64 turns "12" into 12 and
				// throws FormatException on non-numeric text.
				m_vTimedEvents.Add(new TimedEvent(strEventCategory, strEventName, Time.time, (parameters.ContainsKey ("Label")) ? parameters["Label"] : string.Empty, (parameters.ContainsKey ("Value")) ? Convert.ToInt64(parameters["Value"]) : 0));
			}
		}
	}

	public override void EndTimedEvent(string strEventCategory, string strEventName)
	{
		bool bFound = false;
		for (int i=0; i<m_vTimedEvents.Count; i++)
		{
			if (m_vTimedEvents[i]._Category == strEventCategory && m_vTimedEvents[i]._Name == strEventName)
			{
				// The entry stays in the list, so a later timed LogEvent with the same key finds
				// and restarts it.
				m_vTimedEvents[i]._Time = Time.time;

				bFound = true;
				break;
			}
		}

		if (!bFound)
		{
			Debug.LogWarning ("IDAnalyticsManagerGoogle -> Did not fint event Category = " + strEventCategory + " -> Name = " + strEventName);
		}
	}

	/// <summary>
	/// Finds the entry and updates its time the same way as the two-argument overload.
	/// </summary>
	public override void EndTimedEvent(string strEventCategory, string strEventName, Dictionary<string, string> parameters)
	{
		bool bFound = false;
		for (int i=0; i<m_vTimedEvents.Count; i++)
		{
			if (m_vTimedEvents[i]._Category == strEventCategory && m_vTimedEvents[i]._Name == strEventName)
			{
				m_vTimedEvents[i]._Time = Time.time;

				bFound = true;
				break;
			}
		}

		if (!bFound)
		{
			Debug.LogWarning ("IDAnalyticsManagerGoogle -> Did not find event for Category = " + strEventCategory + " -> Name = " + strEventName);
		}
	}

	public override void LogScreen(string strScreenName)
	{
	}
}
