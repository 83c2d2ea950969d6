/*
 * Publishes the album through a static Instance, starts it hidden, and shows or hides it through
 * Show.
 */
using UnityEngine;
using System.Xml.Serialization;
using UnityEngine.UI;

public class PhotoAlbum : MonoBehaviour {

  public static PhotoAlbum Instance { get; private set; }

  void Awake()
  {
    // The last album to run Awake overwrites Instance.
    Instance = this;
    this.gameObject.SetActive(false);
  }

  void Start () {
  }

  void OnDestroy() {
  }

  public void Show(bool show)
  {
    this.gameObject.SetActive(show);

    if (show){
    }
  }
}
