/*
 * Shows an image fetched from a URL on this object's renderer and reports taps on it through
 * Plugin_Qin. ReShow starts a coroutine that waits for the WWW request to finish, fires the "a1"
 * animator trigger, then puts the downloaded texture on the material.
 */
using pelvavio.game;
using UnityEngine;
using System.Collections;


public class Announcement : MonoBehaviour
{
    public Animator a;
    public static bool isShowInsert = false;

    private static Announcement sInstance = null;
    public GameObject png;
    public static int adcont = 0;
    void Start()
    {

    }

    public static Announcement Instance
    {
        get{
            if (sInstance == null)
            {
                // The scene is searched only while nothing is cached, so later reads reuse the
                // component found the first time.
                sInstance = FindObjectOfType(typeof(Announcement)) as Announcement;
            }
            return sInstance;
        }
    }

	// Update is called once per frame
    void Update()
    {

    }
    public void ShowAdPNG()
    {

    }
    public void OnMouseDown()
    {
        Plugin_Qin.Instance.UploadClick();
    }
    public void ReShow(string url)
    {
        StartCoroutine(ShowAd(url));
    }
    IEnumerator ShowAd(string url)
    {
        WWW www = new WWW(url);
        yield return www;
        a.SetTrigger("a1");
        GetComponent<Renderer>().material.mainTexture = www.texture;
        yield return (null);
    }
}
