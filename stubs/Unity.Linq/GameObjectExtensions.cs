// Stand-in for the Unity.Linq library: the tree queries the scripts call.
using System.Collections.Generic;
using UnityEngine;

namespace Unity.Linq
{
    public static class GameObjectExtensions
    {
        /// <summary>Every descendant, depth first.</summary>
        public static IEnumerable<GameObject> Descendants(this GameObject origin)
        {
            foreach (Transform child in origin.transform)
            {
                yield return child.gameObject;
                foreach (var d in child.gameObject.Descendants()) yield return d;
            }
        }

        public static GameObject Parent(this GameObject origin)
        {
            Transform parent = origin.transform.parent;
            return parent == null ? null : parent.gameObject;
        }
    }
}
