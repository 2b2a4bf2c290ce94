/*
 * Marks a serialized field with the animator parameter type it expects and, optionally, the name
 * of the field holding the animator. Both values are set only in the constructor and are exposed
 * read-only.
 */
using UnityEngine;

namespace VelreNor
{
    public sealed class AnimatorParameterAttribute : PropertyAttribute
    {
        private string _animatorField;

        public string animatorField
        {
            get
            {
                return _animatorField;
            }
        }

        private AnimatorControllerParameterType _parameterType;

        public AnimatorControllerParameterType parameterType
        {
            get
            {
                return _parameterType;
            }
        }

        public AnimatorParameterAttribute(AnimatorControllerParameterType parameterType, string animatorField = "")
        {
            _animatorField = animatorField;
            _parameterType = parameterType;
        }
    }
}
