/*
 * Holds one world-space counter drawn on two canvases, with a text and a slider on each. Every
 * setter writes both copies the same way. Awake registers the static instance and hides both
 * canvases. SetPos moves the counter and shows it again.
 */
using UnityEngine;
using UnityEngine.UI;

public class World_UI : MonoBehaviour {

	public static World_UI instance{ get; private set; }

	public CanvasGroup _Canvas, _Canvas2;
	public Text _Text, _Text2;
	public Slider _Slider, _Slider2;

	void Awake()
	{
		instance = this;
		Off ();
	}

	public void SetPos(Vector3 pos)
	{
		transform.position = pos;
		On ();
	}

	/// <summary>
	/// Puts both sliders in the range 0 to max and empties them. For example, max 5 followed by
	/// UpdateSlider(2) fills each slider to 40%.
	/// </summary>
	public void SetSliderNums(float max)
	{
		_Slider.minValue = 0;
		_Slider.maxValue = max;
		_Slider.value = 0;
		
		_Slider2.minValue = 0;
		_Slider2.maxValue = max;
		_Slider2.value = 0;
	}

	public void UpdateText(int num)
	{
		_Text.text = num.ToString();
		_Text2.text = num.ToString();
	}

	public void UpdateSlider(float num)
	{
		_Slider.value = num;
		_Slider2.value = num;
	}

	/// <summary>
	/// Only alpha changes here, so interactable and raycast blocking stay at whatever the
	/// CanvasGroups were set to.
	/// </summary>
	public void On()
	{
		_Canvas.alpha = 1.0f;
		_Canvas2.alpha = 1.0f;
	}
	public void Off()
	{
		_Canvas.alpha = 0f;
		_Canvas2.alpha = 0f;
	}
}
