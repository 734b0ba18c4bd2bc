using UnityEngine;

/// <summary>
/// Asked by a VirtualList for the row content at index; null gives no row.
/// </summary>
public delegate Transform ReqeustItem(int index);
