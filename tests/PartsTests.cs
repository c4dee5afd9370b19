/*
 * Tests for four game parts: a grid path-finder, a tail that swings behind a moving runner, a
 * sprite switcher and a chain of menu panels. Each fixture builds its objects inside Frames.Load,
 * then drives time with Frames.Run and asserts on positions, sprite names and panel flags. The
 * grid tests share one 5 by 5 all-road field made by Field, then change single cells by index x +
 * 5 * y.
 */
using System.Collections.Generic;
using game;
using UnityEngine;
using Xunit;

public class WayFieldTests
{
    // 5 x 5 cells of one unit, cell (x, y) at position (x - 2, y - 2)
    static WayField Field()
    {
        WayField field = null;
        Frames.Load(() =>
        {
            field = new GameObject("way_field").AddComponent<WayField>();
            field.hCount = 5; field.wCount = 5;
            field.AB = new Vector2(0, 1); field.BC = new Vector2(1, 0);
            // The counts are set before TryResize, and SetCell then marks indexes 0 to 24 as road,
            // so every cell of the grid starts open.
            field.TryResize();
            for (int i = 0; i < 25; i++) field.SetCell(i, ROAD_CELL_TYPE.ROAD);
        });
        return field;
    }

    [Fact]
    public void PathGoesAroundWallsAndBuildings()
    {
        var field = Field();
        // Cells (2,1) and (2,3) get walls and (2,2) a building, so column 2 stays open only at
        // rows 0 and 4.
        field.AddToCell(2 + 5 * 1, ROAD_CELL_TYPE.WALL);
        field.AddToCell(2 + 5 * 2, ROAD_CELL_TYPE.BUILDING);
        field.AddToCell(2 + 5 * 3, ROAD_CELL_TYPE.WALL);

        // From cell (0,2) to cell (4,2) the path must detour through row 0 or row 4: 2 + 2 steps
        // to reach (2,0) and 2 + 2 more to the goal, 8 unit steps and so 9 points.
        var path = field.FindPath(new Vector2(-2, 0), new Vector2(2, 0));

        Assert.Equal(new Vector2(-2, 0), path[0]);
        Assert.Equal(new Vector2(2, 0), path[path.Count - 1]);
        // Every point must sit on a cell that compares equal to plain ROAD, and neighbouring
        // points must be exactly one unit apart, which rules out diagonal moves.
        foreach (var p in path) Assert.True(field.PositionToCell(p) == ROAD_CELL_TYPE.ROAD);
        for (int i = 1; i < path.Count; i++) Assert.Equal(1f, Vector2.Distance(path[i - 1], path[i]), 3);
        Assert.Equal(9, path.Count);
        // When start and goal are the same position, the path is that single point.
        Assert.Equal(new[] { new Vector2(-2, 0) }, field.FindPath(new Vector2(-2, 0), new Vector2(-2, 0)));
    }

    [Fact]
    public void BlockedRoadGivesNaNThenTheFirstBlockedCell()
    {
        var field = Field();
        // All of column 2 is now closed, and the building at row 2 sits at position (0,0), on the
        // straight line between start and goal.
        for (int y = 0; y < 5; y++) field.AddToCell(2 + 5 * y, y == 2 ? ROAD_CELL_TYPE.BUILDING : ROAD_CELL_TYPE.WALL);

        var path = field.FindPath(new Vector2(-2, 0), new Vector2(2, 0));

        // With no route, FindPath is expected to return two points: a NaN marker, then position
        // (0,0), the building cell on that row.
        Assert.Equal(2, path.Count);
        Assert.True(float.IsNaN(path[0].x));
        Assert.Equal(new Vector2(0, 0), path[1]);
        // In this three-point list, index 2 is (0,0), the point on the building, and that index is
        // what GetPathDangerIndex must report.
        Assert.Equal(2, field.GetPathDangerIndex(new List<Vector2> { new Vector2(-2, 0), new Vector2(-1, 0), new Vector2(0, 0) }, ROAD_CELL_TYPE.BUILDING));
    }

    [Fact]
    public void ReachableCellsAreMarkedAndIndexesRoundTrip()
    {
        var field = Field();
        // Walls at cells (4,3) and (3,4) shut in corner cell 24, and removing ROAD from cell 0
        // leaves that cell EMPTY.
        field.SetCell(4 + 5 * 3, ROAD_CELL_TYPE.WALL);
        field.SetCell(3 + 5 * 4, ROAD_CELL_TYPE.WALL);
        field.RemoveFromCell(0, ROAD_CELL_TYPE.ROAD);

        // Marking from centre cell 12 gives a finite cost to each cell it reaches, while the
        // walled-in corner and the empty cell keep int.MaxValue.
        field.MarkAllReachablePointFrom(12);

        Assert.True(field.GetCost(13) < int.MaxValue);
        Assert.Equal(int.MaxValue, field.GetCost(4 + 5 * 4));
        Assert.Equal(int.MaxValue, field.GetCost(0));
        Assert.True(field.isCellType(0, ROAD_CELL_TYPE.EMPTY));
        // An index outside the grid reads as WALL.
        Assert.Equal(ROAD_CELL_TYPE.WALL, field.GetType(-1));
        for (int i = 0; i < 25; i++) Assert.Equal(i, field.PositionToFullIndex(field.FullIndexToPosition(i)));
    }
}

public class TailTests
{
    [Fact]
    public void TailSwingsBehindItsRunnerAndKeepsItsLength()
    {
        Test test = null;
        Frames.Load(() =>
        {
            test = new GameObject("runner").AddComponent<Test>();
            // The runner starts at (5,3) with the tail half a unit below it, and the target lies
            // ten units along +x, so the runner heads right.
            test.transform.position = new Vector3(5, 3, 0);
            test.runDirection = test.transform;
            test.target = new GameObject("target").transform;
            test.target.position = new Vector3(15, 3, 0);
            test.Tail = new GameObject("tail").transform;
            test.Tail.position = new Vector3(5, 2.5f, 0);
        });

        // the tail's place relative to the runner
        Frames.Run(1);
        // Offsets are taken from the runner because the runner itself keeps moving.
        var mid = test.Tail.position - test.transform.position;
        Frames.Run(3);
        var end = test.Tail.position - test.transform.position;

        // Scaling y by 2 puts each offset on a unit circle, so the tail moves on an ellipse with
        // half-width 1 and half-height 0.5, the same ellipse the starting offset (0,-0.5) lies on;
        // after 4 s it settles at (-1,0), straight behind.
        Assert.True(mid.x < 0 && mid.y < 0);
        Assert.Equal(-1f, end.x, 2);
        Assert.Equal(0f, end.y, 2);
        Assert.Equal(1f, new Vector2(mid.x, mid.y * 2).magnitude, 3);

        // with no way to go, the tail stays
        test.target.position = test.transform.position;
        Frames.Run(0.1f);
        Assert.Equal(end, test.Tail.position - test.transform.position);
    }
}

public class ImageHolderTests
{
    /// <summary>
    /// Puts a child with four sprites, frame0 to frame3, under a parent object, drawn through a UI
    /// Image when image is true and through a SpriteRenderer otherwise, so both render paths get
    /// tested.
    /// </summary>
    static CImageHolder Holder(bool image = false)
    {
        CImageHolder holder = null;
        Frames.Load(() =>
        {
            var child = new GameObject("main_image");
            child.transform.SetParent(new GameObject("building").transform);
            if (image) child.AddComponent<UnityEngine.UI.Image>(); else child.AddComponent<SpriteRenderer>();
            holder = child.AddComponent<CImageHolder>();
            for (int i = 0; i < 4; i++) holder.addSprite(Scenes.Sprite("frame" + i));
        });
        return holder;
    }

    [Fact]
    public void SpritesSwitchByIndexAndRatio()
    {
        var holder = Holder();
        var renderer = holder.GetComponent<SpriteRenderer>();

        // SetSpriteByIndex returns true only when it changes the sprite: asking for index 2 again,
        // or for index 4 past the last of four, gives false.
        Assert.True(holder.SetSpriteByIndex(2));
        Assert.Equal("frame2", renderer.sprite.name);
        Assert.False(holder.SetSpriteByIndex(2));
        Assert.False(holder.SetSpriteByIndex(4));
        // With four sprites, a ratio of 0.3 is expected to select index 1.
        holder.switchImageByRatio(0.3f);
        Assert.Equal(1, holder.currentIndex);
        holder.setLastSprite();
        Assert.Equal("frame3", renderer.sprite.name);
        holder.removeLastSprites(2);
        Assert.Equal(2, holder.getCount());
    }

    [Fact]
    public void TimerRunsThroughTheSpritesAndBack()
    {
        var holder = Holder(image: true);
        var image = holder.GetComponent<UnityEngine.UI.Image>();

        // A one-second run forward through the four sprites is on frame1 and still animating at
        // 0.3 s, and by 1.1 s it has stopped on the last frame.
        holder.autoUpdate(1f);
        Frames.Run(0.3f);
        Assert.True(holder.anim_enabled);
        Assert.Equal("frame1", image.sprite.name);
        Frames.Run(0.8f);
        Assert.False(holder.anim_enabled);
        Assert.Equal("frame3", image.sprite.name);

        // A negative duration runs backwards and reaches frame0 within 0.7 s.
        holder.autoUpdate(-0.6f);
        Frames.Run(0.7f);
        Assert.Equal("frame0", image.sprite.name);
    }
}

public class GamePanelTests
{
    [Fact]
    public void ChildOpensOnlyFromCurrentParentAndEscapeClosesTheTop()
    {
        GamePanel menu = null, players = null, create = null;
        Frames.Load(() =>
        {
            menu = new GameObject("menu").AddComponent<GamePanel>();
            players = new GameObject("players").AddComponent<GamePanel>();
            create = new GameObject("create").AddComponent<GamePanel>();
            // Scenes.Set assigns the Parent member by name, chaining menu, players and create, and
            // both children start inactive.
            Scenes.Set(players, "Parent", menu);
            Scenes.Set(create, "Parent", players);
            players.gameObject.SetActive(false);
            create.gameObject.SetActive(false);
        });
        Frames.Run(0.1f);

        // The parent of create, players, is not current yet, so this Open leaves create inactive.
        create.Open();
        Assert.False(create.gameObject.activeSelf);
        players.Open();
        Frames.Run(0.1f);
        create.Open();
        Frames.Run(0.1f);
        Assert.True(create.isCurent);
        Assert.False(menu.isCurent || players.isCurent);

        // Each CloseCurentPanel deactivates the top panel and makes its parent current again.
        GamePanel.CloseCurentPanel();
        Assert.False(create.gameObject.activeSelf);
        Assert.True(players.isCurent);
        GamePanel.CloseCurentPanel();
        Assert.False(players.gameObject.activeSelf);
        Assert.True(menu.isCurent);
    }
}
