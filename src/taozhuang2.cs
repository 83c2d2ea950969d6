using UnityEngine;

public class taozhuang2 : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnMouseUp(){//关闭颜料窗口
		// Deactivating the parent hides this button along with the window.
		transform.parent.GetComponent<Transform>().gameObject.SetActive(false);
	}
}
