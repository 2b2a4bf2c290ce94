/*
 * Stores a float lower bound for a serialized field. It is set once in the constructor and read
 * through minValue.
 */
using UnityEngine;

namespace VelreNor
{
    public sealed class MinValueAttribute : PropertyAttribute
    {
        private float _minValue;

        public float minValue
        {
            get
            {
                return _minValue;
            }
        }

        public MinValueAttribute(float minValue)
        {
            _minValue = minValue;
        }
    }
}
