/*
 * Extension helpers for GameObjects. They measure the combined renderer bounds of a hierarchy,
 * clone an object under a parent while keeping its name, and find tagged descendants. The tag
 * searches delegate to the Transform versions and map the results back to game objects.
 */
using UnityEngine;
using System.Linq;

namespace VelreNor
{
    public static class GameObjectExtensions
    {
        public static Bounds GetBounds(this GameObject gameObject, bool includeParticles = false)
        {
            // A default Bounds sits at the origin with zero size. Encapsulating into it would drag
            // the origin into the result, so the first qualifying renderer's bounds replace it
            // instead. If no renderer qualifies, the zero-size bounds at the origin are returned.
            bool boundsAdded = false;
            Bounds bounds = new Bounds();
            Renderer[] renderers = gameObject.GetComponentsInChildren<Renderer>();
            for (int i = 0; i < renderers.Length; i++)
            {
                // This is an exact type comparison, so ParticleSystemRenderer bounds are left out
                // unless includeParticles is true.
                if (includeParticles || renderers[i].GetType() != typeof(ParticleSystemRenderer))
                {
                    if (boundsAdded)
                    {
                        bounds.Encapsulate(renderers[i].bounds);
                    }
                    else
                    {
                        bounds = renderers[i].bounds;
                        boundsAdded = true;
                    }
                }
            }

            return bounds;
        }

        public static GameObject Clone(this GameObject gameObject, GameObject parent, bool worldPositionStays = true)
        {
            GameObject newGameObject = GameObject.Instantiate(gameObject);
            // Instantiate appends "(Clone)" to the name, so the source name is copied back.
            newGameObject.name = gameObject.name;
            // With worldPositionStays true, the clone keeps its world pose and its local values
            // are adjusted to the new parent.
            newGameObject.transform.SetParent(parent.transform, worldPositionStays);
            return newGameObject;
        }

        public static GameObject Clone(this GameObject gameObject, GameObject parent, Vector3 position, Quaternion rotation, Vector3 scale, bool worldPositionStays = true)
        {
            GameObject newGameObject = gameObject.Clone(parent, worldPositionStays);
            // Position and rotation are set in world space but scale is set as local scale, and
            // all three are applied after parenting.
            newGameObject.transform.position = position;
            newGameObject.transform.rotation = rotation;
            newGameObject.transform.localScale = scale;
            return newGameObject;
        }

        public static GameObject FindChildWithTag(this GameObject gameObject, string tag)
        {
            Transform childTransform = gameObject.transform.FindChildWithTag(tag);
            if (childTransform != null)
            {
                return childTransform.gameObject;
            }
            return null;
        }

        public static GameObject[] FindChildsWithTag(this GameObject gameObject, string tag)
        {
            Transform[] childTransforms = gameObject.transform.FindChildsWithTag(tag);
            if (childTransforms == null)
            {
                return null;
            }
            // Keeps the depth-first order of the Transform search, with each parent listed before
            // its descendants.
            return childTransforms.Select(transform => transform.gameObject).ToArray();
        }
    }
}
