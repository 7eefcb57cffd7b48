using UnityEngine;

// The UI over an enemy (its world-space canvas), held by its EnemyData.
public class EnemyUIManager : MonoBehaviour
{
}
