/*
 * Transform helpers. TurnTowardsPoint turns an object about the vertical toward a point by a
 * limited step and reports whether it has arrived, so it suits being called once per frame.
 * FindChildWithTag returns the first tagged descendant in depth-first order. FindChildsWithTag
 * gathers every tagged descendant. Neither search checks the starting transform itself.
 */
using UnityEngine;
using System.Collections.Generic;

namespace VelreNor
{
    public static class TransformExtensions
    {
        public static bool TurnTowardsPoint(this Transform transform, Vector3 point, float maxDegreesDelta)
        {
            Vector3 direction = (point - transform.position);
            // Dropping the height leaves a horizontal direction, so the target rotation has no
            // pitch or roll and the object also levels out as it turns.
            direction.y = 0.0f;

            // A near-zero direction, such as a point directly above or below, cannot feed
            // LookRotation, so it counts as already facing the point.
            if (direction.magnitude > 0.00001f)
            {
                direction.Normalize();
                Quaternion targetRotation = Quaternion.LookRotation(direction);
                Quaternion rotation = Quaternion.RotateTowards(transform.rotation, targetRotation, maxDegreesDelta);
                transform.rotation = rotation;
                // Success is reported within 0.1 degrees, so a caller can stop turning even if
                // floating-point error keeps the angle from reaching exactly zero.
                if (Quaternion.Angle(targetRotation, rotation) < 0.1f)
                {
                    return true;
                }
                return false;
            }
            else
            {
                return true;
            }
        }

        public static Transform FindChildWithTag(this Transform transform, string tag)
        {
            // Each child is tested before its own subtree, and a whole subtree is searched before
            // the next sibling; null means no match at any depth.
            for (int i = 0; i < transform.childCount; ++i)
            {
                if (transform.GetChild(i).CompareTag(tag))
                {
                    return transform.GetChild(i);
                }
                Transform childTransform = transform.GetChild(i).FindChildWithTag(tag);
                if (childTransform != null)
                {
                    return childTransform;
                }
            }

            return null;
        }

        public static Transform[] FindChildsWithTag(this Transform transform, string tag)
        {
            List<Transform> list = new List<Transform>();
            for (int i = 0; i < transform.childCount; ++i)
            {
                if (transform.GetChild(i).CompareTag(tag))
                {
                    list.Add(transform.GetChild(i));
                }
                // Matches at every depth are collected, each parent before its descendants. The
                // result is an empty array, never null, when nothing matches.
                list.AddRange(transform.GetChild(i).FindChildsWithTag(tag));
            }
            return list.ToArray();
        }
    }
}
