/*
 * Base for loot reveals. StartFlip plays Anim, and AnimFinished enables Collider. While a
 * Player-tagged collider is inside, the interact prompt is shown. An Interact press then calls the
 * ActivatedItem hook, hides the prompt and disables Collider.
 */
using UnityEngine;

namespace Loot
{
public class ObjectDiscover : MonoBehaviour
{
	public Animation Anim;
	public GameObject[] Objects;
	public BoxCollider Collider;
	
	bool playerTouching;

	public virtual void StartFlip()
	{
		Anim.Play();
	}

	public virtual void AnimFinished()
	{
		Collider.enabled = true;
	}

	public virtual void ActivatedItem()
	{

	}

	void Update()
	{
		if (playerTouching)
		{
			// Reads Interact from input 0 only, whichever player entered.
			if (LannoDor.Game_InputManager.instance.CheckUIActionInput(LannoDor.InputData.UIActions.Interact, 0))
			{
				ActivatedItem();
				UI.UI_Manager.instance.ShowPlayerButton(false, 0);
				
				Collider.enabled = false;
				playerTouching = false;
			}
		}
	}

	void OnTriggerEnter(Collider other)
	{
		if (other.tag == "Player")
		{
			UI.UI_Manager.instance.ShowPlayerButton(true, other.GetComponent<PlayerController>().playerNum);
			playerTouching = true;
		}
	}

	void OnTriggerExit(Collider other)
	{
		if (other.tag == "Player")
		{
			UI.UI_Manager.instance.ShowPlayerButton(false, other.GetComponent<PlayerController>().playerNum);
			playerTouching = false;
		}
	}
}
}
