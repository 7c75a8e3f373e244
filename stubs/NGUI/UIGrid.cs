// Stands in for NGUI's UIGrid: lays out its children in rows or columns of fixed-size cells.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : UIWidgetContainer
{
	public enum Arrangement { Horizontal, Vertical }

	public Arrangement arrangement = Arrangement.Horizontal;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	// Cells per row (Horizontal) or per column (Vertical); 0 = no wrapping.
	public int maxPerLine = 0;
	public bool hideInactive = true;
	public bool sortByName = false;
	public bool repositionNow = false;

	void Start() { Reposition(); }

	void Update()
	{
		if (repositionNow) { repositionNow = false; Reposition(); }
	}

	// The children that take a cell, in sibling order (or by name).
	public List<Transform> GetChildList()
	{
		List<Transform> l = new List<Transform>();
		Transform t = transform;
		for (int i = 0; i < t.childCount; ++i)
		{
			Transform c = t.GetChild(i);
			if (!hideInactive || c.gameObject.activeSelf) l.Add(c);
		}
		if (sortByName) l.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
		return l;
	}

	public void Reposition()
	{
		List<Transform> l = GetChildList();
		for (int i = 0; i < l.Count; ++i)
		{
			int line = maxPerLine > 0 ? i / maxPerLine : 0;
			int pos = maxPerLine > 0 ? i % maxPerLine : i;
			int x = arrangement == Arrangement.Horizontal ? pos : line;
			int y = arrangement == Arrangement.Horizontal ? line : pos;
			Vector3 p = l[i].localPosition;
			l[i].localPosition = new Vector3(x * cellWidth, -y * cellHeight, p.z);
		}
	}
}
