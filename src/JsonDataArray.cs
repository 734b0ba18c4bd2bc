using System.Collections;
using LitJson;

/// <summary>
/// What JsonUtils.GetArray returns: the items of a JSON array. Some callers take it as a
/// JsonData[] and some as a JsonData (an array node), so it converts to both; it can also be
/// walked with foreach. A missing or non-array value gives no items.
/// </summary>
public class JsonDataArray : IEnumerable
{
	readonly JsonData[] items;

	public JsonDataArray(JsonData[] items)
	{
		this.items = items ?? new JsonData[0];
	}

	public int Length
	{
		get { return items.Length; }
	}

	public JsonData this[int index]
	{
		get { return items[index]; }
	}

	public IEnumerator GetEnumerator()
	{
		return items.GetEnumerator();
	}

	public static implicit operator JsonData[](JsonDataArray array)
	{
		return array == null ? null : array.items;
	}

	public static implicit operator JsonData(JsonDataArray array)
	{
		if (array == null) return null;
		JsonData node = new JsonData();
		node.SetJsonType(JsonType.Array);
		for (int i = 0; i < array.items.Length; i++)
		{
			node.Add(array.items[i]);
		}
		return node;
	}
}
