/*
 * Stores a float upper bound for a serialized field. It is set once in the constructor and read
 * through maxValue.
 */
using UnityEngine;

namespace VelreNor
{
    public sealed class MaxValueAttribute : PropertyAttribute
    {
        private float _maxValue;

        public float maxValue
        {
            get
            {
                return _maxValue;
            }
        }

        public MaxValueAttribute(float maxValue)
        {
            _maxValue = maxValue;
        }
    }
}
