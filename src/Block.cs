using UnityEngine;

/// <summary>
/// One block of the board, at blocks[indexY, indexX], with the panel under it. NGUI's press and
/// drag on it are handed on to the BlockManager.
/// </summary>
public class Block : MonoBehaviour
{
    public BlockManager blockManager;
    public int indexX;
    public int indexY;
    public BlockManager.Type type;
    public int blockColor;
    public UISprite sprite;
    public int plateLife;
    public UISprite plateSprite;

    void OnPress(bool pressed)
    {
        if (pressed)
        {
            blockManager.StartTrace(this);
        }
        else
        {
            blockManager.EndTrace();
        }
    }

    void OnDragOver(GameObject dragged)
    {
        blockManager.AddTrace(this);
    }
}
