/*
 * Gives a pooled totem enemy a buff link to every other tagged enemy in the scene. Initialize
 * removes the links from an earlier use, chooses the buff type from rarity, and adds a
 * TotemBuffReceiver and a LineRenderer to each valid enemy. The two lists stay index-matched.
 * Update draws each line from just above the totem to its receiver and drops a pair once the
 * receiver is gone. Deactivate asks each receiver to remove itself.
 */
using System.Collections.Generic;
using System.Linq;
using Enemies;
using DralaVia.Pooling;
using UnityEngine;

    public class TotemEnemyController : MonoBehaviour, iPoolable
    {
        public Material InvulnMat;
        public Material HealthMat;
        public Material ShockMat;
        
        private BuffType _Type;

        private List<LineRenderer> _Lines = new List<LineRenderer>();
        private List<TotemBuffReceiver> _Targets = new List<TotemBuffReceiver>();

        public void Initialize()
        {
            // Pooled instances keep their lists, so receivers and line objects from the previous
            // activation are destroyed first.
            for (int i = 0; i < _Targets.Count; i++)
                if (_Targets[i] != null)
                    Destroy(_Targets[i]);
            for (int i = 0; i < _Lines.Count; i++)
                if (_Lines[i] != null)
                    Destroy(_Lines[i].gameObject);
            _Targets.Clear();
            _Lines.Clear();
            
            // All three rarities map to Invulnerable here, so the Health and Shock branches below
            // are taken only if _Type is set some other way.
            switch (GetComponent<EnemyData>()._Data.Rarity)
            {
                case Enemy.EnemyRarity.Normal:
                    _Type = BuffType.Invulnerable;
                    break;
                case Enemy.EnemyRarity.Enhanced:
                    _Type = BuffType.Invulnerable;
                    break;
                case Enemy.EnemyRarity.Elite:
                    _Type = BuffType.Invulnerable;
                    break;
            }

            // Get Enemies in Scene
            GameObject[] Enemies = GameObject.FindGameObjectsWithTag("Enemy");
            
            // Convert Array to list
            List<GameObject> EList = Enemies.ToList();
            
            // Remove self (Invalid Target)
            EList.Remove(gameObject);
            
            // Remove Invalid Targets
            for (int i = 0; i < EList.Count; i++)
                if (EList[i] == null || EList[i].GetComponent<EnemyData>() == null || 
                    EList[i].GetComponent<EnemyData>()._Data == null || EList[i].GetComponent<EnemyData>()._Data.Type == 
                    Enemy.EnemyType.Bomber)
                    continue;
            
                else
                {
                    if (EList[i] == gameObject) continue;
                    
                    // Initialize buff for target
                    TotemBuffReceiver tb = EList[i].AddComponent<TotemBuffReceiver>();
                    
                    // Add tb to buff list
                    _Targets.Add(tb);

                    // Shock links each receiver to the next entry in the list and wraps at the
                    // end. With [A, B, C], C is linked to A.
                    if (_Type == BuffType.Shock)    // if it's shock, cycle targets
                    {
                        if (i < EList.Count - 1)
                            tb.Setup(this, _Type, EList[i + 1]);
                        else
                            tb.Setup(this, _Type, EList[0]);
                    }
                    else
                    {
                        // Otherwise, use full list
                        tb.Setup(this, _Type, null);
                    }

                    // Setup line
                    GameObject o = new GameObject();

                    // Parenting the line object to the totem means it is destroyed with the totem.
                    // Its points are set every frame in Update.
                    o.transform.SetParent(this.transform);
                    o.transform.position = Vector3.zero;
                    
                    LineRenderer line = o.AddComponent<LineRenderer>();
                    switch (_Type)
                    {
                        case BuffType.Invulnerable:
                            line.material = InvulnMat;
                            break;
                        case BuffType.Health:
                            line.material = HealthMat;
                            break;
                        case BuffType.Shock:
                            line.material = ShockMat;
                            break;
                    }

                    // Add line to list (Lines are always 1:1 with targets)
                    _Lines.Add(line);
                }
        }

        /// <summary>
        /// Only the receivers are told to remove themselves. The lines stay until Initialize runs
        /// again or their receivers are gone.
        /// </summary>
        public void Deactivate()
        {
            for (int i = 0; i < _Targets.Count; i++)
            {
                if (_Targets[i] != null)
                {
                    _Targets[i].Remove();
                }
            }
        }

        private void Update()
        {
            // Run logic for lines
            for (int i = 0; i < _Lines.Count; i++)
            {
                // Unity's null check is also true for a destroyed receiver, so this is how a
                // removed buff is detected.
                if (_Targets[i] != null)
                {
                    _Lines[i].SetPosition(0, transform.position + Vector3.up);
                    _Lines[i].SetPosition(1, _Targets[i].transform.position);
                }
                else
                {
                    Destroy(_Lines[i]);
                    _Targets.RemoveAt(i);
                    _Lines.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// Picks the line material and what each TotemBuffReceiver is set up with.
        /// </summary>
        public enum BuffType
        {
            Invulnerable,
            Health,
            Shock
        }
    }
