// Stand-in for 2D Toolkit's UI system (tk2d can't be had here): the UI manager, UI time, UI items with
// their events and messages, item controls, scrollable areas and scrollbars. There is no touch screen:
// the host's finger presses an item (Press) and lifts it (Release), as tk2dUIManager does on a touch.
using System;
using UnityEngine;

public class tk2dUIManager : MonoBehaviour
{
	static tk2dUIManager s_instance;

	// While false, no touch reaches any item.
	public bool InputEnabled = true;

	public static tk2dUIManager Instance
	{
		get
		{
			if (s_instance == null) s_instance = FindObjectOfType<tk2dUIManager>();
			if (s_instance == null) s_instance = new GameObject("tk2dUIManager").AddComponent<tk2dUIManager>();
			return s_instance;
		}
	}

	void Awake() { if (s_instance == null) s_instance = this; }
}

public static class tk2dUITime
{
	// The frame's time unscaled, so that the UI moves while the game is paused.
	public static float deltaTime { get { return Time.unscaledDeltaTime; } }
}

public class tk2dUIItem : MonoBehaviour
{
	// A click also sends its method name, if one is given, to sendMessageTarget, with this item.
	[SerializeField] GameObject _sendMessageTarget;
	public string SendMessageOnClickMethodName = string.Empty;

	// What the editor's collider fitting leaves out and takes in besides the item's own meshes.
	public Transform[] editorIgnoreBounds = new Transform[0];
	public Transform[] editorExtraBounds = new Transform[0];

	public event Action OnDown, OnUp, OnRelease;

	public GameObject sendMessageTarget { get { return _sendMessageTarget; } set { _sendMessageTarget = value; } }
	public bool IsPressed { get; private set; }

	public void Press()
	{
		IsPressed = true;
		if (OnDown != null) OnDown();
	}

	// The finger lifts over the item: up, then click, then release.
	public void Release()
	{
		if (!IsPressed) return;
		IsPressed = false;
		if (OnUp != null) OnUp();
		if (sendMessageTarget != null && !string.IsNullOrEmpty(SendMessageOnClickMethodName)) sendMessageTarget.SendMessage(SendMessageOnClickMethodName, this, SendMessageOptions.RequireReceiver);
		if (OnRelease != null) OnRelease();
	}

	public void SimulateClick()
	{
		Press();
		Release();
	}

	void OnDisable() { IsPressed = false; }
}

public class tk2dUIBaseItemControl : MonoBehaviour
{
	public tk2dUIItem uiItem;
}

public class tk2dUIScrollbar : MonoBehaviour
{
	public float scrollBarLength = 1f;
	public float thumbLength = 0.1f;
	public float Value;
}

// Content in contentContainer scrolls along one axis: Value 0 shows its start, 1 its end.
public class tk2dUIScrollableArea : MonoBehaviour
{
	public enum Axes { XAxis, YAxis }

	public Axes scrollAxes = Axes.YAxis;
	public GameObject contentContainer;
	public tk2dUIScrollbar scrollBar;
	[SerializeField] float contentLength = 1f, visibleAreaLength = 1f;
	float m_value;

	public event Action<tk2dUIScrollableArea> OnScroll;

	public float ContentLength { get { return contentLength; } set { contentLength = value; Place(); } }
	public float VisibleAreaLength { get { return visibleAreaLength; } set { visibleAreaLength = value; Place(); } }

	public float Value
	{
		get { return m_value; }
		set
		{
			SetScrollPercentWithoutEvent(value);
			if (OnScroll != null) OnScroll(this);
		}
	}

	public void SetScrollPercentWithoutEvent(float percent)
	{
		m_value = Mathf.Clamp01(percent);
		if (scrollBar != null) scrollBar.Value = m_value;
		Place();
	}

	// Content above the visible length moves up (or left) by Value of what doesn't fit.
	void Place()
	{
		if (contentContainer == null) return;
		float offset = m_value * Mathf.Max(0f, contentLength - visibleAreaLength);
		Vector3 p = contentContainer.transform.localPosition;
		if (scrollAxes == Axes.YAxis) p.y = offset;
		else p.x = -offset;
		contentContainer.transform.localPosition = p;
	}

	// The length along the scroll axis of the meshes under contentContainer, in its own space.
	public float MeasureContentLength()
	{
		bool any = false;
		var b = new Bounds();
		Matrix4x4 toContent = contentContainer.transform.worldToLocalMatrix;
		foreach (MeshFilter mf in contentContainer.GetComponentsInChildren<MeshFilter>())
		{
			if (mf.sharedMesh == null) continue;
			foreach (Vector3 v in mf.sharedMesh.vertices)
			{
				Vector3 p = toContent.MultiplyPoint(mf.transform.TransformPoint(v));
				if (!any) b = new Bounds(p, Vector3.zero);
				else b.Encapsulate(p);
				any = true;
			}
		}
		return scrollAxes == Axes.YAxis ? b.size.y : b.size.x;
	}
}
