/*
 * Floating popup that a caller starts with one of three Go methods, each of which turns it to face
 * along the camera's view and starts FlyAway, which fades it in, holds it, then destroys it about
 * 1.6 seconds in. Meanwhile Update eases its height toward travelDistance, which Go and GoImage
 * set first.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class TextPopupUI : MonoBehaviour
{
    CanvasGroup _Canvas;
    public Text _Text;
    public bool isDamage = true;
    /// <summary>
    /// Update treats this as a world-space y to ease toward, not as an offset from where the popup
    /// starts.
    /// </summary>
    float travelDistance = 4;
    void Awake()
    {
        // Awake hides the group and stops it catching clicks, so nothing shows before FlyAway
        // raises alpha; it needs a CanvasGroup on the same object.
        _Canvas = GetComponent<CanvasGroup>();
        _Canvas.alpha = 0;
        _Canvas.interactable = false;
        _Canvas.blocksRaycasts = false;
    }

	void Update()
    {
		Vector3 p = transform.position;
		// Each frame covers 5% of the remaining gap, so going from y 0 toward 4 it moves 0.2, then
		// 0.19, and slows as it nears.
		p.y = Mathf.Lerp(p.y, travelDistance, 0.05f);
		transform.position = p;
	}

	public void GoImage()
    {
		travelDistance = 3.25f;
		transform.rotation = Quaternion.LookRotation(transform.position - Camera.main.transform.position);
		StartCoroutine(FlyAway());
	}

    public void Go(string text, Color col, float distance = 4, int size = 100)
    {
		travelDistance = distance;
        _Text.text = text;
		_Text.resizeTextMaxSize = size;
		// Non-damage popups are always green and ignore col; damage text of exactly "0" becomes a
		// blue "Shielded" label.
		if (!isDamage)
		{
			_Text.color = Color.green;
		}
		else if (text == "0")
		{
			_Text.color = Color.blue;
			_Text.text = "Shielded";
		}
		else
        {
        _Text.color = col;
        }

		// The popup spawns 2 units above the object tagged Player, so one must exist when Go runs.
		GameObject p = GameObject.FindGameObjectWithTag("Player");
		Vector3 vp = new Vector3(p.transform.position.x, p.transform.position.y + 2, p.transform.position.z);
		this.transform.position = vp;
		transform.rotation = Quaternion.LookRotation(transform.position - Camera.main.transform.position);
		StartCoroutine(FlyAway());
	}
	public void GoDamage(string text)
    {
        _Text.text = text;
        transform.rotation = Quaternion.LookRotation(transform.position - Camera.main.transform.position);
        StartCoroutine(FlyAway());
    }

    IEnumerator FlyAway()
    {
        float time = 0;
        while (time < 0.5f)
        {
            // Alpha climbs linearly from 0 to about 1 over the first half second.
            _Canvas.alpha = time * 2;
            time += Time.deltaTime;
            yield return null;
        }
        while (time < 1f)
        {
            time += Time.deltaTime;
            yield return null;
        }
        while (time < 1.5f)
        {
            _Canvas.alpha = 2.5f - time;
            time += Time.deltaTime;
            yield return null;
        }
        yield return new WaitForSeconds(.1f);
        Destroy(this.gameObject);
    }
}
