/*
 * Serializable snapshot of a level's progress: move count, histories, and a width-by-height block
 * grid indexed [x, y].
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class LevelData
{
	public int      moves;
    public List<int> movesHistory;
    public List<int> buttonsClicked;
	public Block[,] board;
    public int      boardWidth;
    public int      boardHeight;

    public LevelData(int boardWidth, int boardHeight)
    {
        moves = 0;
        movesHistory = new List<int>();
        // Cells start null, and null means the cell is empty.
        board = new Block[boardWidth, boardHeight];
        this.boardWidth = boardWidth;
        this.boardHeight = boardHeight;
    }
}
