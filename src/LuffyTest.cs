/*
 * Scratch tests of Unity behaviour. Start downloads an image, checks its Content-Type header and
 * shows PNG or JPEG data directly on image; other formats are saved to disk before they are
 * decoded. The other methods run only when something calls them, since none of them has a Unity
 * message name.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class LuffyTest : MonoBehaviour
{
    public Text text;
    public Image image;
    public List<int> test;

	IEnumerator Start ()
    {
        WWW www = new WWW("http://q.qlogo.cn/qqapp/YOUR_APP_ID/YOUR_USER_OPENID/100");

        yield return www;

        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.LogError(www.error);
        }
        else
        {
            string contentType = www.responseHeaders["CONTENT-TYPE"];
            
            // A header of image/png splits into image and png. A header without a slash leaves a
            // single element, and contents[1] then throws.
            string[] contents = contentType.Split('/');

            if (contents[0] == "image")
            {
                if (contents[1].ToLower() == "png" || contents[1].ToLower() == "jpeg")
                {
                    Texture2D t = www.texture;
                    Sprite s = null;
                    if (t != null)
                    {
                        s = Sprite.Create(t, new Rect(0, 0, t.width, t.height), new Vector2(0.5f, 0.5f));
                    }

                    if (s != null)
                    {
                        image.sprite = s;
                    }
                }
                else
                {
                    // Formats other than PNG and JPEG are written under
                    // persistentDataPath/Resources, and the texture is loaded from the downloaded
                    // bytes (Resources.Load reads only assets built into the game).
                    string fileName = "Image_2222131";
                    string directory = Application.persistentDataPath + "/Resources/";
                    if (!System.IO.Directory.Exists(directory))
                    {
                        System.IO.Directory.CreateDirectory(directory);
                    }
                    // For image/gif the file becomes Image_2222131.gif under
                    // persistentDataPath/Resources/.
                    string filePath = directory + fileName + "." + contents[1].ToLower();
                    System.IO.File.WriteAllBytes(filePath, www.bytes);
                    
                    // The 2x2 size is only a starting size; LoadImage resizes the texture to the
                    // decoded image when it can read the bytes.
                    Texture2D t = new Texture2D(2, 2);
                    t.LoadImage(www.bytes);
                    Sprite s = null;
                    if (t != null)
                    {
                        s = Sprite.Create(t, new Rect(0, 0, t.width, t.height), new Vector2(0.5f, 0.5f));
                    }

                    if (s != null)
                    {
                        image.sprite = s;
                    }
                }
                

            }
        }
	}

    /// <summary>
    /// Shared by Test9 and Test10. When both start together, one logs and holds busy for 3 seconds
    /// while the other polls each frame, then logs in its turn.
    /// </summary>
    bool busy;



    IEnumerator Test9()
    {
        while (busy)
        {
            yield return 0;
        }

        busy = true;

        Debug.Log(9);

        yield return new WaitForSeconds(3);

        busy = false;
    }

    IEnumerator Test10()
    {
        while (busy)
        {
            yield return 0;
        }

        busy = true;

        Debug.Log(10);

        yield return new WaitForSeconds(3);

        busy = false;
    }

    void Test8()
    {
        for (int i = 0; i < text.text.Length; i ++)
        {
            Debug.Log((int)text.text[i]);
        }
    }

    IEnumerator Test7()
    {
        // Destroy takes effect at the end of the frame, and Unity stops this object's coroutines
        // with it, so the log after the yield is not reached.
        Destroy(gameObject);

        yield return 0;
        
        Debug.Log(transform.localPosition);
    }

    IEnumerator Test6()
    {
        while (true)
        {
            yield return null;
        }
    }

    IEnumerator Test5()
    {
        yield return new WaitForSeconds(1);
        Debug.Log(6);
    }


    void Test4()
    {
        float a = 0.2573077f;
        float b = 0.2423077f;

        Debug.Log(b + 0.015f);
        // Compares exact float equality against Mathf.Approximately for the same sum; a - c prints
        // any rounding residue.
        Debug.Log(a == b + 0.015f);

        float c = b + 0.015f;
        Debug.Log(a == c);
        Debug.Log(a - c);

        Debug.Log(Mathf.Approximately(a, c));
    }

    void Test3()
    {
        Vector2 size = ScreenAdaptive.GetResolution();
        Debug.Log(size);

        // This is a point at the screen centre, 4 units in front of the camera.
        Vector3 worldPoint = Global.camera.cameraComponent.ScreenToWorldPoint(new Vector3(size.x * 0.5f, size.y * 0.5f, 4));
        Debug.Log(worldPoint.ToString("F4"));

        // 加一个立方块到camera上，法线方向跟camera一致
        GameObject go = GameObject.Find("Cube");
        // Parenting without keeping the world position and then setting the world position leaves
        // the cube's offset from the camera in localPosition.
        go.transform.SetParent(Global.camera.transform, false);
        go.transform.position = worldPoint;
        Debug.Log(go.transform.localPosition.ToString("F4"));
    }

    void Update2()
    {
        long total = 0;
        // A busy loop summing 0 to 99,999,999 (4,999,999,950,000,000, which fits in a long)
        // stretches one frame before its deltaTime is logged.
        for (long i = 0; i  < 100000000; i++)
        {
            total += i;
        }

        Debug.Log(Time.frameCount + " " + "Update1:" + Time.deltaTime);
    }

    void FixedUpdate2()
    {
        Debug.Log(Time.frameCount + " " + "Update2:" + Time.fixedDeltaTime);
    }

    void Test1()
    {
        float a = 55;
        float answer = 0;

        // 20 次方程
        for(int i = 0; i < 20; i ++)
        {
            // Converges on 0.3 * 55 / 0.7, about 23.571; the first steps give 16.5, 21.45 and
            // 22.935.
            answer = (answer + a) * 0.3f;

            Debug.Log("Current: " + answer);
        }
    }

    IEnumerator Test2()
    {
        yield return new WaitForSeconds(3);

        // Measures load plus instantiate time in real seconds. After 10 more seconds the copy is
        // destroyed and a garbage collection is forced.
        float startTime = Time.realtimeSinceStartup;
        GameObject prefab = Resources.Load<GameObject>("Prefabs/UI/UI_Build");
        GameObject go = GameObject.Instantiate(prefab);
        go.transform.SetParent(GameObject.Find("Canvas").transform);

        Debug.Log("Time1:" + (Time.realtimeSinceStartup - startTime));

        yield return new WaitForSeconds(10);

        GameObject.Destroy(go);
        go = null;
        System.GC.Collect();
    }
}
