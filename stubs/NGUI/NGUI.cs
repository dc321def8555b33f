// Stand-in for the NGUI widget library: widgets, buttons, toggles, progress bars and sliders,
// tables and tweens, with only the members the game calls. Clicks and slides come from the start
// program; nothing is drawn. Compiled into the game's assembly, as Unity compiles plugin sources.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>A call wired in the scene. A method of a MonoBehaviour is also kept, as NGUI keeps it,
/// as its target and name, so that a copy of a prefab calls the method of its own copy.</summary>
[System.Serializable]
public class EventDelegate
{
	public delegate void Callback();
	readonly Callback m_callback;
	[SerializeField] MonoBehaviour m_target;
	[SerializeField] string m_method;
	EventDelegate() { }
	public EventDelegate(Callback callback) { m_callback = callback; m_target = callback.Target as MonoBehaviour; m_method = callback.Method.Name; }
	public static void Add(List<EventDelegate> list, Callback callback) { list.Add(new EventDelegate(callback)); }
	public static void Execute(List<EventDelegate> list)
	{
		foreach (EventDelegate d in list.ToArray())
			(d.m_callback ?? (Callback)System.Delegate.CreateDelegate(typeof(Callback), d.m_target, d.m_method))();
	}
	/// <summary>Runs the list with the sender as its widget's static current.</summary>
	public static void Execute<T>(List<EventDelegate> list, ref T current, T sender)
	{
		T old = current;
		current = sender;
		Execute(list);
		current = old;
	}
}

public class UIWidgetContainer : MonoBehaviour { }

public class UIWidget : UIWidgetContainer
{
	public Color color = Color.white;
	public int depth;
	public float alpha { get { return color.a; } set { color.a = value; } }
}

public class UISprite : UIWidget
{
	public string spriteName = "";
}

public class UILabel : UIWidget
{
	public string text = "";
}

public class UIButtonColor : UIWidgetContainer
{
	public enum State { Normal, Hover, Pressed, Disabled }
	public State state { get; private set; }
	public void SetState(State s, bool instant) { state = s; }
}

public class UIButton : UIButtonColor
{
	public static UIButton current;
	public List<EventDelegate> onClick = new List<EventDelegate>();

	void OnClick()
	{
		EventDelegate.Execute(onClick, ref current, this);
	}
}

public class UIToggle : UIWidgetContainer
{
	public static UIToggle current;
	/// <summary>Toggles sharing a group above 0 act as radio buttons.</summary>
	public int group;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	[SerializeField] bool m_value;

	public bool value
	{
		get { return m_value; }
		set
		{
			if (m_value == value) return;
			m_value = value;
			if (value && group != 0)
				foreach (UIToggle t in FindObjectsOfType<UIToggle>())
					if (t != this && t.group == group) t.value = false;
			EventDelegate.Execute(onChange, ref current, this);
		}
	}

	void OnClick()
	{
		if (group == 0 || !value) value = !value;
	}
}

public class UIProgressBar : UIWidgetContainer
{
	public static UIProgressBar current;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	[SerializeField] float m_value = 1f;

	public float value
	{
		get { return m_value; }
		set
		{
			value = Mathf.Clamp01(value);
			if (m_value == value) return;
			m_value = value;
			EventDelegate.Execute(onChange, ref current, this);
		}
	}
}

public class UISlider : UIProgressBar { }

public class UITable : UIWidgetContainer
{
	/// <summary>Cells per row; 0 puts every child in one row.</summary>
	public int columns;
	public Vector2 padding;
	public Vector2 cellSize = Vector2.one;

	/// <summary>Lays the children out in name order, row by row, downward.</summary>
	public void Reposition()
	{
		List<Transform> children = new List<Transform>();
		for (int i = 0; i < transform.childCount; i++) children.Add(transform.GetChild(i));
		int n = 0;
		foreach (Transform t in children.OrderBy(c => c.name, System.StringComparer.Ordinal))
		{
			int col = columns > 0 ? n % columns : n, row = columns > 0 ? n / columns : 0;
			t.localPosition = new Vector3(col * (cellSize.x + padding.x), -row * (cellSize.y + padding.y), t.localPosition.z);
			n++;
		}
	}
}

public static class NGUITools
{
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = Object.Instantiate(prefab) as GameObject;
		go.name = prefab.name;
		go.transform.SetParent(parent.transform, false);
		go.layer = parent.layer;
		return go;
	}
}

/// <summary>A tween runs from its start to its end over duration seconds (unscaled by pause), then
/// calls what is wired to onFinished.</summary>
public abstract class UITweener : MonoBehaviour
{
	public static UITweener current;
	public float duration = 1f;
	public List<EventDelegate> onFinished = new List<EventDelegate>();
	[SerializeField] float m_factor;
	[SerializeField] bool m_forward = true;

	public float tweenFactor { get { return m_factor; } }
	public bool direction { get { return m_forward; } }

	public void ResetToBeginning()
	{
		m_factor = m_forward ? 0f : 1f;
		Sample(m_factor);
	}
	public void Play() { Play(true); }
	public void Play(bool forward)
	{
		m_forward = forward;
		enabled = true;
	}
	public void PlayForward() { Play(true); }
	public void PlayReverse() { Play(false); }

	void Update()
	{
		float step = duration > 0f ? Time.fixedDeltaTime / duration : 1f;
		m_factor = Mathf.Clamp01(m_factor + (m_forward ? step : -step));
		Sample(m_factor);
		if (m_forward ? m_factor >= 1f : m_factor <= 0f)
		{
			enabled = false;
			EventDelegate.Execute(onFinished, ref current, this);
		}
	}

	protected abstract void Sample(float factor);
}

public class TweenAlpha : UITweener
{
	public float from = 1f, to = 1f;
	protected override void Sample(float f)
	{
		UIWidget w = GetComponent<UIWidget>();
		if (w != null) w.alpha = Mathf.Lerp(from, to, f);
	}

	public static TweenAlpha Begin(GameObject go, float duration, float alpha)
	{
		TweenAlpha t = go.GetComponent<TweenAlpha>() ?? go.AddComponent<TweenAlpha>();
		UIWidget w = go.GetComponent<UIWidget>();
		t.from = w != null ? w.alpha : 1f;
		t.to = alpha;
		t.duration = duration;
		t.Play(true);
		t.ResetToBeginning();
		return t;
	}
}

public class TweenPosition : UITweener
{
	public Vector3 from, to;
	protected override void Sample(float f) { transform.localPosition = Vector3.Lerp(from, to, f); }
}

public class TweenColor : UITweener
{
	public Color from = Color.white, to = Color.white;
	protected override void Sample(float f)
	{
		UIWidget w = GetComponent<UIWidget>();
		if (w != null) w.color = Color.Lerp(from, to, f);
	}
}
