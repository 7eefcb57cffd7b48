using UnityEngine;

//The audio options panel. OptionsManager marks it open or closed; nothing in the game reads a volume choice.
public class AudioOptionsManager : MonoBehaviour
{
    bool activated;

    /// <summary>
    /// Only the open state is kept; the panel holds no settings of its own.
    /// </summary>
    public void ActivateOptions(bool activate)
    {
        activated = activate;
    }
}
