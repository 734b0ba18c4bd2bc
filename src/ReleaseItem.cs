using UnityEngine;

/// <summary>
/// Called by a VirtualList when it no longer shows the row content at index.
/// </summary>
public delegate void ReleaseItem(Transform item, int index);
