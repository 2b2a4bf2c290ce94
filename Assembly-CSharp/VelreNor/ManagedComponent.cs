/*
 * Base for behaviours that wrap a single component of type T on the same GameObject. The component
 * is fetched with GetComponent on first use and cached; a missing or destroyed component compares
 * equal to null, so the lookup is tried again.
 */
using UnityEngine;

namespace VelreNor
{
    public abstract class ManagedComponent<T> : MonoBehaviour where T : Component
    {
        private T _component;

        public T component
        {
            get
            {
                if (_component != null)
                {
                    return _component;
                }
                return _component = GetComponent<T>();
            }
        }
    }
}
