/*
 * One segment of a branching path: ordered Nodes plus links to Previous and Next sections.
 * ProcessPath builds the point list, borrowing one node from a neighbour where needed, then the
 * iTween control points and a table of cumulative lengths. Length, GetDistance and GetAtPosition
 * read that table, so ProcessPath must have filled it; the results are serialized. GetBorders
 * offsets each point sideways by half its node's width, and both the gizmos and GenerateMesh use
 * those borders.
 */
using UnityEngine;
using System.Linq;



[ExecuteInEditMode]
public class Section : MonoBehaviour
{
    //
    // Subclasses.
    //
    [System.Serializable]
    public class PathChoiceOverride
    {
        /// <summary>
        /// Group selects which spawn group these chances apply to.
        /// </summary>
        public SpawnGroup Group;
        /// <summary>
        /// One weight per Next entry, used for random route generation.
        /// </summary>
        public float[] Chances;
    }


    //
    // Members.
    //
    public Node[] Nodes;
    /// <summary>
    /// With exactly one non-null entry, the path starts from that predecessor's last node.
    /// </summary>
    public Section[] Previous;
    /// <summary>
    /// An empty Next marks the end of a route.
    /// </summary>
    public Section[] Next;
    public PathChoiceOverride[] PathChoiceOverrides;
    public bool IsHiddenPath;

    /// <summary>
    /// GetPath output with borrowed neighbour points included. It is serialized so data built in
    /// the editor is available in play mode.
    /// </summary>
    [HideInInspector]
    [SerializeField]
    private Vector3[] m_processedPath;
    
    /// <summary>
    /// Spline control points from iTween.PathControlPointGenerator, which is what iTween.Interp
    /// samples.
    /// </summary>
    [SerializeField]
    [HideInInspector]
    private Vector3[] m_processedPoints;
    /// <summary>
    /// Cumulative curve length, one entry per processed point, starting at 0.
    /// </summary>
    [HideInInspector]
    [SerializeField]
    private float[] m_piecesLengths;
    public bool DoProcessPath = true;
    public bool DoGenerateMesh = true;
    private Section[] m_lastPrevious = new Section[0];

    private Section[] m_lastNext = new Section[0];

    //
    // Accessors.
    //
    private Section[] m_cleanPrevious { get { return CleanArray(Previous); } }
    /// <summary>
    /// Each access builds a new array with null entries removed, so repeated use in GetPath repeats
    /// that work.
    /// </summary>
    private Section[] m_cleanNext { get { return CleanArray(Next); } }

    /// <summary>
    /// The last cumulative entry, which needs the table filled by ProcessPath.
    /// </summary>
    public float Length { get { return m_piecesLengths[m_piecesLengths.Length - 1]; } }

    //
    // Returns the distance by index in the path.
    //
    public float GetDistance(int p_index)
    {
        // An index past the end of the table returns 0, not Length.
        if (p_index < m_piecesLengths.Length)
            return m_piecesLengths[p_index];
        return 0.0f;
    }


    //
    // Returns the point in the path given a percentage.
    //
    public Vector3 GetAtPercent(float percent)
    {
        // percent runs from 0 to 1 across the whole spline, including borrowed neighbour points.
        return iTween.Interp(m_processedPoints, percent);
    }

    //
    // Returns the point givent a path position.
    //
    public Vector3 GetAtPosition(float position)
    {
        // Converts a distance to a percent through the length table, then samples the spline.
        return GetAtPercent(DistanceToPercent(position));
    }

    //
    // Returns the tangent at percentage.
    //
    public Vector3 GetGradientAtPercent(float percent)
    {
        // Central difference of width 0.01 around percent. If both ends clamp to the same bound
        // the window is widened. Example: percent 1.01 clamps both ends to 1, so left becomes
        // 0.995. The result is not normalized.
        float left = Mathf.Clamp01(percent - 0.005f);
        float right = Mathf.Clamp01(percent + 0.005f);
        if (Mathf.Abs(right - left) < 0.005f)
        {
            if (left < 0.5f)
                right += 0.005f;
            else
                left -= 0.005f;
        }

        return GetAtPercent(right) - GetAtPercent(left);
    }


    //
    // Populates the path complete length (in case of the path being changed)
    //
    private void ProcessPath()
    {
        // m_piecesLengths[k] is the curve length from the first point to point k, with 20 chords
        // per piece, the last ending on the piece's end point. For 3 points the entries are
        // [0, L1, L1+L2].
        m_processedPath = GetPath();
        // Control points are regenerated from the fresh point list, so the table and the spline
        // match.
        m_processedPoints = iTween.PathControlPointGenerator(m_processedPath);
        m_piecesLengths = new float[m_processedPath.Length];

        // Each piece between consecutive points is measured with 20 chords.
        const int STEPS = 20; // Number of iterations in each path piece to get the total length.
        // Carried across pieces so each piece's first chord starts where the previous piece ended.
        Vector3 lastPoint = iTween.Interp(m_processedPoints, 0);
        for (int currentPiece = 0; currentPiece < m_processedPath.Length - 1; currentPiece++)
        {
            float currentLength = 0;
            // The first piece skips i = 0 because lastPoint already holds percent 0. Later pieces
            // repeat the previous end point, which adds a zero-length chord.
            int start = (currentPiece == 0) ? 1 : 0;
            for (int i = start; i <= STEPS; i++)
            {
                // A piece-local step mapped to a global percent. With 4 points, piece 1 at i = 10
                // gives (1 + 0.5) / 3 = 0.5.
                float percent = (currentPiece + ((float)i / STEPS)) / (m_processedPath.Length - 1);
                Vector3 newPoint = iTween.Interp(m_processedPoints, percent);
                currentLength += Vector3.Distance(lastPoint, newPoint);
                lastPoint = newPoint;
            }
            // Stores the piece length plus the previous total, keeping the table sorted. With a
            // single point the loop does not run, and Length is 0.
            m_piecesLengths[currentPiece + 1] = currentLength;
            m_piecesLengths[currentPiece + 1] += m_piecesLengths[currentPiece];
        }
    }


    //
    // From a path position, returns a percentage value.
    //
    float DistanceToPercent(float position)
    {
        // Distances outside the section clamp to its ends.
        if (position <= 0.0f)
            return 0.0f;
        if (position >= Length)
            return 1.0f;

        // A miss returns the complement of the first larger entry's index. Example: table [0, 4,
        // 10] and position 7 give index 2, so the result is (1 + 3/6) / 2 = 0.75. An exact hit at
        // 4 gives 0.5.
        int nextPieceIndex = System.Array.BinarySearch<float>(m_piecesLengths, position);
        if (nextPieceIndex < 0)
            nextPieceIndex = ~nextPieceIndex;
        return (nextPieceIndex - 1 + (position - m_piecesLengths[nextPieceIndex - 1]) / (m_piecesLengths[nextPieceIndex] - m_piecesLengths[nextPieceIndex - 1])) / (m_piecesLengths.Length - 1);
    }


    //
    // Gets the actual path line, including points from previous and next sections.
    //
    private Vector3[] GetPath()
    {
        // Array size.
        int totalSize = Nodes.Length;
        // Each neighbour contributes at most one point.
        int peekPrev = 0;
        int peekNext = 0;
        // Continues the curve from the single predecessor's last node so the joint is smooth.
        if (m_cleanPrevious.Length == 1)
        {
            peekPrev = Mathf.Min(1, m_cleanPrevious[0].Nodes.Length);
            totalSize += peekPrev;
        }
        // Adds the successor's first node only when this section has a single successor and that
        // successor has more than one predecessor. Such a successor does not prepend a point
        // itself, so this curve reaches its start.
        if (m_cleanNext.Length == 1 && m_cleanNext[0].Previous.Length > 1)
        {
            peekNext = Mathf.Min(1, m_cleanNext[0].Nodes.Length);
            totalSize += peekNext;
        }

        // Create array.
        Vector3[] result = new Vector3[totalSize];
        Vector3 offset = Vector3.zero;
        for (int i = 0; i < peekPrev; i++)
        {
            // With peekPrev at 1 this takes the predecessor's last node.
            result[i] = m_cleanPrevious[0].Nodes[m_cleanPrevious[0].Nodes.Length - peekPrev + i].transform.position + offset;
        }
        for (int i = 0; i < this.Nodes.Length; i++)
        {
            result[peekPrev + i] = this.Nodes[i].transform.position + offset;
        }
        for (int i = 0; i < peekNext; i++)
        {
            result[peekPrev + this.Nodes.Length + i] = m_cleanNext[0].Nodes[i].transform.position + offset;
        }

        return result;
    }

    private void GetBorders(out Vector3[] p_left, out Vector3[] p_right)
    {
        // Matches GetPath's leading borrowed point, so index i maps back to the right node.
        int offset = 0;
        if (m_cleanPrevious.Length == 1)
            offset = 1;

        Vector3[] currentPath = GetPath();
        p_left = new Vector3[currentPath.Length];
        p_right = new Vector3[currentPath.Length];

        Vector3 pathOffset = 0.2f * Vector3.up;
        for (int i = 0; i < currentPath.Length; i++)
        {
            Vector3 up = Vector3.up;
            // Uses i over the point count as the percent, treating points as evenly spread along
            // the spline's parameter. The processed control points must match the current layout.
            Vector3 gradient = GetGradientAtPercent(i / (float)(currentPath.Length - 1));
            // The cross product with up gives a horizontal perpendicular to the path direction.
            // Left is its negation.
            Vector3 left = -Vector3.Cross(up, gradient).normalized;
            Vector3 right = Vector3.Cross(up, gradient).normalized;

            Node currentNode;
            // Maps a point index back to its node so the borrowed ends use the neighbour's width.
            if (i < offset)
                currentNode = m_cleanPrevious[0].Nodes[m_cleanPrevious[0].Nodes.Length - 1];
            else if (i - offset >= Nodes.Length)
                currentNode = m_cleanNext[0].Nodes[0];
            else
                currentNode = Nodes[i - offset];

            // Borders sit half the node width to each side, lifted 0.2 units.
            p_left[i] = currentNode.transform.position + (currentNode.Width / 2.0f) * left + pathOffset;
            p_right[i] = currentNode.transform.position + (currentNode.Width / 2.0f) * right + pathOffset;
        }
    }

    private void GenerateMesh()
    {
        // Adds any missing MeshFilter or MeshRenderer.
        if (GetComponent<MeshFilter>() == null)
            gameObject.AddComponent<MeshFilter>();
        if (this.renderer == null)
            gameObject.AddComponent<MeshRenderer>();

        MeshFilter meshFilter = GetComponent<MeshFilter>();
        // Reuses the existing shared mesh when there is one.
        Mesh currentMesh = meshFilter.sharedMesh;
        if (currentMesh == null)
            currentMesh = new Mesh();
        currentMesh.name = "_mesh for " + name;

        Vector3[] leftPath, rightPath;
        GetBorders(out leftPath, out rightPath);

        Vector3[] leftPoints = iTween.PathControlPointGenerator(leftPath);
        Vector3[] rightPoints = iTween.PathControlPointGenerator(rightPath);

        // Generate steps.
        float STEP = 0.2f / Length;
        Vector3 offset = -0.15f * Vector3.up;
        int pointCount = Mathf.CeilToInt(1.0f + 1.0f / STEP) * 2;
        Vector3[] verts = new Vector3[pointCount];
        Vector2[] uvs = new Vector2[pointCount];
        float percent = 0.0f;
        for (int i = 0; i < pointCount; i += 2)
        {
            // Left and right borders are sampled at the same percent of their own splines, forming
            // one vertex pair.
            verts[i] = iTween.Interp(leftPoints, percent) + offset;
            verts[i + 1] = iTween.Interp(rightPoints, percent) + offset;
            // Converted to local space because the mesh is drawn with this transform. The UVs then
            // project local x and z.
            verts[i] = transform.InverseTransformPoint(verts[i]);
            verts[i + 1] = transform.InverseTransformPoint(verts[i + 1]);
            uvs[i] = new Vector2(verts[i].x, verts[i].z);
            uvs[i + 1] = new Vector2(verts[i + 1].x, verts[i + 1].z);
            
            percent += STEP;
        }

        // Generate triangles indices.
        int trianglesCount = Mathf.CeilToInt(1.0f / STEP) * 6;
        int[] indices = new int[trianglesCount];
        for (int i = 0; i < trianglesCount; i += 6)
        {
            int current = i / 6;
            // Two triangles per quad between pairs current and current + 1. The vertex order sets
            // the facing.
            indices[i] = 2 * current + 2;
            indices[i + 1] = 2 * current + 1;
            indices[i + 2] = 2 * current;

            indices[i + 3] = 2 * current + 3;
            indices[i + 4] = 2 * current + 1;
            indices[i + 5] = 2 * current + 2;
        }

        // Apply mesh.
        currentMesh.triangles = null;
        currentMesh.vertices = verts;
        currentMesh.uv = uvs;
        currentMesh.SetIndices(indices, MeshTopology.Triangles, 0);
        meshFilter.mesh = currentMesh;
    }

    void OnDrawGizmos()
    {
        // ProcessPath runs on each gizmo draw, so the length table follows node edits in the
        // editor.
        ProcessPath();
        iTween.DrawPath(GetPath(), Color.cyan);
        
        Vector3[] left, right;
        GetBorders(out left, out right);
        iTween.DrawPath(left, Color.cyan);
        iTween.DrawPath(right, Color.cyan);
        foreach (var point in left)
        {
            Gizmos.color = Color.red;
            Gizmos.DrawSphere(point, 0.05f);
        }
        foreach (var point in right)
        {
            Gizmos.color = Color.red;
            Gizmos.DrawSphere(point, 0.05f);
        }
    }

    /// <summary>
    /// False if either array is null. Elements are compared by reference.
    /// </summary>
    private bool CompareArrays<T>(T[] p_prev, T[] p_next) where T : class
    {
        if (p_prev == null)
            return false;
        if (p_next == null)
            return false;
        if (p_prev.Length != p_next.Length)
            return false;
        for (int i = 0; i < p_prev.Length; i++)
        {
            if (p_prev[i] != p_next[i])
                return false;
        }
        return true;
    }

    /// <summary>
    /// A position of -1 appends. Example: inserting v at 1 into [a, b] gives [a, v, b].
    /// </summary>
    private T[] AddToArray<T>(T[] p_array, T p_value, int p_position = -1)
    {
        if (p_position == -1)
            p_position = p_array.Length;
        T[] result = new T[p_array.Length + 1];
        for (int i = 0; i < p_position; i++)
        {
            result[i] = p_array[i];
        }
        result[p_position] = p_value;
        for (int i = p_position + 1; i < result.Length; i++)
        {
            result[i] = p_array[i - 1];
        }
        return result;
    }

    /// <summary>
    /// Removes only the first occurrence. It returns the same array when the value is absent.
    /// </summary>
    private T[] RemoveFromArray<T>(T[] p_array, T p_value)
    {
        int index = System.Array.IndexOf(p_array, p_value);
        if (index == -1)
        {
            return p_array;
        }
        else
        {
            T[] result = new T[p_array.Length - 1];
            for (int i = 0; i < index; i++)
            {
                result[i] = p_array[i];
            }
            for (int i = index; i < result.Length; i++)
            {
                result[i] = p_array[i + 1];
            }
            return result;
        }
    }

    /// <summary>
    /// Repeats removal until no default entry remains. With nothing to remove, it returns the input
    /// array itself.
    /// </summary>
    private T[] CleanArray<T>(T[] p_array)
    {
        if (p_array == null)
            return new T[0];

        T[] result = p_array;
        while (System.Array.IndexOf(result, default(T)) != -1)
        {
            result = RemoveFromArray(result, default(T));
        }
        return result;
    }

    public void AddNewNode(int p_position)
    {
        Node newNode = new GameObject("_node").AddComponent<Node>();
        newNode.transform.parent = this.transform;
        Vector3 direccion = 3f * Vector3.forward;

        // With two or more nodes, the direction is the spline slope at the middle of piece
        // p_position, scaled to 3 units. Example: 5 path points and p_position 1 give a percent of
        // 1.5 / 4 = 0.375.
        if(Nodes.Length > 1)
            direccion = 3f * GetGradientAtPercent((p_position + 0.5f) / (GetPath().Length - 1)).normalized;
            
        // The new node is always placed after the last node's position, whatever p_position is.
        if (Nodes.Length == 0)
            newNode.transform.localPosition = Vector3.zero;
        else
            newNode.transform.localPosition = Nodes[Nodes.Length - 1].transform.localPosition + direccion;
        AddNode(newNode, p_position);
    }

    public void AddNode(Node p_node, int p_position)
    {
        // Nodes must not be null, and p_position must be between 0 and Nodes.Length, or -1.
        Nodes = AddToArray<Node>(Nodes, p_node, p_position);
    }
}
