/*
 * Root of a graph of Sections that branches and rejoins, starting at StartSection. GetLength sums
 * section lengths along one route chosen by an index list. GetNodes gathers every node reachable
 * from the start. Colliders under the path are switched off at Start.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace Branevia.RegularShow
{
    [ExecuteInEditMode]
    public class Path : MonoBehaviour
    {
        public Section StartSection;

        void Start()
        {
            // Node width comes from a SphereCollider radius. Disabling the colliders keeps that
            // radius readable while they take no part in collisions.
            Debug.LogWarning("Removing all nodes colliders.");
            Collider[] nodeColliders = GetComponentsInChildren<Collider>();
            for (int i = 0; i < nodeColliders.Length; i++)
            {
                Collider nodeCollider = nodeColliders[i];
                nodeCollider.enabled = false;
            }
        }

        /// <summary>
        /// Uses the same choice rules as AnchorToPath.UpdatePosition: missing entries count as 0
        /// and out-of-range values are clamped. Example: lengths 10, 8, 12 along the route give 30.
        /// p_choices must not be null.
        /// </summary>
        public float GetLength(int[] p_choices)
        {
            if (StartSection == null)
                return 0;

            float result = 0;
            int pathChoiceIndex = 0;

            Section currentSection = StartSection;
            while (currentSection != null)
            {
                result += currentSection.Length;

                // Get next section path.
                int pathChoice = 0;
                if (pathChoiceIndex < p_choices.Length)
                {
                    pathChoice = p_choices[pathChoiceIndex];
                    pathChoiceIndex++;
                }
                // The choice is used up before the end check, matching how UpdatePosition counts
                // choices.
                if (currentSection.Next.Length == 0)
                    break;
                pathChoice = Mathf.Clamp(pathChoice, 0, currentSection.Next.Length - 1);
                currentSection = currentSection.Next[pathChoice];
            }

            return result;
        }

        public List<Node> GetNodes()
        {
            // The recursion reaches a shared section once per route leading to it. Distinct
            // removes the repeated nodes.
            List<Node> result = GetSectionNodes(StartSection);
            result = result.Distinct().ToList();
            return result;
        }

        public List<Node> GetSectionNodes(Section p_section)
        {
            List<Node> result = new List<Node>();
            if (p_section != null)
            {
                Node[] nodes = p_section.GetComponentsInChildren<Node>();
                result.AddRange(nodes);
                foreach (Section next in p_section.Next)
                {
                    // Recursion follows Next without tracking visited sections, so the graph must
                    // not loop back on itself.
                    result.AddRange(GetSectionNodes(next));
                }
            }
            return result;
        }
    }
}
