/*
 * Component that deactivates its own GameObject in Awake; Start and OnDestroy do nothing.
 */
using UnityEngine;

public class SocialClub : MonoBehaviour {
    void Awake() {
        gameObject.SetActive(false);
    }

    void Start() {

    }

    private void OnDestroy() {
        
    }

}
