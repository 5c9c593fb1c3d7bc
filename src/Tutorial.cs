/*
 * Runs a stage-specific tutorial on top of the block puzzle. At Start it checks the world mode and
 * stage number, and for stages 1, 2, 7 and 10 it swaps in a per-frame update routine, sets the
 * message window text and registers callbacks by method name with the block and stage managers.
 * Each update routine raises chosen blocks to a higher sprite depth once, using the shared flag,
 * then resets the depths when the player clicks to close the message. Stage 1 has two phases: it
 * counts finished combos, then switches to the panel lesson that stage 2 starts with directly.
 * Clear callbacks on stages 1, 2 and 7 send a user-action record through JsonManager.
 */
using UnityEngine;
using System.Collections.Generic;
using ObveZa.MonoBehaviour.WWW.Json;

// チュートリアル
public class Tutorial : MonoBehaviour
{
    public StageModeManager stageModeManager;
    public BlockManager blockManager;
    public MessageWindow messageWindow;
    public GameObject fillter;

    private Vector3 vecTemp;
    /// <summary>
    /// Number of finished combos on stage 1; reaching 2 moves that stage to its panel phase.
    /// </summary>
    private int count;
    /// <summary>
    /// One-shot guard shared by the update routines: each init sets it so the routine's highlight
    /// pass runs on its first frame only.
    /// </summary>
    private bool flag;
    private JsonOperation operation;

    // 更新処理メソッド
    private System.Action updateFunc;

    void Start()
    {
        // Set before the world-mode check so Update always has a routine to call, even when no
        // tutorial applies.
        updateFunc = UpdateDummy;	// ダミー処理セット

        messageWindow.openFlag = false;

        // Tutorials run only in world mode 0; any other mode keeps the empty routine.
        if (WorldManager.worldMode != 0)
        {
            return;
        }

        // Each init returns unless the stage number matches, and 1, 2, 7 and 10 all differ, so at
        // most one of these calls changes the routine.
        InitTutorial001();	// ステージ1初期化処理
        InitTutorial002();	// ステージ2初期化処理
		InitTutorial003();	// ステージ7初期化処理
		InitTutorial004();	// ステージ10初期化処理
    }

    void Update()
    {
        updateFunc();
    }

    // ダミー処理
    void UpdateDummy()
    {
    }

    // ステージ1初期化処理
    void InitTutorial001()
    {
        if (StageData.stageNumber != 1)
        {
            return;
        }

        updateFunc = UpdateTutorial001;     // ステージ1更新処理セット

        messageWindow.text = (Global.country == "JP") ? "同じマークを3つ以上なぞりましょう" : "Line up 3 marks.";

        // The managers call these back by method name, so renaming JudgeTimingTutorial001,
        // ComboFinishTutorial001 or FinishTutorial001 breaks the link silently.
        blockManager.swapSuccessCallMethodList.Add(new CallMethod(gameObject, "JudgeTimingTutorial001", string.Empty));
        blockManager.comboFinishCallMethodList.Add(new CallMethod(gameObject, "ComboFinishTutorial001", string.Empty));
        stageModeManager.clearCallMethodList.Add(new CallMethod(gameObject, "FinishTutorial001", string.Empty));
    }

    // ステージ1更新処理
    void UpdateTutorial001()
    {
        // Once the result is showing, no more hints or phase changes happen.
        if (stageModeManager.resultFlag)
        {
            return;
        }

        // After two combos end, the stage switches to the panel lesson, and
        // InitUpdateTutorial001_02 replaces this routine, so this branch runs once.
        if (count >= 2)
        {
            blockManager.hintTime = 5.0f;
            InitUpdateTutorial001_02();
        }
        else
        {
            // A hint appears only when the board is idle: no released blocks, no running combo and
            // the window closed. JudgeTimingTutorial001 closes the window after each swap, which
            // allows the next hint.
            if ((blockManager.releaseTotal == 0) && (blockManager.comboCount == 0) && (!messageWindow.openFlag))
            {
                SetHintBlocks();

                messageWindow.openFlag = true;
            }
        }
    }

    // ヒント表示ブロック設定
    void SetHintBlocks()
    {
        // Starts a chain at every cell and keeps each chain of three or more same-colored blocks,
        // then raises one of them chosen at random.
        List<List<Block>> hintBlocks = new List<List<Block>>();

        for (int y = 0; y < blockManager.blockTotalY; ++y)
        {
            for (int x = 0; x < blockManager.blockTotalX; ++x)
            {
                Block[,] blocks = blockManager.blocks;

                List<Block> sameBlocks = new List<Block>();
                sameBlocks.Add(blockManager.blocks[y, x]);

                // Grows the chain from its last block rather than flood-filling. Each step adds
                // the first unvisited same-colored neighbor, scanning the row above, then the same
                // row, then the row below, and stops when none is found or after 100 steps.
                for (int i = 0; i < 100; ++i)
                {
                    Block block = sameBlocks[sameBlocks.Count - 1];
                    int indexX = block.indexX;
                    int indexY = block.indexY;

                    // Blocks whose attribute has sameCheckFlag off cannot start or extend a chain.
                    if (!blockManager.blockAttributeList[block.type].sameCheckFlag)
                    {
                        break;
                    }

                    if (SameBlockCheck((indexX - 1), (indexY - 1), blocks, block, sameBlocks))
                    {
                        continue;
                    }

                    if (SameBlockCheck(indexX, (indexY - 1), blocks, block, sameBlocks))
                    {
                        continue;
                    }

                    if (SameBlockCheck((indexX + 1), (indexY - 1), blocks, block, sameBlocks))
                    {
                        continue;
                    }

                    if (SameBlockCheck((indexX - 1), indexY, blocks, block, sameBlocks))
                    {
                        continue;
                    }

                    // The center cell is the block itself, already in the list, so this check
                    // always fails.
                    if (SameBlockCheck(indexX, indexY, blocks, block, sameBlocks))
                    {
                        continue;
                    }

                    if (SameBlockCheck((indexX + 1), indexY, blocks, block, sameBlocks))
                    {
                        continue;
                    }

                    if (SameBlockCheck((indexX - 1), (indexY + 1), blocks, block, sameBlocks))
                    {
                        continue;
                    }

                    if (SameBlockCheck(indexX, (indexY + 1), blocks, block, sameBlocks))
                    {
                        continue;
                    }

                    if (SameBlockCheck((indexX + 1), (indexY + 1), blocks, block, sameBlocks))
                    {
                        continue;
                    }

                    break;
                }

                if (sameBlocks.Count >= 3)
                {
                    hintBlocks.Add(sameBlocks);
                }
            }
        }
        if (hintBlocks.Count > 0)
        {
            // Integer Random.Range excludes the upper bound, so any index from 0 to Count-1 can be
            // chosen; when no chain qualifies, nothing is highlighted.
            List<Block> hintBlock = hintBlocks[Random.Range(0, hintBlocks.Count)];

            for (int i = 0; i < hintBlock.Count; ++i)
            {
                // Depth 20 draws the hint above the other blocks at 0 until JudgeTimingTutorial001
                // resets it.
                hintBlock[i].sprite.depth = 20;
            }
        }
    }

    // 同じブロックのチェック
    private bool SameBlockCheck(int x, int y, Block[,] blocks, Block block, List<Block> sameBlocks)
    {
        // Cells outside the grid never match.
        if (y < 0 || x < 0 || y >= blockManager.blockTotalY || x >= blockManager.blockTotalX)
        {
            return false;
        }

        if (!blockManager.blockAttributeList[blocks[y, x].type].sameCheckFlag)
        {
            return false;
        }

        if (blocks[y, x].blockColor == block.blockColor)
        {
            // Rejecting blocks already in the chain stops it from bouncing between two neighbors
            // until the 100-step limit.
            for (int i = 0; i < sameBlocks.Count; ++i)
            {
                if (sameBlocks[i] == blocks[y, x])
                {
                    return false;
                }
            }

            sameBlocks.Add(blocks[y, x]);

            return true;
        }

        return false;
    }

    // ステージ1更新処理
    void InitUpdateTutorial001_02()
    {
        // After the result appears this does nothing, so the stage 1 routine stays in place.
        if (stageModeManager.resultFlag)
        {
            return;
        }

        updateFunc = UpdateTutorial001_02;

        messageWindow.openFlag = true;
        messageWindow.text = (Global.country == "JP") ? "後ろのパネルを壊しましょう" : "Break the background panel.";

        // Makes UpdateTutorial001_02 run its highlight pass on its next frame.
        flag = true;
    }

    // ステージ1更新処理
    void UpdateTutorial001_02()
    {
        if (flag)
        {
            for (int y = 0; y < blockManager.blockTotalY; ++y)
            {
                for (int x = 0; x < blockManager.blockTotalX; ++x)
                {
                    // Only cells that still have a panel (plateLife above 0) are raised, with the
                    // block at 21 and its panel just beneath it at 20.
                    if (blockManager.blocks[y, x].plateLife > 0)
                    {
                        blockManager.blocks[y, x].sprite.depth = 21;
                        blockManager.blocks[y, x].plateSprite.depth = 20;
                    }
                }
            }

            flag = false;
        }

        if (messageWindow.openFlag)
        {
            // A click or tap closes the message and puts those cells back at block depth 0 and
            // panel depth -1.
            if (Input.GetMouseButtonDown(0))
            {
                messageWindow.openFlag = false;

                for (int y = 0; y < blockManager.blockTotalY; ++y)
                {
                    for (int x = 0; x < blockManager.blockTotalX; ++x)
                    {
                        if (blockManager.blocks[y, x].plateLife > 0)
                        {
                            blockManager.blocks[y, x].sprite.depth = 0;
                            blockManager.blocks[y, x].plateSprite.depth = -1;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Runs on every successful swap. It clears all hint and panel depths and closes the window so
    /// the next idle moment can pick a new hint.
    /// </summary>
    void JudgeTimingTutorial001()
    {
        for (int y = 0; y < blockManager.blockTotalY; ++y)
        {
            for (int x = 0; x < blockManager.blockTotalX; ++x)
            {
                blockManager.blocks[y, x].sprite.depth = 0;
                blockManager.blocks[y, x].plateSprite.depth = -1;
            }
        }

        messageWindow.openFlag = false;
    }

    void ComboFinishTutorial001()
    {
        // Counts toward the two-combo threshold checked in UpdateTutorial001.
        ++count;
    }

    void FinishTutorial001()
    {
        // The record is sent only while the saved stageStars list has at most one entry; with two
        // or more entries nothing is sent.
        if (SaveData.instance.data.stageStars.Count <= 1)
        {
            operation = JsonManager.Create("https://api.backend.example/dropfactoryweb/rest/history/insertUserAction",
                        new string[] { "device_id", Global.deviceId, "action_category", "1" });
            operation.Start();
        }
    }

    // ステージ2初期化処理
    void InitTutorial002()
    {
        if (StageData.stageNumber != 2)
        {
            return;
        }

        // Stage 2 skips the matching phase and opens directly with the panel message and
        // highlight.
        InitUpdateTutorial001_02();
        updateFunc = UpdateTutorial001_02;

        stageModeManager.clearCallMethodList.Add(new CallMethod(gameObject, "FinishTutorial002", ""));
    }

    void FinishTutorial002()
    {
        // The threshold here is 2: a list with 2 entries sends the record, and one with 3 does
        // not.
        if (SaveData.instance.data.stageStars.Count <= 2)
        {
            operation = JsonManager.Create("https://api.backend.example/dropfactoryweb/rest/history/insertUserAction",
                        new string[] { "device_id", Global.deviceId, "action_category", "2" });
            operation.Start();
        }
    }

    // ステージ7初期化処理
    void InitTutorial003()
    {
        if (StageData.stageNumber != 7)
        {
            return;
        }

        updateFunc = UpdateTutorial003;     // ステージ7更新処理セット

        messageWindow.openFlag = true;
        messageWindow.text = (Global.country == "JP") ? "アイテムを一番下に落としましょう" : "Drop the items to the bottom.";

        flag = true;

        stageModeManager.clearCallMethodList.Add(new CallMethod(gameObject, "FinishTutorial003", string.Empty));
    }

    // ステージ7更新処理
    void UpdateTutorial003()
    {
        if (flag)
        {
            for (int y = 0; y < blockManager.blockTotalY; ++y)
            {
                for (int x = 0; x < blockManager.blockTotalX; ++x)
                {
                    // Raises every block whose attribute has clearBlockFlag set.
                    if (blockManager.blockAttributeList[blockManager.blocks[y, x].type].clearBlockFlag)
                    {
                        blockManager.blocks[y, x].sprite.depth = 21;
                    }
                }
            }

            flag = false;
        }

        if (messageWindow.openFlag)
        {
            if (Input.GetMouseButtonDown(0))
            {
                messageWindow.openFlag = false;

                for (int y = 0; y < blockManager.blockTotalY; ++y)
                {
                    for (int x = 0; x < blockManager.blockTotalX; ++x)
                    {
                        // Resets every block's sprite depth to 0, not only the raised ones; panel
                        // depths are left untouched.
                        blockManager.blocks[y, x].sprite.depth = 0;
                    }
                }
            }
        }
    }

    void FinishTutorial003()
    {
        // The same check with a threshold of 7 and action category 3.
        if (SaveData.instance.data.stageStars.Count <= 7)
        {
            operation = JsonManager.Create("https://api.backend.example/dropfactoryweb/rest/history/insertUserAction",
                        new string[] { "device_id", Global.deviceId, "action_category", "3" });
            operation.Start();
        }
    }

	// ステージ10初期化処理
	void InitTutorial004()
	{
		if (StageData.stageNumber != 10)
		{
			return;
		}

		updateFunc = UpdateTutorial004;     // ステージ10更新処理セット

		messageWindow.openFlag = true;
		messageWindow.text = (Global.country == "JP") ? "敵の隣のブロックを壊しましょう" : "Let's break the block next to the enemy.";

		// Stage 10 registers no clear callback, so nothing is sent when it is cleared.
		flag = true;
	}

	// ステージ10更新処理
	void UpdateTutorial004()
	{
		if (flag)
		{
			for (int y = 0; y < blockManager.blockTotalY; ++y)
			{
				for (int x = 0; x < blockManager.blockTotalX; ++x)
				{
					// Each enemy block and up to four orthogonal neighbors are raised, and the
					// bounds checks skip neighbors that fall off the grid. For example, an enemy
					// at row 0, column 0 raises itself, row 1 column 0 and row 0 column 1.
					if (blockManager.blockAttributeList[blockManager.blocks[y, x].type].enemyFlag)
					{
						blockManager.blocks[y, x].sprite.depth = 21;
						if (y < blockManager.blockTotalY - 1)
						{
							blockManager.blocks[y + 1, x].sprite.depth = 21;
						}
						if (y > 0)
						{
							blockManager.blocks[y - 1, x].sprite.depth = 21;
						}
						if (x < blockManager.blockTotalX - 1)
						{
							blockManager.blocks[y, x + 1].sprite.depth = 21;
						}
						if (x > 0)
						{
							blockManager.blocks[y, x - 1].sprite.depth = 21;
						}
					}
				}
			}

			flag = false;
		}

		if (messageWindow.openFlag)
		{
			if (Input.GetMouseButtonDown(0))
			{
				messageWindow.openFlag = false;

				for (int y = 0; y < blockManager.blockTotalY; ++y)
				{
					for (int x = 0; x < blockManager.blockTotalX; ++x)
					{
						blockManager.blocks[y, x].sprite.depth = 0;
					}
				}
			}
		}
	}
}
