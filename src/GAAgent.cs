using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The analytics agent. The analytics service can't be had here, so the events sent are kept in
/// order and logged. Kept across scene loads.
/// </summary>
public class GAAgent : MonoSingleton<GAAgent>
{
	public struct GAEvent
	{
		public string category;
		public string action;
		public string label;
		public long value;
	}

	private List<GAEvent> m_sentEvents = new List<GAEvent>();

	protected override void init()
	{
		DontDestroyOnLoad(gameObject);
	}

	public List<GAEvent> SentEvents
	{
		get { return m_sentEvents; }
	}

	public void sendEvent(string _category, string _action, string _label, long _value)
	{
		m_sentEvents.Add(new GAEvent { category = _category, action = _action, label = _label, value = _value });
		Debug.Log(string.Format("GA event: {0} / {1} / {2} / {3}", _category, _action, _label, _value));
	}
}
