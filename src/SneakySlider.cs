/*
 * Rescales a slider's fill and two skull images when the value changes: ValueChanged sets the
 * fill's x scale to value/max and the skulls' x scale to its inverse.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Slider))]
public class SneakySlider : MonoBehaviour
{
    Slider _Slider;
    public RectTransform _FillRect;

    public Image _LeftSkull;
    public Image _RightSkull;

    private void Awake()
    {
        _Slider = GetComponent<Slider>();
    }

    public void ValueChanged()
    {
        if(_Slider == null)
        {
            _Slider = GetComponent<Slider>();
        }

        float val = _Slider.value / _Slider.maxValue;

        Vector3 _vect = _FillRect.transform.localScale;
        _vect.x = val;

        Vector3 flippedScale = _vect;

        // For example, value 5 of 10 gives a fill of 0.5 and skulls of 2. Below a value of 0.1
        // nothing updates, so val is never zero where its inverse is applied.
        flippedScale.x = 1 / val;




        if(_LeftSkull != null && _RightSkull != null && _Slider.value >= 0.1f)
        {
            _LeftSkull.transform.localScale = flippedScale;
            _RightSkull.transform.localScale = flippedScale;

            _FillRect.transform.localScale = _vect;
        }


    }
}
