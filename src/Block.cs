/*
 * Grid cell record holding a block's board column, row and type tag.
 */
using UnityEngine;

[System.Serializable]
public class Block
{
    public int x;
    public int y;
    public string tag;

    public Block(int x, int y)
    {
        this.x     = x;
        this.y     = y;
    }
}
