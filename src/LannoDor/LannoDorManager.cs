/*
 * Empty MonoBehaviour in the LannoDor namespace; it adds no behaviour.
 */
using UnityEngine;
using UnityEngine.Events;

namespace LannoDor
{
    public class LannoDorManager : MonoBehaviour
    {
    }
}
