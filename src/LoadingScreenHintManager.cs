/*
 * Activates one random child on Awake, so one hint shows.
 */
using UnityEngine;

public class LoadingScreenHintManager : MonoBehaviour
{
    void Awake()
    {
        transform.GetChild(UnityEngine.Random.Range(0, transform.childCount)).gameObject.SetActive(true);
    }
}
