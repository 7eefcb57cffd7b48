/*
 * Runs a loot chest that pops out with a random impulse, is dragged sideways toward nearby players
 * while airborne, and opens when a player touches it or Smash is called. Initialize starts
 * waitGrab, which blocks pickup until the chest has touched something. Open reparents the chest
 * under the camera's loot fly spot, turns off its physics, sends a notification chosen by the
 * object name and starts Fly. Fly eases the chest into that spot, then returns it to the pool or
 * destroys it. Deactivate undoes the changes Open and Fly made.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DralaVia.Pooling;

public class LootPickupObj : MonoBehaviour, iPoolable
{
    bool hasCollided = false;
    bool canSmash = false;
    private bool canGo = true;
    private bool canFly = true;
    /// <summary>
    /// Saved in Initialize so Deactivate can move the chest back from under the fly spot.
    /// </summary>
    private Transform poolingParent;
    private Vector3 dirToPlayer;
    /// <summary>
    /// Fly shrinks the chest to a third of unit scale, so Deactivate restores this value taken in
    /// Awake.
    /// </summary>
    private Vector3 startingScale;

	// Use this for initialization
	void Awake () 
    {
        startingScale = transform.localScale;
	}

    public void Initialize()
    {
        canGo = true;
        canFly = true;
        hasCollided = false;
        canSmash = false;
        poolingParent = transform.parent;
        // X and Z are random in -3..0, giving x and z forces of -2025..0 and an upward force of
        // 1350.
        GetComponent<Rigidbody>().AddForce(new Vector3(Random.Range(-3f, 0f), 2f, Random.Range(-3f, 0f)) * 675);
        // waitGrab sets canGo to false at once, so the pull and the pickup wait until it ends.
        StartCoroutine(waitGrab());
    }

    public void Deactivate()
    {
        transform.SetParent(poolingParent);
        GetComponent<Rigidbody>().useGravity = true;
        GetComponent<BoxCollider>().enabled = true;
        transform.localScale = startingScale;
    }

    // Update is called once per frame
    void Update()
    {
        if (canGo)
        {
            // The chest is only pulled while higher than 1. Every player within 3 units adds a
            // flat 300 push, so two nearby players both pull.
            if (transform.position.y > 1)
            {
                for (int i = 0; i < PlayersManagementSystem.instance.playerCount; i++)
                {
                    if (Vector3.Distance(PlayersManagementSystem.instance.GetPlayerController(i).transform.position, transform.position) < 3)
                    {
                        dirToPlayer = (PlayersManagementSystem.instance.GetPlayerController(i).transform.position - transform.position).normalized;
                        dirToPlayer.y = 0;
                        GetComponent<Rigidbody>().AddForce(dirToPlayer * 300);
                    }
                }
            }
        }
    }

    void OnCollisionStay(Collision other)
    {
        // This is set even while canGo is false, and it is what lets waitGrab finish.
        if (other.gameObject.layer == 9 || other.gameObject.tag == "Player")
        {
            hasCollided = true;
        }

        if (!canGo) 
        {
            return;
        }
        
        if (other.gameObject.tag == "Player")
        {
            Open();
        }
    }

    public void Smash() 
    {
        // canSmash becomes true only 0.5 seconds after Initialize.
        if (canSmash)
        {
            Open();
        }
    }

    public void Open()
    {
        GameObject pos = null;
        pos = CameraController.Get._LootFlySpot;

        // After this, Fly moves the chest toward local zero, which is the fly spot itself.
        transform.SetParent(pos.transform);
        GetComponent<Rigidbody>().velocity = Vector3.zero;
        GetComponent<Rigidbody>().useGravity = false;
        GetComponent<BoxCollider>().enabled = false;
        ControllerRumble.Get.AddRumble(0.05f, new Vector2(0.05f, 0.05f), 0.0f, 0.0f);

        // Clearing canGo stops the pull in Update and stops later contacts from opening the chest
        // again.
        canGo = false;

        // Contains is case-sensitive, so "Uncommon" does not match "Common". A name with none of
        // the four words gets no notification but still plays the sound and flies.
        if (gameObject.name.Contains("Common"))
        {
            if (AudioHQ.instance) AudioHQ.instance.SetState_Player_Loot_Type(Loot.LootBoxTypes.Common);
            UI.UI_Manager.instance._NotificationUI.Notification("Dye Chest +1", 0, new Color(), -1.0f);
        }
        else if (gameObject.name.Contains("Uncommon"))
        {
            if (AudioHQ.instance) AudioHQ.instance.SetState_Player_Loot_Type(Loot.LootBoxTypes.Uncommon);
            UI.UI_Manager.instance._NotificationUI.Notification("Enchantment Chest +1", 0, new Color(), -1.0f);
        }
        else if (gameObject.name.Contains("Rare"))
        {
            if (AudioHQ.instance) AudioHQ.instance.SetState_Player_Loot_Type(Loot.LootBoxTypes.Rare);
            UI.UI_Manager.instance._NotificationUI.Notification("Armor Chest +1", 0, new Color(), -1.0f);
        }
        else if (gameObject.name.Contains("Epic"))
        {
            if (AudioHQ.instance) AudioHQ.instance.SetState_Player_Loot_Type(Loot.LootBoxTypes.Epic);
            UI.UI_Manager.instance._NotificationUI.Notification("Weapon Chest +1", 0, new Color(), -1.0f);
        }

        if (AudioHQ.instance) {
            AudioHQ.instance.Play_SX_Player_Pickup_Loot();
        }

        StartCoroutine(Fly());
    }

    private IEnumerator waitGrab()
    {
        canGo = false;
        yield return new WaitForSeconds(0.5f);
        canSmash = true;
        while (hasCollided == false)
        {
            yield return null;
        }
        canGo = true;
    }

    public IEnumerator Fly()
    {
        Vector3 vel = Vector3.zero;
        Vector3 vel2 = Vector3.zero;
        Vector3 vel3 = Vector3.zero;
        Vector3 goToPos = Vector3.zero;

        transform.localEulerAngles = new Vector3(0, transform.localEulerAngles.y, 0);
        // The loop also stops when the chest lands exactly on zero. Otherwise it stops when it
        // comes within 0.5 units and snaps into place.
        while (canFly && transform.localPosition != Vector3.zero)
        {
            transform.localPosition = Vector3.SmoothDamp(transform.localPosition, goToPos, ref vel, 0.2f);
            transform.localEulerAngles = Vector3.SmoothDamp(new Vector3(0, transform.localEulerAngles.y, 0), Vector3.zero, ref vel2, 0.2f);
            transform.localScale = Vector3.SmoothDamp(transform.localScale, Vector3.one / 3, ref vel3, 0.2f);
            if (Vector3.Distance(transform.localPosition, goToPos) < 0.5f)
            {
                canFly = false;
                transform.localPosition = Vector3.zero;
            }
            yield return null;
        }

        yield return new WaitForEndOfFrame();

        // Objects that carry a PoolID go back through the pooling manager, and other objects are
        // destroyed.
        if (GetComponent<PoolID>())
        {
            ObjectPoolingManager.instance.Destroy(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }
}
