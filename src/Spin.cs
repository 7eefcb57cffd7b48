using UnityEngine;

// Turns its object round an axis at a steady rate (degrees per second).
public class Spin : MonoBehaviour
{
    public Vector3 axis = Vector3.up;
    public float speed = 90f;

    void Update()
    {
        transform.Rotate(axis, speed * Time.deltaTime);
    }
}
