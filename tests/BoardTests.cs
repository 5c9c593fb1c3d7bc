/*
 * Builds the Stage scene's objects by hand for a stage number, then traces chains of blocks with
 * press and drag messages and steps frames. The tests check booster placement and stock, how a
 * board with no move left is refilled, the tutorial's hint and panel steps, which blocks each
 * stage raises, when a clear is reported, and which traces are released. The tests read block
 * positions as blocks[y, x] throughout, and a sprite depth of 20 or 21 marks a raised block.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class BoardTests : GameTest
{
    [Fact]
    public void BoostersStandOnTheTopRowAndLeaveTheirStock()
    {
        var save = NewSaveData();
        // Each stock starts at 2, so placing a booster once leaves 1, as checked below.
        save.data.rainbowPoint = save.data.slowPoint = save.data.bombPoint = save.data.crossPoint = 2;
        var types = new[] { BlockManager.Type.SameColorRelease, BlockManager.Type.Slow, BlockManager.Type.Bomb, BlockManager.Type.CrossRelease };
        BlockManager.startCreateBlocks.AddRange(types);
        var board = Stage(3).blockManager;
        // The boosters fill columns 0 to 3 of the top row in list order, and column 4 stays a
        // normal block.
        Assert.Equal(types, Row(board, 0).Take(4).Select(b => b.type));
        Assert.Equal(BlockManager.Type.Normal, board.blocks[0, 4].type);
        var data = NewSaveData().data;
        Assert.Equal(new[] { 1, 1, 1, 1 }, new[] { data.rainbowPoint, data.slowPoint, data.bombPoint, data.crossPoint });

        // The next stage, with nothing chosen, places and charges none again.
        Object.Destroy(board.gameObject);
        Assert.All(Blocks(Stage(3).blockManager), b => Assert.Equal(BlockManager.Type.Normal, b.type));
        Assert.Equal(1, NewSaveData().data.bombPoint);
    }

    [Fact]
    public void BoardWithNoMoveLeftGetsOneWhenItsComboFinishes()
    {
        NewSaveData();
        var board = Stage(10).blockManager;
        var b = board.blocks;
        Trace(b[3, 0], b[3, 1], b[3, 2]);
        // No block has a neighbour of its colour.
        foreach (var block in Blocks(board)) block.blockColor = (block.indexX + 2 * block.indexY) % 5;
        Host.Frame(0.1f);
        // After the frame, some normal block must have at least two touching blocks of its type
        // and colour, which means a move now exists.
        Assert.Contains(Blocks(board), block => block.type == BlockManager.Type.Normal && Blocks(board).Count(n =>
            n != block && n.type == block.type && n.blockColor == block.blockColor
            && System.Math.Abs(n.indexX - block.indexX) <= 1 && System.Math.Abs(n.indexY - block.indexY) <= 1) >= 2);
        // The two enemies stay in place, and the panel under b[3, 3], which was not traced, keeps
        // its life.
        Assert.Equal((BlockManager.Type.Enemy, BlockManager.Type.Enemy), (b[1, 1].type, b[1, 4].type));
        Assert.Equal(1, b[3, 3].plateLife);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void StageOneHintsThenShowsThePanelStepAfterTwoCombos(bool swapFirst)
    {
        // A country other than jp gives the English text checked below. Stage two keeps the host's
        // default country and shows the Japanese text.
        cross.android.DevicePlugin.SimCountry = "us";
        NewSaveData();
        var tutorial = Stage(1);
        var board = tutorial.blockManager;
        // At least three blocks are lifted to depth 20 as the first hint.
        Assert.True(Blocks(board).Count(b => b.sprite.depth == 20) >= 3);
        // Any release, here a diagonal, lowers every hint block back to depth 0.
        Trace(board.blocks[0, 0], board.blocks[1, 1], board.blocks[2, 2]);
        Assert.All(Blocks(board), b => Assert.Equal(0, b.sprite.depth));
        Assert.False(tutorial.messageWindow.openFlag);
        Host.Frame(0.1f);
        Trace(board.blocks[3, 0], board.blocks[3, 1], board.blocks[3, 2]);
        Host.Frame(0.1f);
        // The panel step opens only after the second combo and two more frames.
        Host.Frame(0.1f);
        Assert.True(tutorial.messageWindow.openFlag);
        Assert.Equal("Break the background panel.", tutorial.messageWindow.text);
        var panelled = Blocks(board).Where(b => b.plateLife > 0).ToList();
        Assert.Equal(3, panelled.Count);
        // During the panel step each panelled block is lifted to depth 21, with its panel one step
        // behind it at depth 20.
        Assert.All(panelled, b => Assert.Equal((21, 20), (b.sprite.depth, b.plateSprite.depth)));
        // A swap before the click also puts the panels back behind their blocks.
        var swap = Row(board, 2).Skip(3).ToArray();
        foreach (var block in swap) block.blockColor = 0;
        if (swapFirst) Trace(swap);
        else Host.Click();
        Host.Frame(0.1f);
        Assert.False(tutorial.messageWindow.openFlag);
        // Either way, each block drops to depth 0 and its panel to -1, behind it.
        Assert.All(panelled, b => Assert.Equal((0, -1), (b.sprite.depth, b.plateSprite.depth)));
    }

    [Fact]
    public void StageTwoStartsAtThePanelStepAndItsClearIsReported()
    {
        NewSaveData();
        var tutorial = Stage(2);
        var board = tutorial.blockManager;
        Assert.True(tutorial.messageWindow.openFlag);
        Assert.Equal("後ろのパネルを壊しましょう", tutorial.messageWindow.text);
        // The panel step is already showing when the stage opens, with no combo needed.
        Assert.Equal((21, 20), (board.blocks[3, 0].sprite.depth, board.blocks[3, 0].plateSprite.depth));
        Trace(board.blocks[3, 0], board.blocks[3, 1], board.blocks[3, 2]);
        Host.Frame(0.1f);
        Assert.True(tutorial.stageModeManager.resultFlag);
        var report = WaitFor("history/insertUserAction")[0].fields;
        // The action category is the stage number here, and "1" for stage one in the test on
        // reports below.
        Assert.Equal(("device-1", "2"), (report["device_id"], report["action_category"]));
    }

    [Fact]
    public void StageSevenRaisesItemsAndStageTenEnemiesWithNeighbours()
    {
        NewSaveData();
        var board = Stage(7).blockManager;
        Assert.Equal(new[] { 1, 4 }, Raised(board));
        Object.Destroy(board.gameObject);
        // Raised returns y * 10 + x, so 14 is row 1, column 4. Stage ten lifts row 0 at columns 1
        // and 4, all of row 1 from column 0 to 5, and row 2 at columns 1 and 4.
        Assert.Equal(new[] { 1, 4, 10, 11, 12, 13, 14, 15, 21, 24 }, Raised(Stage(10).blockManager));
    }

    [Fact]
    public void ClearIsReportedOnlyWhileTheStarListIsShort()
    {
        var save = NewSaveData();
        // With eight star entries the stage-seven clear still shows its result, yet posts no
        // report. The first report found later comes from stage one.
        save.data.stageStars.AddRange(new int[8]);
        var board = Stage(7).blockManager;
        ClearBottomRow(board);
        Assert.True(board.stageModeManager.resultFlag);
        Object.Destroy(board.gameObject);
        // This leaves a single star entry, so the next clear is reported.
        save.data.stageStars.RemoveRange(1, 7);
        ClearBottomRow(Stage(1).blockManager);
        Assert.Equal("1", WaitFor("history/insertUserAction")[0].fields["action_category"]);
    }

    [Fact]
    public void ShortOtherColouredOrDetachedTracesAreNotReleased()
    {
        NewSaveData();
        var board = Stage(3).blockManager;
        var b = board.blocks;
        // The two-block trace is too short, the third trace's last block is not of the chain's
        // colour, and b[1, 2] does not touch b[3, 1]. So none of these releases anything or breaks
        // a panel.
        Trace(b[3, 0], b[3, 1]);
        Trace(b[3, 0], b[3, 1], b[2, 2]);
        Trace(b[3, 0], b[3, 1], b[1, 2]);
        Assert.Equal((0, 0, 1), (board.releaseTotal, board.comboCount, b[3, 0].plateLife));
        Trace(b[3, 0], b[3, 1], b[2, 1]);
        // Three blocks released as one combo take the panel under b[3, 0] from 1 to 0.
        Assert.Equal((3, 1, 0), (board.releaseTotal, board.comboCount, b[3, 0].plateLife));
        Host.Frame(0.1f);
        // One frame later both counters are back to zero.
        Assert.Equal((0, 0), (board.releaseTotal, board.comboCount));
    }

    // The Stage scene's objects, built inactive, fields set, then activated; one frame run.
    static Tutorial Stage(int number)
    {
        StageData.stageNumber = number;
        var root = new GameObject("Stage");
        root.SetActive(false);
        var stage = root.AddComponent<StageModeManager>();
        var board = root.AddComponent<BlockManager>();
        board.stageModeManager = stage;
        var tutorial = root.AddComponent<Tutorial>();
        tutorial.stageModeManager = stage;
        tutorial.blockManager = board;
        tutorial.messageWindow = BootScene.Window(root.transform, "MessageWindow");
        tutorial.fillter = BootScene.Child(root.transform, "Fillter");
        root.SetActive(true);
        Host.Frame(0.1f);
        return tutorial;
    }

    static void Trace(params Block[] chain)
    {
        // This mirrors a touch: press the first block, drag over the rest with the first block's
        // object as the argument, then release.
        chain[0].SendMessage("OnPress", true);
        foreach (var next in chain.Skip(1)) next.SendMessage("OnDragOver", chain[0].gameObject);
        chain[0].SendMessage("OnPress", false);
    }

    static void ClearBottomRow(BlockManager board)
    {
        var row = Row(board, board.blockTotalY - 1);
        // One colour across the whole row lets a single trace release all of it.
        foreach (var block in row) block.blockColor = 0;
        Trace(row);
        Host.Frame(0.1f);
    }

    static IEnumerable<Block> Blocks(BlockManager board) => board.blocks.Cast<Block>();

    static Block[] Row(BlockManager board, int y) => Enumerable.Range(0, board.blockTotalX).Select(x => board.blocks[y, x]).ToArray();

    static int[] Raised(BlockManager board) => Blocks(board).Where(b => b.sprite.depth == 21).Select(b => b.indexY * 10 + b.indexX).ToArray();
}
