/*
 * Maps an outer key to an inner dictionary; reading an absent outer key through the indexer adds
 * an empty one.
 */
using System.Collections.Generic;

public class MultiKeyDictionary<T1, T2, T3> : Dictionary<T1, Dictionary<T2, T3>> {
	public MultiKeyDictionary() {
	}

	public new Dictionary<T2, T3> this[T1 key] {
		get {
			if (!this.ContainsKey(key)) {
				this.Add(key, new Dictionary<T2, T3>());
			}
			Dictionary<T2, T3> value;
			this.TryGetValue(key, out value);
			return value;
		}
	}

	/// <summary>
	/// Checks both keys without adding an inner dictionary.
	/// </summary>
	public bool ContainsKey(T1 key1, T2 key2) {
		Dictionary<T2, T3> dict;
		this.TryGetValue(key1, out dict);
		if (dict == null) {
			return false;
		}
		return dict.ContainsKey(key2);
	}
}
