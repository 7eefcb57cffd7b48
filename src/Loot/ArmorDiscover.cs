/*
 * Armor version of the loot reveal. Go plays the flip animation and shows the object named
 * Keycode, and inside it shows only the child named after the armor type. When the animation
 * finishes, dust plays, the light shows and CollisionCollider turns on before the base enables
 * Collider.
 */
using UnityEngine;

namespace Loot
{
public class ArmorDiscover : ObjectDiscover
{
	public ParticleSystem DustParticle;
	public ParticleSystem LightParticle;
	public BoxCollider CollisionCollider;

	public void Go(string Keycode, PlayerItems.PlayerArmorType type)
	{
		StartFlip();
		ShowObject(Keycode, type);
	}

	void ShowObject(string Keycode, PlayerItems.PlayerArmorType type)
	{
		for (int i = 0; i < Objects.Length; i++)
		{
			if (Objects[i].name == Keycode)
			{
				Objects[i].SetActive(true);

				for (int j = 0; j < Objects[i].transform.childCount; j++)
				{
					// Child names must equal the PlayerArmorType member name produced by ToString.
					if (Objects[i].transform.GetChild(j).name == type.ToString())
					{
						Objects[i].transform.GetChild(j).gameObject.SetActive(true);
					}
					else
					{
						Objects[i].transform.GetChild(j).gameObject.SetActive(false);
					}
				}
			}
			else
			{
				Objects[i].SetActive(false);
			}
		}
	}

	public override void AnimFinished()
	{
		DustParticle.Play();
		LightParticle.gameObject.SetActive(true);
		CollisionCollider.enabled = true;

		base.AnimFinished();
	}
}
}
