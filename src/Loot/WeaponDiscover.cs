/*
 * Weapon version of the loot reveal. Go plays the flip and shows only the object named Keycode,
 * and when the animation finishes it switches on both particle objects before the base enables
 * Collider.
 */
using UnityEngine;

namespace Loot
{
public class WeaponDiscover : ObjectDiscover
{
	public ParticleSystem DustParticle;
	public ParticleSystem LightParticle;

	public void Go(string Keycode)
	{
		StartFlip();
		ShowObject(Keycode);
	}

	public void ShowObject(string Keycode)
	{
		for (int i = 0; i < Objects.Length; i++)
		{
			if (Objects[i].name == Keycode)
			{
				Objects[i].SetActive(true);
			}
			else
			{
				Objects[i].SetActive(false);
			}
		}
	}

	public override void AnimFinished()
	{
		DustParticle.gameObject.SetActive(true);
		LightParticle.gameObject.SetActive(true);

		base.AnimFinished();
	}
}
}
