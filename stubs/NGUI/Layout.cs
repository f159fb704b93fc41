// Replaces NGUI 2.x layout (UIGrid, UITable, UIDraggablePanel); written from the game's calls.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public enum Arrangement { Horizontal, Vertical }

	public Arrangement arrangement = Arrangement.Horizontal;
	public int maxPerLine;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool sorted;
	public bool repositionNow;

	bool mStarted;

	protected void Start () { mStarted = true; Reposition(); }

	protected void Update ()
	{
		if (repositionNow) { repositionNow = false; Reposition(); }
	}

	// Active children in order (by name when sorted), one cell each.
	public void Reposition ()
	{
		if (!mStarted) { repositionNow = true; return; }
		int x = 0, y = 0;
		var hijos = NGUITools.ActiveChildren(transform);
		foreach (Transform t in sorted ? hijos.OrderBy(c => c.name, System.StringComparer.Ordinal).ToList() : hijos)
		{
			float depth = t.localPosition.z;
			t.localPosition = (arrangement == Arrangement.Horizontal)
				? new Vector3(cellWidth * x, -cellHeight * y, depth)
				: new Vector3(cellWidth * y, -cellHeight * x, depth);
			if (++x >= maxPerLine && maxPerLine > 0) { x = 0; ++y; }
		}
	}
}

public class UITable : MonoBehaviour
{
	public enum Direction { Down, Up }

	public int columns;
	public Direction direction = Direction.Down;
	public Vector2 padding = Vector2.zero;
	public bool repositionNow;

	bool mStarted;

	protected void Start () { mStarted = true; Reposition(); }

	protected void LateUpdate ()
	{
		if (repositionNow) { repositionNow = false; Reposition(); }
	}

	// Active children in order, each sized by the widgets it holds; `columns` per row (0: one row), padding around each.
	public void Reposition ()
	{
		if (!mStarted) { repositionNow = true; return; }
		float xOffset = 0f, yOffset = 0f, rowHeight = 0f;
		int x = 0;
		foreach (Transform t in NGUITools.ActiveChildren(transform))
		{
			Vector3 min, max;
			WidgetBounds(t, out min, out max);
			Vector3 pos = t.localPosition;
			pos.x = xOffset + padding.x - min.x;
			pos.y = (direction == Direction.Down) ? -yOffset - padding.y - max.y : yOffset + padding.y - min.y;
			t.localPosition = pos;
			xOffset += max.x - min.x + padding.x * 2f;
			rowHeight = Mathf.Max(rowHeight, max.y - min.y + padding.y * 2f);
			if (++x >= columns && columns > 0) { x = 0; xOffset = 0f; yOffset += rowHeight; rowHeight = 0f; }
		}
	}

	// Bounds of the widgets under t in t's space; a widget covers its unit quad (NGUI 2 sizes widgets by scale).
	static void WidgetBounds (Transform t, out Vector3 min, out Vector3 max)
	{
		min = max = Vector3.zero;
		bool any = false;
		foreach (UIWidget w in t.GetComponentsInChildren<UIWidget>())
		{
			foreach (Vector3 corner in new[] { new Vector3(-0.5f, -0.5f, 0f), new Vector3(0.5f, 0.5f, 0f) })
			{
				Vector3 p = t.InverseTransformPoint(w.transform.TransformPoint(corner));
				if (!any) { min = max = p; any = true; continue; }
				min = new Vector3(Mathf.Min(min.x, p.x), Mathf.Min(min.y, p.y), 0f);
				max = new Vector3(Mathf.Max(max.x, p.x), Mathf.Max(max.y, p.y), 0f);
			}
		}
	}
}

public class UIDraggablePanel : IgnoreTimeScale
{
	public Vector3 scale = Vector3.one;

	UIPanel mPanel;
	Vector3 mStartPosition;
	bool mHasStart;

	public UIPanel panel { get { if (mPanel == null) mPanel = GetComponent<UIPanel>(); return mPanel; } }

	protected void Awake ()
	{
		mStartPosition = transform.localPosition;
		mHasStart = true;
	}

	// Moves the panel and shifts its clip range the other way, so the contents scroll.
	public void MoveRelative (Vector3 relative)
	{
		transform.localPosition = transform.localPosition + relative;
		if (panel == null) return;
		Vector4 cr = panel.clipRange;
		cr.x -= relative.x;
		cr.y -= relative.y;
		panel.clipRange = cr;
	}

	// Back to the position the panel had when it woke (the top of its contents).
	public void ResetPosition ()
	{
		if (!mHasStart) Awake();
		MoveRelative(mStartPosition - transform.localPosition);
	}
}
