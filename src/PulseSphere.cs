/*
 * A damage volume that follows the object given to SetParent each frame and deactivates itself
 * once that object is gone. For each physics step that it overlaps a Player-tagged collider, that
 * player loses one health. Overlapping a NugBuddy costs the shared NugBuddy one health.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PulseSphere : MonoBehaviour {
    private GameObject parent;

	public bool isMeteor;

    public int damage = 1;

    private IEnumerator damagePlayer;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
        if (parent) {
            transform.position = parent.transform.position;
        }
        else {
            gameObject.SetActive(false);
        }
	}

    public void SetParent(GameObject p) {
        parent = p;
    }

    void OnTriggerStay(Collider other) {
        if (other.tag == "Player") {
            PlayersManagementSystem.instance.GetPlayerManager(other.GetComponent<PlayerController>().playerNum).LoseHealth(1, null);
        }
        else if (other.gameObject.GetComponent<NugBuddy>()) {
            NugBuddy.Get.LoseHealth(1);
        }
    }

}
