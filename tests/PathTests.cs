/*
 * Checks path geometry and movement on a small fork: a straight start, a visible right branch and
 * a hidden left branch, both joining an end section. BuildPath wires each section's Next and
 * Previous and sends OnDrawGizmos so section lengths get measured; every test that reads lengths
 * or anchors calls it first. AnchorToPath turns a distance along a route into a world position,
 * with PathChoices picking the branch at each fork. MoveAlongPath advances that distance over
 * time, HiddenPathAnimationController plays holes where walkers enter or leave hidden branches,
 * and spawners put new minions onto the path.
 */
using System.Linq;
using Branevia.RegularShow;
using UnityEngine;
using Xunit;
using static Scenes;

public class PathTests : WorldTest
{
    /// <summary>
    /// Filled by BuildPath and shared by the test that called it.
    /// </summary>
    private Path m_path;
    private Section m_start, m_right, m_left, m_end;

    private static Section NewSection(Path path, string name, params Vector3[] nodes)
    {
        // Nodes are children of their section, each with a 0.75 radius sphere collider; the width
        // test expects 1.5, twice that radius.
        Section section = Child<Section>(path.gameObject, name);
        section.Nodes = nodes.Select((p, i) =>
        {
            Node node = Child<Node>(section.gameObject, name + "_node" + i);
            node.transform.position = p;
            node.gameObject.AddComponent<SphereCollider>().radius = 0.75f;
            return node;
        }).ToArray();
        return section;
    }

    /// <summary>A straight start that forks right and left (hidden), both joining an end section.</summary>
    private Path BuildPath()
    {
        m_path = Make<Path>("path");
        m_start = NewSection(m_path, "start", new Vector3(0, 0, 0), new Vector3(0, 0, 5), new Vector3(0, 0, 10));
        m_right = NewSection(m_path, "right", new Vector3(0, 0, 15), new Vector3(0, 0, 20));
        m_left = NewSection(m_path, "left", new Vector3(-5, 0, 15), new Vector3(-5, 0, 20));
        m_end = NewSection(m_path, "end", new Vector3(0, 0, 25), new Vector3(0, 0, 30));
        // Only the left branch is hidden, so only route choice 1 passes through a hidden section.
        m_left.IsHiddenPath = true;
        m_path.StartSection = m_start;
        // The order of Next sets the choice index: 0 is the right branch, 1 the left one.
        m_start.Next = new[] { m_right, m_left };
        m_right.Previous = m_left.Previous = new[] { m_start };
        m_right.Next = m_left.Next = new[] { m_end };
        m_end.Previous = new[] { m_right, m_left };
        // The editor's part: gizmos work out the section lengths.
        foreach (Section s in new[] { m_start, m_right, m_left, m_end }) s.SendMessage("OnDrawGizmos");
        return m_path;
    }

    [Fact]
    public void SectionsMeasureTheirSplineAndPathsSumARoute()
    {
        BuildPath();
        // Each piece is measured with 20 chords, up to its end point.
        Assert.Equal(10, m_start.Length, 3);
        Assert.Equal(5, m_start.GetDistance(1), 3);
        Assert.Equal(0, m_start.GetDistance(9));
        Assert.True(Near(new Vector3(0, 0, 7.5f), m_start.GetAtPosition(7.5f), 0.3f));
        // Positions before the start clamp to the first node and positions past the length clamp
        // to the last.
        Assert.True(Near(Vector3.zero, m_start.GetAtPosition(-3)));
        Assert.True(Near(new Vector3(0, 0, 10), m_start.GetAtPosition(50)));
        // On a straight run along z the gradient points along +z and has no x part.
        Assert.True(m_start.GetGradientAtPercent(1).z > 0 && Mathf.Abs(m_start.GetGradientAtPercent(0.5f).x) < 0.01f);
        // The right branch starts from the start section's last node.
        // Its spline runs from the start's last node to the end's first one.
        Assert.Equal(15, m_right.Length, 3);

        // An empty choice list takes the first branch, the right one.
        float right = m_path.GetLength(new int[0]);
        Assert.Equal(m_start.Length + m_right.Length + m_end.Length, right, 3);
        Assert.Equal(m_start.Length + m_left.Length + m_end.Length, m_path.GetLength(new[] { 1 }), 3);
        // Choice 7 is past the two branches, yet it gives the same length as choice 1.
        Assert.Equal(m_path.GetLength(new[] { 1 }), m_path.GetLength(new[] { 7 }), 3);
        // 3 + 2 + 2 + 2 = 9 nodes, counting both branches.
        Assert.Equal(9, m_path.GetNodes().Count);
    }

    [Fact]
    public void PathStartTurnsNodeCollidersOffAndNodesKnowTheirWidthAndOwner()
    {
        BuildPath();
        Node node = m_start.Nodes[1];
        Assert.Equal(1.5f, node.Width);
        Assert.Same(m_start, node.Owner);
        // One frame after start, the path has turned the node colliders off.
        Host.Frame();
        Assert.False(node.GetComponent<Collider>().enabled);

        Node bare = Child<Node>(m_path.gameObject, "bare");
        // A node without a collider or section reports width 1 and no owner.
        Assert.Equal(1, bare.Width);
        Assert.Null(bare.Owner);

        m_start.AddNewNode(3);
        Assert.Equal(4, m_start.Nodes.Length);
        // The new fourth node is expected about 3 units past the last node at z 10.
        Assert.True(Near(new Vector3(0, 0, 13), m_start.Nodes[3].transform.position, 0.1f));
    }

    private AnchorToPath Anchor(int[] choices, float position)
    {
        // Fields are set while inactive and applied before Refresh places the walker.
        var anchor = MakeInactive<AnchorToPath>("walker");
        anchor.Path = m_path;
        anchor.PathChoices = choices;
        anchor.PathPosition = position;
        anchor.gameObject.SetActive(true);
        anchor.Refresh();
        anchor.Refresh();
        return anchor;
    }

    [Fact]
    public void AnchorFollowsItsRouteAndHoldsAtTheEnds()
    {
        BuildPath();
        // Position 15 on route 1 is 5 past the start's length of 10, inside the hidden left
        // branch, whose nodes lie at x -5.
        AnchorToPath anchor = Anchor(new[] { 1 }, 15);
        Assert.True(anchor.AnchoredInHiddenPath);
        Assert.True(anchor.transform.position.x < -2);
        Assert.Equal(m_path.GetLength(new[] { 1 }), anchor.PathLength, 3);

        // 1000 is past the route, so the walker holds at the last node, z 30, which is not in a
        // hidden section.
        anchor.PathPosition = 1000;
        anchor.Refresh();
        Assert.True(Near(new Vector3(0, 0, 30), anchor.transform.position));
        Assert.False(anchor.AnchoredInHiddenPath);
        anchor.PathPosition = -4;
        anchor.Refresh();
        Assert.True(Near(Vector3.zero, anchor.transform.position));

        // Inverted, distance is counted from the route's end, so position 0 is at z 30.
        anchor.Invert = true;
        anchor.PathPosition = 0;
        anchor.Refresh();
        Assert.True(Near(new Vector3(0, 0, 30), anchor.transform.position));
    }

    [Fact]
    public void AnchorSnapsToTheNearestNodeOfAPath()
    {
        BuildPath();
        AnchorToPath anchor = Anchor(new int[0], 0);
        // The nearest node to (0.3, 0, 4.6) is start node 1 at z 5, so the position becomes that
        // node's distance.
        anchor.SetNearestToPosition(new Vector3(0.3f, 0, 4.6f));
        Assert.Equal(m_start.GetDistance(1), anchor.PathPosition);
        Assert.True(Near(new Vector3(0, 0, 5), anchor.transform.position, 0.05f));
        anchor.Invert = true;
        anchor.SetNearestToPosition(new Vector3(0.2f, 0, 9.8f), true);
        // Inverted, the position is the route length minus the distance of the node at z 10.
        Assert.Equal(anchor.PathLength - m_start.GetDistance(2), anchor.PathPosition, 3);
        Assert.True(Near(new Vector3(0, 0, 10), anchor.transform.position, 0.3f));
        anchor.Invert = false;

        // The right branch's path starts with the start section's last node.
        m_start.PathChoiceOverrides = new[] { new Section.PathChoiceOverride { Chances = new[] { 1f, 0f } } };
        anchor.SetNearestToPosition(new Vector3(0.2f, 0, 19.7f), true);
        Assert.True(Near(new Vector3(0, 0, 20), anchor.transform.position, 0.05f));

        // The result lies at z 2.2, between nodes, not snapped to one.
        anchor.SetNearestToPositionMinion(new Vector3(0, 0, 0), new Vector3(0.5f, 0, 2.2f));
        Assert.True(Near(new Vector3(0, 0, 2.2f), anchor.transform.position, 0.15f));

        // Routes that miss the nearest node's section enter the one where they end at its start.
        m_start.PathChoiceOverrides[0].Chances = new[] { 0f, 1f };
        // Three more nodes lengthen the end section, and OnDrawGizmos must run again so its length
        // is measured anew.
        for (int i = 2; i < 5; i++) m_end.AddNewNode(i);
        m_end.SendMessage("OnDrawGizmos");
        anchor.SetNearestToPosition(new Vector3(0.2f, 0, 15.1f));
        // (0.2, 0, 15.1) is nearest the right branch's first node, but the route takes the left
        // branch, so the position is where the end section begins on that route: start length plus
        // left length.
        Assert.Equal(m_start.Length + m_left.Length, anchor.PathPosition, 3);
    }

    [Fact]
    public void RandomRoutesHonourTheGroupsWeightedOverrides()
    {
        BuildPath();
        SpawnGroup group = Make<SpawnGroup>();
        // The override names this group, and the anchor's OriginalGroup is set to it, so its
        // weights of 0 and 1 decide the first fork.
        m_start.PathChoiceOverrides = new[] { new Section.PathChoiceOverride { Group = group, Chances = new[] { 0f, 1f } } };
        AnchorToPath anchor = Anchor(new int[0], 0);
        anchor.OriginalGroup = group;
        // Twenty draws with a zero weight on choice 0 show the pick never falls on it.
        for (int i = 0; i < 20; i++)
        {
            anchor.GenerateRandomPathChoices();
            Assert.Equal(new[] { 1, 0 }, anchor.PathChoices);
        }
        // With only index 2 carrying weight, it is always the one returned.
        Assert.Equal(2, Utils.RandomIndex(new[] { 0f, 0f, 3f }));
    }

    private static Animation[] Holes(HiddenPathAnimationController holes, params Vector3[] positions)
    {
        Animation[] animations = positions.Select(p =>
        {
            // Each hole gets a one-second "hole_action" clip, and the holes go into the
            // controller's private LevelHoles field.
            Animation hole = Clip(Child(holes.gameObject, "hole"), "hole_action", 1);
            hole.transform.position = p;
            return hole;
        }).ToArray();
        Set(holes, "LevelHoles", animations.Select(a => a.transform).ToArray());
        holes.gameObject.SetActive(true);
        return animations;
    }

    [Fact]
    public void MoveAlongPathWalksAtTheCharactersSpeedUpToTheEnd()
    {
        Level level = Level.Build();
        BuildPath();
        Animation[] holes = Holes(MakeInactive<HiddenPathAnimationController>(), new Vector3(0, 0, 10), new Vector3(0, 0, 25));
        // Speed 10 makes the walker cover 15 units in 1.5 s: past the start's 10 and 5 into the
        // hidden left branch.
        Character minion = Level.Unit<Character>(level.Root.transform, "walker", Character.CharacterName.EnemyHotDog, Character.CharacterType.Minion, true, Level.Stats(50, 1, speed: 10), Vector3.zero, "Default");
        AnchorToPath anchor = minion.gameObject.AddComponent<AnchorToPath>();
        anchor.Path = m_path;
        anchor.PathChoices = new[] { 1 };
        MoveAlongPath mover = minion.gameObject.AddComponent<MoveAlongPath>();
        minion.gameObject.SetActive(true);
        Host.Run(1.5f);
        Assert.True(mover.GetIsInHiddenPath());
        Assert.True(minion.IsInHiddenPath);
        // It goes into the hidden branch through the hole there, and comes out through the other.
        Assert.Equal((1, 0), (holes[0].PlayHistory.Count, holes[1].PlayHistory.Count));
        // After 5.5 s in all the walker has gone well past the route's length, so it exits through
        // the hole at z 25 and holds at the end.
        Host.Run(4f);
        Assert.Equal((1, 1), (holes[0].PlayHistory.Count, holes[1].PlayHistory.Count));
        Assert.Equal(anchor.PathLength, anchor.PathPosition, 3);
        Assert.True(Near(new Vector3(0, 0, 30), minion.transform.position));
    }

    [Fact]
    public void InTheTutorialTheWalkerMayOverrunThePathEnd()
    {
        Level level = Level.Build(tutorial: true);
        BuildPath();
        Character minion = Level.Unit<Character>(level.Root.transform, "walker", Character.CharacterName.EnemyHotDog, Character.CharacterType.Minion, true, Level.Stats(50, 1, speed: 10), Vector3.zero, "Default");
        // Adding MoveAlongPath also yields an AnchorToPath, which is given the path here.
        minion.gameObject.AddComponent<MoveAlongPath>().GetComponent<AnchorToPath>().Path = m_path;
        minion.gameObject.SetActive(true);
        Host.Run(5f);
        // At speed 10 for 5 s, the tutorial walker's distance keeps growing past 45 while its
        // transform stays at the last node.
        Assert.True(minion.GetComponent<AnchorToPath>().PathPosition > 45);
        Assert.True(Near(new Vector3(0, 0, 30), minion.transform.position));
    }

    [Fact]
    public void HiddenPathHolePlaysAtTheNearestHole()
    {
        // Called before any controller exists; the test expects this to pass without failing.
        HiddenPathAnimationController.ActivateHoleNear(Vector3.zero);
        var holes = MakeInactive<HiddenPathAnimationController>();
        Animation[] animations = Holes(holes, new Vector3(0, 0, 0), new Vector3(4, 0, 0), new Vector3(-4, 0, 0));
        // A second controller on the same object is gone after a frame, leaving the first.
        var second = holes.gameObject.AddComponent<HiddenPathAnimationController>();
        Host.Frame();
        Assert.False(second);

        // (3, 0, 1) is nearest the hole at x 4.
        HiddenPathAnimationController.ActivateHoleNear(new Vector3(3, 0, 1));
        Assert.True(animations[1].IsPlaying("hole_action"));
        // (-2, 0, 0) is 2 from both the hole at 0 and the one at -4; the tie is expected to go to
        // the first hole.
        HiddenPathAnimationController.ActivateHoleNear(new Vector3(-2, 0, 0));
        Assert.False(animations[2].IsPlaying("hole_action"));
        Assert.True(animations[0].IsPlaying("hole_action"));
    }

    [Fact]
    public void StartedEnabledSpawnersPutTheirGroupsOnThePath()
    {
        Level level = Level.Build();
        BuildPath();
        GameObject prefab = Prefab("minion");
        Character unit = prefab.AddComponent<Character>();
        // The character type is private, so it is set through Set; speed 2 keeps the minion slow.
        Set(unit, "m_characterType", Character.CharacterType.Minion);
        unit.m_stats = Level.Stats(50, 1, speed: 2);
        prefab.AddComponent<Minion>();
        SpawnGroup group = Make<SpawnGroup>("group");
        group.Minions = new[] { prefab };
        Spawner spawner = Make<Spawner>("spawner");
        spawner.Path = m_path;
        spawner.Groups = new[] { group };
        spawner.Interval = 3;
        var manager = Make<SpawnerManager>();

        // A spawner disabled before StartSpawners creates nothing in four seconds.
        spawner.EnableSpawner = false;
        SpawnerManager.Instance.StartSpawners();
        Host.Run(4f);
        Assert.Empty(Object.FindObjectsOfType(typeof(Minion)));

        spawner.EnableSpawner = true;
        // Once enabled, a minion appears within a frame, anchored for its group and marked as an
        // enemy.
        Host.Frame();
        Minion minion = (Minion)Object.FindObjectOfType(typeof(Minion));
        Assert.Same(group, minion.GetComponent<AnchorToPath>().OriginalGroup);
        Assert.True(minion.GetComponent<Character>().IsEnemy);
        Host.Run(1f);
        Assert.Same(minion.GetComponent<Character>(), minion._currentCharacter);
        // At speed 2 for one second the minion has moved past z 1.5.
        Assert.True(minion.transform.position.z > 1.5f);
        Host.Run(2.5f);
        // With Interval 3, a second minion exists 3.5 s after the first.
        Assert.Equal(2, Object.FindObjectsOfType(typeof(Minion)).Length);
    }
}
