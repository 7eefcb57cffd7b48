/*
 * Seeds, then flips a coin: 0 removes a stat rune (conversation 4), and 1 grants one (conversation
 * 3).
 */
using System;

namespace Shrines
{
	public class ChanceShrine : ShrineBase
	{
		public override void SelectObject()
		{
			base.SetSeed();
			switch (UnityEngine.Random.Range(0, 2))
			{
			case 0:
				this.RemoveStatRune();
				this.endConvo = this.conversation[4];
				break;
			case 1:
				base.GrantStatRune(null);
				this.endConvo = this.conversation[3];
				break;
			}
		}
	}
}
