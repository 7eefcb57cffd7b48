/*
 * Holds the Enemy data for one single-enemy entry in the arena selector.
 */
using UnityEngine;
using Enemies;

namespace Selector
{
    public class EnemySelection : MonoBehaviour
    {
        public Enemy EnemyData;
    }
}
