/*
 * Links nodes into a closed ring of beams: the manager points each node at the next one in its
 * list and points the last node back to the first. Each node draws a line to its target every
 * frame. Each physics step it raycasts toward the target and costs one health to a player whose
 * collider is the first hit. When a node's target is destroyed, the node asks the manager to drop
 * destroyed entries and rebuild the ring.
 */
using System.Collections.Generic;
using UnityEngine;

public class JellyShockBros : MonoBehaviour
{
    public GameObject _Target;
    public JellyShockBrosManager _Manager;

    private LineRenderer _Line;

    private void Awake()
    {
        _Line = GetComponent<LineRenderer>();
        // A random yaw gives each node its own starting facing.
        transform.rotation = Quaternion.Euler(new Vector3 (0,Random.value * 360, 0));
    }

    void Update()
    {
        _Line.SetPosition(0, transform.position);
        if (_Target != null)
        {
            _Line.SetPosition(1, _Target.transform.position);
        }
        else
        {
            // Collapsing the line onto the node hides the beam until Refresh assigns a new target.
            _Line.SetPosition(1, transform.position);
            _Manager.Refresh();
        }
    }

    void FixedUpdate()
    {
        if (_Target == null)
        {
            return;
        }

        if (Physics.Raycast(transform.position, _Target.transform.position - transform.position, out RaycastHit hit))
        {
            if(hit.transform.tag == "Player")
            {
                PlayersManagementSystem.instance.GetPlayerManager(hit.transform.GetComponent<PlayerController>().playerNum).LoseHealth(1, null);
            }
        }
    }
}

public class JellyShockBrosManager : MonoBehaviour
{    
    public List<JellyShockBros> _List = new List<JellyShockBros>();

    void Awake()
    {
        for (int i = 0; i < _List.Count; i++)
        {
            _List[i]._Manager = this;
            if (i < _List.Count - 1)
            {
                _List[i]._Target = _List[i + 1].gameObject;
            }
            else
            {
                _List[i]._Target = _List[0].gameObject;
            }
        }
    }

    public void Refresh()
    {
        for (int i = 0; i < _List.Count; i++)
        {
            if(_List[i] == null)
            {
                // Decrementing i after RemoveAt re-checks the element that shifted into this slot,
                // so consecutive destroyed nodes are all removed.
                _List.RemoveAt(i);
                i--;
            }
        }
        for (int i = 0; i < _List.Count; i++)
        {
            _List[i]._Manager = this;
            if (i < _List.Count - 1)
            {
                _List[i]._Target = _List[i + 1].gameObject;
            }
            else
            {
                _List[i]._Target = _List[0].gameObject;
            }
        }
    }
}
