/*
 * Collects ShockBombs, and once four are queued, links them into a ring with an extra line to the
 * bomb two places ahead. It then starts each bomb's Go coroutine on the manager and empties the
 * queue.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShockBombManager : MonoBehaviour 
{
	public List<ShockBomb> _List = new List<ShockBomb>();

	public static ShockBombManager instance
	{
		get;
		private set;
	}

	private void Awake()
	{
		instance = this;
	}

	private void Start ()
	{
		Connect ();
	}

	public void Add (GameObject o)
	{
		_List.Add (o.GetComponent<ShockBomb> ());

		if (_List.Count >= 4) {
			Connect ();
		}
	}

	public void Connect ()
	{
		for (int i = 0; i < _List.Count; i++) {
			if (i < (_List.Count - 1)) {
				_List[i].SetPos (_List [i + 1].gameObject);
			} else {
				_List[i].SetPos (_List [0].gameObject);
			}

			// With four bombs the ring is 0-1, 1-2, 2-3, 3-0, and the extra lines are 0-2 and 1-3.
			if (_List.Count > (i + 2)) {
				_List[i].SetPos (_List[i + 2].gameObject, true);
			}

			StartCoroutine (_List [i].Go ());
		}

		_List.Clear ();
	}
}
