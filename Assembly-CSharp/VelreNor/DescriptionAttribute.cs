/*
 * Attaches description strings to a field; AllowMultiple lets one field carry several, which
 * ToDescription selects by index. Subclasses do not inherit it.
 */
using UnityEngine;
using System;

namespace VelreNor
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true, Inherited = false)]
    public sealed class DescriptionAttribute : PropertyAttribute
    {
        private string _description;

        public string description
        {
            get
            {
                return _description;
            }
        }

        public DescriptionAttribute(string description)
        {
            _description = description;
        }
    }
}
