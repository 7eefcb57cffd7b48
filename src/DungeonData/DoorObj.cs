/*
 * Door component that works out which way it faces on wake, then switches its colliders and
 * DoorPop animation between closed and open. Lock turns the side colliders on when the main
 * collider and bouncer go off, and the reverse. The tutorial methods drive only the main collider
 * and bouncer. Closing plays the clip forward from zero, and opening plays it backward from its
 * end.
 */
using UnityEngine;

namespace DungeonData
{
	public class DoorObj : MonoBehaviour 
	{
		public DoorDirection _Direction;
		public BoxCollider _Bouncer;
		public BoxCollider _Left;
		public BoxCollider _Right;

		private static Vector3[] validDirections = new Vector3[]
		{
			new Vector3(0, 0, 1),
			new Vector3(0, 0, -1),
			new Vector3(1, 0, 0),
			new Vector3(-1, 0, 0)
		};

		void Awake()
		{
			// Rotates local +X into world space. The loop keeps the last index whose dot product
			// exceeds 0.1, and index i maps to DoorDirection value i. A 90° turn about Y gives
			// (0,0,-1), which is index 1. A tilt leaving no axis above 0.1 keeps the old
			// _Direction.
			Vector3 sideDir = transform.rotation * new Vector3(1, 0, 0);
			for (int i = 0; i < validDirections.Length; i++)
			{
				float dot = Vector3.Dot(sideDir, validDirections[i]);
				if (dot > 0.1f) {
					_Direction = (DoorDirection)i;
				}
			}
		}

		public void Lock(bool locked) {
			_Left.enabled = !locked;
			_Right.enabled = !locked;
			GetComponent<BoxCollider> ().enabled = locked;
			_Bouncer.enabled = locked;
			if (locked) {
				GetComponent<Animation> () ["DoorPop"].time = 0f;
				GetComponent<Animation>()["DoorPop"].speed = 1f;
			}
			else {
				// Starting at the clip's length with speed -1 plays DoorPop in reverse.
				GetComponent<Animation> () ["DoorPop"].time = GetComponent<Animation> () ["DoorPop"].length;
				GetComponent<Animation>()["DoorPop"].speed = -1f;
			}
			GetComponent<Animation> ().Play ("DoorPop");
		}

		public void TutorialOpen() {
			GetComponent<BoxCollider> ().enabled = false;
			_Bouncer.enabled = false;
			GetComponent<Animation> () ["DoorPop"].time = GetComponent<Animation> () ["DoorPop"].length;
			GetComponent<Animation> ()["DoorPop"].speed = -1f;
			GetComponent<Animation> ().Play ("DoorPop");
		}

		public void TutorialClose() {
			GetComponent<BoxCollider> ().enabled = true;
			_Bouncer.enabled = true;
			GetComponent<Animation> () ["DoorPop"].time = 0f;
			GetComponent<Animation> ()["DoorPop"].speed = 1f;
			GetComponent<Animation> ().Play ("DoorPop");
		}
	}
}
