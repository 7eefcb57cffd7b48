/*
 * Caps the number of live shrapnel rigidbodies. AddShrapnel queues each piece with its child
 * rigidbodies and adds their count. ShrapnelCheck then disables the oldest children one at a time
 * until the count is back within maxShrapnel. Once all of a piece's children are off, the piece is
 * removed through the object pool or Destroy. curBit holds the piece being trimmed across calls.
 */
using System.Collections;
using System.Collections.Generic;
using DralaVia.Pooling;
using UnityEngine;

public class ShrapnelManager : MonoBehaviour
{
    private static ShrapnelManager _system;
    public static ShrapnelManager Get
    {
        get
        {
            if (_system == null)
            {
                _system = FindObjectOfType<ShrapnelManager>();
            }

            return _system;
        }
    }

    [SerializeField] private int maxShrapnel;
    private int currentShrapnel;

    private Queue<ShrapnelBit> shrapnel;
    private Queue<int> bitsInParent;

    private Queue<GameObject> cattailBottoms;

    /// <summary>
    /// Partly trimmed piece carried between calls; a null piece means the next one must be
    /// dequeued.
    /// </summary>
    private ShrapnelBit curBit = new ShrapnelBit();

    void Awake()
    {
        shrapnel = new Queue<ShrapnelBit>();
        cattailBottoms = new Queue<GameObject>();
    }

    public void SetShrapnelCount(int num)
    {
        maxShrapnel = num;
        ShrapnelCheck();
    }

    public void AddShrapnel(GameObject piece)
    {
        Rigidbody[] children = piece.GetComponentsInChildren<Rigidbody>();
        ShrapnelBit bit = new ShrapnelBit()
        {
            piece = piece.transform,
            children = children,
            childrenActiveCount = children.Length
        };
        shrapnel.Enqueue(bit);
        // Example: with max 5 and count 4, a piece with 3 rigidbodies raises the count to 7, and
        // the check disables two of the oldest children.
        currentShrapnel += children.Length;
        ShrapnelCheck();
    }

    private void ShrapnelCheck()
    {
        while (currentShrapnel > maxShrapnel)
        {
            if (curBit.piece == null)
            {
                curBit = shrapnel.Dequeue();
            }

            // A piece with no rigidbodies adds nothing to the count but still costs one decrement
            // when it is removed.
            if (curBit.children.Length == 0)
            {
                if (curBit.piece.GetComponent<PoolID>())
                {
                    ObjectPoolingManager.instance.Destroy(curBit.piece.gameObject);
                }
                else
                {
                    Destroy(curBit.piece.gameObject);
                }
                curBit.piece = null;
            }
            else
            {
                // children.Length minus childrenActiveCount walks the array from the front: with 3
                // children it visits indices 0, 1, 2.
                curBit.children[curBit.children.Length - curBit.childrenActiveCount].gameObject.SetActive(false);
                curBit.childrenActiveCount--;
                if (curBit.childrenActiveCount <= 0)
                {
                    if (curBit.piece.GetComponent<PoolID>())
                    {
                        // Pooled pieces get their children re-enabled first, so they come back
                        // whole on reuse.
                        for (int i = 0; i < curBit.children.Length; i++)
                        {
                            curBit.children[i].gameObject.SetActive(true);
                        }
                        ObjectPoolingManager.instance.Destroy(curBit.piece.gameObject);
                    }
                    else
                    {
                        Destroy(curBit.piece.gameObject);
                    }
                    curBit.piece = null;
                    curBit.children = null;
                    curBit.childrenActiveCount = 0;
                }
            }

            currentShrapnel--;
        }
    }

    public void AddCatTail(GameObject bottom)
    {
    }

    public void ClearShrapnel()
    {
        // Setting the cap to 0 strips every piece, then the old cap is restored.
        int count = maxShrapnel;
        maxShrapnel = 0;
        ShrapnelCheck();
        maxShrapnel = count;
    }

    private struct ShrapnelBit
    {
        public Transform piece;
        public Rigidbody[] children;
        public int childrenActiveCount;
    }
}
