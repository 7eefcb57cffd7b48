using UnityEngine;

//Marks that the game's first load has happened: PlayerDataManager creates it on the first scene and it lives across scenes,
//so later scenes skip the save loading. Destroying it (reset data) makes the next scene load as a first launch.
public class InitialCheck : MonoBehaviour
{
    public static InitialCheck instance { get; private set; }

    private void Awake()
    {
        instance = this;
        // Surviving scene loads is what marks the first load as done. Without it, every scene load
        // would be a first launch.
        DontDestroyOnLoad(gameObject);
    }
}
