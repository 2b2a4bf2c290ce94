/*
 * Attaches one integer execution order to a class, at most once per class and not inherited by
 * subclasses. The value is fixed at construction and read through executionOrder.
 */
using UnityEngine;
using System;

namespace VelreNor
{
    [AttributeUsage(AttributeTargets.Class, Inherited = false, AllowMultiple = false)]
    public sealed class ExecutionOrderAttribute : PropertyAttribute
    {
        private int _executionOrder;

        public int executionOrder
        {
            get
            {
                return _executionOrder;
            }
        }

        public ExecutionOrderAttribute(int executionOrder)
        {
            _executionOrder = executionOrder;
        }
    }
}
