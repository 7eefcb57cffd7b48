/*
 * Serializable holder for a position, rotation and scale offset as three Vector3 values. Each has
 * a plain read-write property with no checks, and Unity serializes the private backing fields
 * marked SerializeField.
 */
using UnityEngine;

namespace PlayerItems
{
   [System.Serializable]
    public class PositionOffset
    {
        [SerializeField]
        private Vector3 _PosOffset;
        [SerializeField]
        private Vector3 _RotOffset;
        [SerializeField]
        private Vector3 _ScaleOffset;

        public Vector3 PosOffset
        {
            get { return _PosOffset; }
            set { _PosOffset = value; }
        }
        public Vector3 RotOffset
        {
            get { return _RotOffset; }
            set { _RotOffset = value; }
        }
        public Vector3 ScaleOffset
        {
            get { return _ScaleOffset; }
            set { _ScaleOffset = value; }
        }
    }
}
