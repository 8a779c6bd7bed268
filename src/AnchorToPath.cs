/*
 * Places this object's transform on a branching path from two inputs: a distance, PathPosition,
 * and a list of branch indices, PathChoices. Because of ExecuteInEditMode it does this every
 * frame, in edit mode as well. Refresh positions the transform first and then recomputes the route
 * length. When Invert is set, positioning therefore uses the length from the previous Refresh.
 * SetNearestToPosition and SetNearestToPositionMinion find a target node, try up to ten random
 * routes until one passes through that node's section, and store that route and a matching
 * distance. Moving into or out of a hidden section plays the nearest hole's animation.
 */
using UnityEngine;
using Branevia.RegularShow;
using System.Collections.Generic;

[ExecuteInEditMode]
public class AnchorToPath : MonoBehaviour
{
    //
    // Members.
    //
    public Path Path;
    /// <summary>
    /// Entry k picks which Next entry to follow at the k-th section that has successors. Missing
    /// entries count as 0, and out-of-range values are clamped to the last successor.
    /// </summary>
    public int[] PathChoices;
    /// <summary>
    /// Distance along the chosen route. Values below 0 are treated as 0, and values past the end
    /// hold the object at the end of the final section.
    /// </summary>
    public float PathPosition;
    /// <summary>
    /// When set, the object sits at m_pathLength minus PathPosition, so the distance is measured
    /// back from the route's end.
    /// </summary>
    public bool Invert;
    /// <summary>
    /// Used by PopulateWithRandomChoices to pick the matching PathChoiceOverride chances at each
    /// branch.
    /// </summary>
    [HideInInspector]
    public SpawnGroup OriginalGroup; // Helps set nearest to position.

    private Transform m_currentTransform;
    /// <summary>
    /// Cached by UpdatePathLength. It stays 0 until a Refresh runs with a Path assigned.
    /// </summary>
    private float m_pathLength;
    /// <summary>
    /// IsHiddenPath of the section the object was last placed in. UpdatePosition compares against
    /// it to detect a change.
    /// </summary>
    private bool m_inHiddenPath;


    //
    // Accessors.
    //
    public float PathLength { get { return m_pathLength; } }



    /// <summary>
    /// Read by MoveAlongPath.GetIsInHiddenPath.
    /// </summary>
    public bool AnchoredInHiddenPath {get {return m_inHiddenPath;}}

    //
    // Update.
    //
    private void Update()
    {
        // Runs in edit mode too, so changing PathPosition or PathChoices in the inspector moves
        // the object right away.
        Refresh();
    }

    //
    // Awake.
    //
    private void Awake()
    {
        // A fresh component can have a null array. An empty array lets UpdatePosition read
        // PathChoices.Length without a null check.
        if (PathChoices == null)
            PathChoices = new int[0];

        // Cached for UpdatePosition, which needs Awake to have run before it writes the position.
        m_currentTransform = transform;
    }

    //
    // Refresh.
    //
    public void Refresh()
    {
        // UpdatePosition runs before UpdatePathLength, so an inverted position uses the previous
        // route length. After PathChoices changes, the next Refresh corrects it.
        UpdatePosition();
        UpdatePathLength();
    }

    //
    // Calculates the path's complete length.
    //
    private void UpdatePathLength()
    {
        if (Path == null)
            return;

        m_pathLength = Path.GetLength(PathChoices);
    }

    //
    // Slides the object along the path.
    //
    private void UpdatePosition()
    {
        if (Path == null)
            return;

        float currentPosition = PathPosition;
        // Example: route length 30 and PathPosition 5 give a position 25 along the route.
        if (Invert)
            currentPosition = m_pathLength - currentPosition;
        currentPosition = Mathf.Max(0, currentPosition);


        // Find the section.
        Section section = Path.StartSection;
        int pathChoiceIndex = 0;
        // Subtracts each section's length until the remaining distance falls inside a section. The
        // final section, which has no Next, takes whatever remains. With lengths 10, 8, 12 and
        // position 14, the walk stops in the second section at 4.
        while (section.Next != null && section.Next.Length > 0)
        {
            if (currentPosition < section.Length)
                break;

            currentPosition -= section.Length;
            int pathChoice = 0;
            // A choice is used up at every section with successors, even a section with only one.
            // GetLength and PopulateWithRandomChoices count choices the same way, so the three
            // stay in step.
            if (pathChoiceIndex < PathChoices.Length)
            {
                pathChoice = PathChoices[pathChoiceIndex];
                pathChoiceIndex++;
            }
            // Example: a stored choice of 5 at a section with 2 successors becomes 1.
            pathChoice = Mathf.Clamp(pathChoice, 0, section.Next.Length - 1);
            section = section.Next[pathChoice];
        }
        // Keeps a distance past the end of the final section at that section's end point.
        currentPosition = Mathf.Min(currentPosition, section.Length);

        m_currentTransform.position = section.GetAtPosition(currentPosition);

        // Going into or out of a hidden path, the object passes through the nearest hole.
        if (section.IsHiddenPath != m_inHiddenPath)
            HiddenPathAnimationController.ActivateHoleNear(m_currentTransform.position);
        // Stored after the comparison so the next call detects the following transition.
        m_inHiddenPath = section.IsHiddenPath;
    }

    //
    // Sets position to nearest to a position.
    //
    public void SetNearestToPosition(Vector3 p_position, bool p_forceUpdate = false)
    {
        // GetNodes removes duplicates, so a node in a shared section is counted once.
        Node[] nodes = Path.GetNodes().ToArray();

        // Find nearest node.
        float shortestDistance = Mathf.Infinity;
        // Nodes are compared by squared distance, which ranks them the same as true distance. On a
        // tie the earlier node is kept.
        int nodeIndex = 0;
        Section nodeSection = null;
        for (int i = 0; i < nodes.Length; i++)
        {
            float currentDistance = Vector3.SqrMagnitude(nodes[i].transform.position - p_position);
            if (currentDistance < shortestDistance)
            {
                shortestDistance = currentDistance;
                nodeIndex = i;
                nodeSection = nodes[i].Owner;
            }
        }

        // Get path with random choices until the node's section is touched.
        List<int> randomChoices = new List<int>();
        bool success = false;
        Section currentSection = null;
        float currentDistanceToSection = 0;
        // Tries at most 10 random routes. If none reaches nodeSection, currentSection is left at
        // the final section of the last route tried, and that route's choices are still stored.
        for (int i = 0; i < 10 && !success; i++)
        {
            PopulateWithRandomChoices(randomChoices);
            currentSection = Path.StartSection;
            currentDistanceToSection = 0;

            int randomChoiceIndex = 0;
            while (true)
            {
                // Tested before the dead-end check, so a final section that holds the target still
                // counts as reached.
                if (currentSection == nodeSection)
                {
                    success = true;
                    break;
                }

                if (currentSection.Next == null || currentSection.Next.Length == 0)
                    break;

                currentDistanceToSection += currentSection.Length;
                // randomChoices was built by walking the same sections with the same choices. It
                // therefore has an entry for every step this walk takes.
                currentSection = currentSection.Next[randomChoices[randomChoiceIndex]];
                randomChoiceIndex++;
            }
        }

        // Find node index in section; a section with one predecessor starts its path with that
        // predecessor's last node. A section without the nearest node is entered at its start.
        int pathOffset = currentSection.Previous != null && currentSection.Previous.Length == 1 ? 1 : 0;
        // GetPath prepends one point when a section has a single predecessor. That shifts the
        // length-table index by one; for example, the third node uses entry 3.
        Node nearestNode = nodes[nodeIndex];
        nodeIndex = 0;
        for (int i = 0; i < currentSection.Nodes.Length; i++)
        {
            if (currentSection.Nodes[i] == nearestNode)
            {
                nodeIndex = i + pathOffset;
                break;
            }
        }

        // Sum of the full lengths of the sections before this one, plus the cumulative length up
        // to the node inside it.
        PathPosition = currentDistanceToSection + currentSection.GetDistance(nodeIndex);
        PathChoices = randomChoices.ToArray();
        // Refresh recomputes PathLength for the new choices, and the Invert conversion needs that
        // value.
        Refresh();
        if (Invert)
            PathPosition = PathLength - PathPosition;
        // Repositions immediately with the converted value instead of waiting for the next Update.
        if (p_forceUpdate)
            UpdatePosition();
    }


    //
    // Populates a list with random values.
    //
    private void PopulateWithRandomChoices(List<int> p_list)
    {
        // Cleared because the same list is refilled on each of the up-to-ten tries.
        p_list.Clear();
        Section section = Path.StartSection;
        // Appends one index for each section with successors along the route it builds. The list
        // length therefore equals the number of choices the route uses.
        while (section.Next != null && section.Next.Length > 0)
        {
            // Get random section based on chances.
            float[] chances = null;
            // The first override whose Group equals OriginalGroup supplies the chances. Later
            // matches are ignored.
            for (int i = 0; i < section.PathChoiceOverrides.Length; i++)
            {
                Section.PathChoiceOverride pathOverride = section.PathChoiceOverrides[i];
                if (pathOverride.Group == OriginalGroup)
                {
                    chances = pathOverride.Chances;
                    break;
                }
            }

            int randomChoice;
            // With no matching override the choice is uniform. The integer Random.Range excludes
            // its upper bound, so the result is a valid Next index.
            if (chances == null)
                randomChoice = Random.Range(0, section.Next.Length);
            else
                randomChoice = Utils.RandomIndex(chances);

            // Store choice.
            p_list.Add(randomChoice);

            // Next section.
            section = section.Next[randomChoice];
        }
    }

    //
    // Sets new random path choices.
    //
    public void GenerateRandomPathChoices()
    {
        // Only PathChoices is replaced. PathPosition is kept, and the length follows on the next
        // Refresh.
        List<int> choices = new List<int>();
        PopulateWithRandomChoices(choices);
        PathChoices = choices.ToArray();
    }

    /// <summary>
    /// Like SetNearestToPosition, but the node is scored against both positions. The exact spot is
    /// then found by sampling the reached section.
    /// </summary>
    public void SetNearestToPositionMinion(Vector3 p_playerPosition, Vector3 p_position)
    {
        Node[] nodes = Path.GetNodes().ToArray();
        // Find nearest node.
        float shortestDistance = Mathf.Infinity;
        int nodeIndex = 0;
        Section nodeSection = null;
        for (int i = 0; i < nodes.Length; i++)
        {
            // The score is the sum of squared distances to both points, which favours nodes
            // between them. Example: 3 units from the player and 4 from p_position gives 9 + 16 =
            // 25.
            float currentDistance = Vector3.SqrMagnitude(nodes[i].transform.position - p_playerPosition) + Vector3.SqrMagnitude(nodes[i].transform.position - p_position);
            if (currentDistance < shortestDistance)
            {
                shortestDistance = currentDistance;
                nodeIndex = i;
                nodeSection = nodes[i].Owner;
            }
        }
        // Get path with random choices until the node's section is touched.
        List<int> randomChoices = new List<int>();
        bool success = false;
        Section currentSection = null;
        float currentDistanceToSection = 0;
        // Declared outside the loop but reset on every try.
        int randomChoiceIndex = 0;
        for (int i = 0; i < 10 && !success; i++)
        {
            PopulateWithRandomChoices(randomChoices);
            currentSection = Path.StartSection;
            currentDistanceToSection = 0;
            randomChoiceIndex = 0;
            while (true)
            {
                if (currentSection == nodeSection)
                {
                    success = true;
                    break;
                }
                if (currentSection.Next == null || currentSection.Next.Length == 0)
                    break;
                currentDistanceToSection += currentSection.Length;
                currentSection = currentSection.Next[randomChoices[randomChoiceIndex]];
                randomChoiceIndex++;
            }
        }
        // Find node index in section; a section without the nearest node is entered at its start.
        Node nearestNode = nodes[nodeIndex];
        // No predecessor offset is applied here. The sampling below sets the final in-section
        // distance.
        nodeIndex = 0;
        for (int i = 0; i < currentSection.Nodes.Length; i++)
        {
            if (currentSection.Nodes[i] == nearestNode)
            {
                nodeIndex = i;
                break;
            }
        }
        // Used only as the starting best value. The first sample always replaces it, because
        // minDistance starts at infinity.
        float currentSectionPath = currentSection.GetDistance(nodeIndex);
        PathChoices = randomChoices.ToArray();
        // Samples 100 points from 0 up to just below the section's Length and keeps the one
        // nearest p_position. Example: with Length 20 the step is 0.2 and the last sample is 19.8.
        float STEPS = 100;
        float minDistance = Mathf.Infinity;
        float bestLeft = currentSectionPath;
        randomChoiceIndex--;
        float left = 0;
        float right = currentSection.Length;
        for (int j = 0; j < STEPS; j++)
        {
            float currentValue = Mathf.Lerp(left, right, j / STEPS);
            Vector3 currentPos = currentSection.GetAtPosition(currentValue);
            if (minDistance > Vector3.Distance(currentPos, p_position))
            {
                minDistance = Vector3.Distance(currentPos, p_position);
                bestLeft = currentValue;
            }
        }
        // Combines the length before the section with the best sampled distance inside it.
        PathPosition = currentDistanceToSection + bestLeft;
        Refresh();
        if (Invert)
            PathPosition = PathLength - PathPosition;
        // Always repositions immediately, unlike SetNearestToPosition.
        UpdatePosition();
    }
}
