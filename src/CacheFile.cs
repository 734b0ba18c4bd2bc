using System.Collections;
using System.IO;
using LitJson;
using UnityEngine;

/// <summary>
/// Fetches a JSON file from a URL and keeps a copy in the data folder; when the fetch fails the
/// kept copy is used. The object ends itself once the request is done.
/// </summary>
public class CacheFile : MonoBehaviour
{
    public JsonData data;
    string url;
    string path;

    public void Init(string name, string url, string extra)
    {
        this.url = url + extra;
        path = Path.Combine(Application.persistentDataPath, name + ".json");
    }

    public IEnumerator Request()
    {
        WWW www = new WWW(url);
        yield return www;
        string text = null;
        if (string.IsNullOrEmpty(www.error))
        {
            text = www.text;
            File.WriteAllText(path, text);
        }
        else if (File.Exists(path))
        {
            text = File.ReadAllText(path);
        }
        data = string.IsNullOrEmpty(text) ? null : JsonMapper.ToObject(text);
        Destroy(gameObject);
    }
}
