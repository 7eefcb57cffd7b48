/*
 * Draws one or two lines from this bomb to targets set by SetPos, updating both ends every frame
 * once Go has waited 1 second. The bomb destroys itself 3 seconds after that.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ShockBomb : MonoBehaviour
{
	private LineRenderer _Line;
	private LineRenderer _Line2;
	private GameObject _LineTarget;
	private GameObject _Line2Target;
	private bool canGo;

	private void Awake ()
	{
		_Line = GetComponent<LineRenderer> ();
	}

	public void SetPos (GameObject target, bool isSecond = false)
	{
		if (!isSecond) {
			_LineTarget = target;
		} else {
			GameObject l2 = new GameObject ();
			l2.transform.parent = this.transform;
			l2.transform.localPosition = Vector3.zero;
			// The second line lives on a new child object, and because it copies the first line's
			// material it relies on the LineRenderer fetched in Awake.
			l2.AddComponent (typeof(LineRenderer));
			_Line2 = l2.GetComponent<LineRenderer> ();
			_Line2.material = _Line.material;
			_Line2Target = target;
		}
	}

	private void Update ()
	{
		if (!canGo) {
			return;
		}

		// Lines stop updating once the primary target is destroyed, because Unity treats destroyed
		// objects as null.
		if (_Line == null || _LineTarget == null) {
			return;
		}

		if (_Line2 != null && _Line2Target != null) {
			_Line2.SetPosition (0, this.transform.position);
			_Line2.SetPosition (1, _Line2Target.transform.position);
		}

		_Line.SetPosition (0, this.transform.position);
		_Line.SetPosition (1, _LineTarget.transform.position);
	}

	public IEnumerator Go ()
	{
		yield return new WaitForSeconds (1f);
		canGo = true;
		yield return new WaitForSeconds (3f);
		Destroy (this.gameObject);
	}
}
