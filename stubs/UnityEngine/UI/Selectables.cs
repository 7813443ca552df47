// Stand-in for Unity's UI toggle and dropdown (UnityEngine.UI) and its events (UnityEngine.Events) (the
// engine can't be had here): a toggle and a dropdown that keep their values; a dropdown's pick raises
// onValueChanged, as a finger's choice does. Nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction<T0>(T0 arg0);

	public class UnityEvent<T0>
	{
		readonly List<UnityAction<T0>> m_listeners = new List<UnityAction<T0>>();

		public void AddListener(UnityAction<T0> call) { m_listeners.Add(call); }

		public void Invoke(T0 arg0)
		{
			foreach (var call in m_listeners.ToArray()) call(arg0);
		}
	}
}

namespace UnityEngine.UI
{
	public class Toggle : MonoBehaviour
	{
		public bool isOn { get; set; }
	}

	public class Dropdown : MonoBehaviour
	{
		public class OptionData
		{
			public string text;
			public OptionData(string text) { this.text = text; }
		}

		public List<OptionData> options = new List<OptionData>();
		public Events.UnityEvent<int> onValueChanged = new Events.UnityEvent<int>();
		int m_value;

		// The picked option's index; a new pick raises onValueChanged.
		public int value
		{
			get { return m_value; }
			set
			{
				value = Mathf.Clamp(value, 0, Mathf.Max(0, options.Count - 1));
				if (value == m_value) return;
				m_value = value;
				onValueChanged.Invoke(value);
			}
		}

		public void AddOptions(List<string> options)
		{
			foreach (string option in options) this.options.Add(new OptionData(option));
		}
	}
}
