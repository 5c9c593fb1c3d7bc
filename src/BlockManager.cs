using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// The stage's board. Start builds it from the stage's layout in StageLayouts.txt and places the
/// boosters chosen on the map. A trace of three or more same-coloured blocks, each next to the
/// last, is released: the panels under it lose a life and new blocks take the places. The next
/// frame the combo finishes, and a board with no panel left clears the stage; one with no move
/// left gives its Normal blocks new colours.
/// </summary>
public class BlockManager : MonoBehaviour
{
    public enum Type
    {
        Normal,
        SameColorRelease,
        Slow,
        Bomb,
        CrossRelease,
        Item,
        Enemy,
    }

    [Serializable] public class BlockAttribute
    {
        public BlockAttribute(bool sameCheckFlag, bool clearBlockFlag, bool enemyFlag)
        {
            this.sameCheckFlag = sameCheckFlag;
            this.clearBlockFlag = clearBlockFlag;
            this.enemyFlag = enemyFlag;
        }

        public bool sameCheckFlag;
        public bool clearBlockFlag;
        public bool enemyFlag;
    }

    // The boosters to place at the start of the next stage, chosen on the stage map.
    public static List<Type> startCreateBlocks = new List<Type>();

    private const int ColorTotal = 5;
    private const float BlockSize = 80f;

    public StageModeManager stageModeManager;

    public int blockTotalX;
    public int blockTotalY;
    public Block[,] blocks;

    public Dictionary<Type, BlockAttribute> blockAttributeList = new Dictionary<Type, BlockAttribute>
    {
        { Type.Normal, new BlockAttribute(true, false, false) },
        { Type.SameColorRelease, new BlockAttribute(false, false, false) },
        { Type.Slow, new BlockAttribute(false, false, false) },
        { Type.Bomb, new BlockAttribute(false, false, false) },
        { Type.CrossRelease, new BlockAttribute(false, false, false) },
        { Type.Item, new BlockAttribute(false, true, false) },
        { Type.Enemy, new BlockAttribute(false, false, true) },
    };

    // Blocks released by the running combo, and its traces; both go back to 0 when it finishes.
    public int releaseTotal;
    public int comboCount;
    public float hintTime;

    public List<CallMethod> swapSuccessCallMethodList = new List<CallMethod>();
    public List<CallMethod> comboFinishCallMethodList = new List<CallMethod>();

    private readonly List<Block> traceBlocks = new List<Block>();

    void Start()
    {
        string[] rows = ReadLayout(StageData.stageNumber);
        blockTotalY = rows.Length;
        blockTotalX = rows[0].Split(' ').Length;
        blocks = new Block[blockTotalY, blockTotalX];

        for (int y = 0; y < blockTotalY; y++)
        {
            string[] cells = rows[y].Split(' ');
            for (int x = 0; x < blockTotalX; x++)
            {
                blocks[y, x] = CreateBlock(x, y, cells[x]);
            }
        }

        // Each booster takes the next place of the top row and one from its stock.
        for (int i = 0; i < startCreateBlocks.Count && i < blockTotalX; i++)
        {
            SetType(blocks[0, i], startCreateBlocks[i], 0);
            switch (startCreateBlocks[i])
            {
            case Type.SameColorRelease:
                SaveData.instance.data.rainbowPoint--;
                break;
            case Type.Slow:
                SaveData.instance.data.slowPoint--;
                break;
            case Type.Bomb:
                SaveData.instance.data.bombPoint--;
                break;
            case Type.CrossRelease:
                SaveData.instance.data.crossPoint--;
                break;
            }
        }
        startCreateBlocks.Clear();
        SaveData.instance.Save();
    }

    void Update()
    {
        if (comboCount == 0)
        {
            return;
        }

        for (int i = 0; i < comboFinishCallMethodList.Count; i++)
        {
            comboFinishCallMethodList[i].Call();
        }
        releaseTotal = 0;
        comboCount = 0;

        for (int y = 0; y < blockTotalY; y++)
        {
            for (int x = 0; x < blockTotalX; x++)
            {
                if (blocks[y, x].plateLife > 0)
                {
                    // Not cleared: a board with no move left gives its Normal blocks new colours.
                    while (!HasMove())
                    {
                        foreach (Block block in blocks)
                        {
                            if (block.type == Type.Normal)
                            {
                                SetType(block, Type.Normal, UnityEngine.Random.Range(0, ColorTotal));
                            }
                        }
                    }
                    return;
                }
            }
        }
        stageModeManager.Clear();
    }

    // A move is a Normal block with two Normal blocks of its colour among the eight around it.
    private bool HasMove()
    {
        foreach (Block block in blocks)
        {
            if (block.type != Type.Normal)
            {
                continue;
            }
            int same = 0;
            for (int y = Math.Max(0, block.indexY - 1); y <= Math.Min(blockTotalY - 1, block.indexY + 1); y++)
            {
                for (int x = Math.Max(0, block.indexX - 1); x <= Math.Min(blockTotalX - 1, block.indexX + 1); x++)
                {
                    Block other = blocks[y, x];
                    if (other != block && other.type == Type.Normal && other.blockColor == block.blockColor)
                    {
                        same++;
                    }
                }
            }
            if (same >= 2)
            {
                return true;
            }
        }
        return false;
    }

    // The rows of the stage's layout, or of "stage *" for a stage without its own.
    private static string[] ReadLayout(int stageNumber)
    {
        string[] lines;
        using (StreamReader reader = new StreamReader(typeof(BlockManager).Assembly.GetManifestResourceStream("StageLayouts.txt")))
        {
            lines = reader.ReadToEnd().Split('\n');
        }

        List<string> rows = new List<string>();
        List<string> defaultRows = new List<string>();
        List<string> current = null;
        foreach (string rawLine in lines)
        {
            string line = rawLine.Trim();
            if (line.Length == 0 || line.StartsWith("#"))
            {
                continue;
            }
            if (line.StartsWith("stage "))
            {
                string name = line.Substring(6);
                current = name == stageNumber.ToString() ? rows : (name == "*" ? defaultRows : null);
                continue;
            }
            if (current != null)
            {
                current.Add(line);
            }
        }
        return (rows.Count > 0 ? rows : defaultRows).ToArray();
    }

    private Block CreateBlock(int x, int y, string cell)
    {
        GameObject blockObject = new GameObject("Block" + x + "_" + y);
        blockObject.transform.parent = transform;
        blockObject.transform.localPosition = new Vector3(x * BlockSize, -y * BlockSize, 0);
        Block block = blockObject.AddComponent<Block>();
        block.blockManager = this;
        block.indexX = x;
        block.indexY = y;
        block.sprite = blockObject.AddComponent<UISprite>();

        GameObject plateObject = new GameObject("Plate");
        plateObject.transform.parent = blockObject.transform;
        block.plateSprite = plateObject.AddComponent<UISprite>();
        block.plateSprite.spriteName = "panel";
        block.plateSprite.depth = -1;

        switch (cell[0])
        {
        case 'I':
            SetType(block, Type.Item, 0);
            break;
        case 'E':
            SetType(block, Type.Enemy, 0);
            break;
        default:
            SetType(block, Type.Normal, cell[0] - '0');
            break;
        }
        SetPlateLife(block, cell.Length > 1 ? cell[1] - '0' : 0);
        return block;
    }

    // The sprites of the kinds other than Normal, whose sprite is named by its colour.
    private static readonly Dictionary<Type, string> spriteNames = new Dictionary<Type, string>
    {
        { Type.SameColorRelease, "block_19_1" },
        { Type.Slow, "block_21_1" },
        { Type.Bomb, "block_16_1" },
        { Type.CrossRelease, "block_14_1" },
        { Type.Item, "item" },
        { Type.Enemy, "enemy" },
    };

    private static void SetType(Block block, Type type, int blockColor)
    {
        block.type = type;
        block.blockColor = blockColor;
        block.sprite.spriteName = type == Type.Normal ? "block_" + blockColor : spriteNames[type];
    }

    private static void SetPlateLife(Block block, int plateLife)
    {
        block.plateLife = plateLife;
        block.plateSprite.gameObject.SetActive(plateLife > 0);
    }

    public void StartTrace(Block block)
    {
        traceBlocks.Clear();
        if (blockAttributeList[block.type].sameCheckFlag)
        {
            traceBlocks.Add(block);
        }
    }

    // A block joins the trace when it has the trace's colour and stands in one of the eight
    // places around the last one.
    public void AddTrace(Block block)
    {
        if (traceBlocks.Count == 0 || traceBlocks.Contains(block) || !blockAttributeList[block.type].sameCheckFlag)
        {
            return;
        }

        Block last = traceBlocks[traceBlocks.Count - 1];
        if (block.blockColor == last.blockColor && Math.Abs(block.indexX - last.indexX) <= 1 && Math.Abs(block.indexY - last.indexY) <= 1)
        {
            traceBlocks.Add(block);
        }
    }

    public void EndTrace()
    {
        if (traceBlocks.Count >= 3)
        {
            Release(traceBlocks);
        }
        traceBlocks.Clear();
    }

    private void Release(List<Block> released)
    {
        releaseTotal += released.Count;
        comboCount++;

        for (int i = 0; i < released.Count; i++)
        {
            SetPlateLife(released[i], Math.Max(0, released[i].plateLife - 1));
            SetType(released[i], Type.Normal, UnityEngine.Random.Range(0, ColorTotal));
        }

        for (int i = 0; i < swapSuccessCallMethodList.Count; i++)
        {
            swapSuccessCallMethodList[i].Call();
        }
    }
}
