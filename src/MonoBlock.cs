/*
 * Scene component for one board block. A tap counts a move and, if the tag allows it, shifts the
 * block a cell, pushes a neighbour, or jumps up a row; taps over UI or during any running move are
 * ignored. Each step runs in a coroutine that updates Slide's grid and the object's position,
 * drags the block above along, and lets the block fall. Slide.blocksMoving counts running steps,
 * and the last one to finish settles a column and checks the board. Bomb blocks also start a
 * countdown that ends in a chain explosion.
 */
using UnityEngine;
using System.Collections;
using TouchScript;
using TouchScript.Gestures;

public class MonoBlock
	: MonoBehaviour
{
    static public MonoBlock instance;

    public Block block;

    public Animator animator;
    bool isTicking;


    public void SelfDestroy()
    {
        Destroy(gameObject);
    }
    void OnEnable()
    {
        // Subscribing here and unsubscribing in OnDisable keeps exactly one handler attached per
        // enable cycle.
        GetComponent<TapGesture>().Tapped += tappedHandler;
    }

    void OnDisable()
    {
        GetComponent<TapGesture>().Tapped -= tappedHandler;
    }

    void tappedHandler(object sender, System.EventArgs e)
    {
        if (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject())
        {
            return;
        }
        // Taps are dropped while any block coroutine is running, so moves never overlap.
        if (Slide.instance.blocksMoving == 0)
        {
            MoveBlock();
        }
    }

    void Awake()
    {
        animator = GetComponentInChildren<Animator>();
    }

    public void MoveBlock()
    {
        // The counter rises even when CanMove fails, so a blocked tap still counts as a move.
        Slide.instance.levelData.moves++;
        if (CanMove())
        {
            switch (block.tag)
            {
                case "Left":
                    MoveBlock(-1, 0);
                    break;
                case "Right":
                    MoveBlock(1, 0);
                    break;
                case "LeftSuper":
                    // The extra count keeps blocksMoving above zero while the pushed neighbour's
                    // step runs, so that step cannot trigger the settle check before this block
                    // moves.
                    Slide.instance.blocksMoving++;
                    // The neighbour is pushed first and this block then takes the freed cell; for
                    // example, at x 3 the block at 2 goes to 1 and this block goes to 2.
                    if (Slide.instance.board[block.x - 1, block.y] != null)
                        Slide.instance.board[block.x - 1, block.y].MoveBlock(-1, 0);
                    Slide.instance.blocksMoving--;
                    MoveBlock(-1, 0);
                    break;
                case "RightSuper":
                    Slide.instance.blocksMoving++;
                    if (Slide.instance.board[block.x + 1, block.y] != null)
                        Slide.instance.board[block.x + 1, block.y].MoveBlock(1, 0);
                    Slide.instance.blocksMoving--;
                    MoveBlock(1, 0);
                    break;
                case "LeftJump":
                    MoveBlock(-1,1);
                    break;
                case "RightJump":
                    MoveBlock(1,1);
                    break;
            }
        }
    }

    /// <summary>
    /// TriggerBomb does nothing unless the tag is Bomb and no countdown has started, so a bomb
    /// ticks at most once even across many moves and falls.
    /// </summary>
    public void MoveBlock(int move_x, int move_y)
    {

        StartCoroutine(MoveBlockCoroutine(move_x, move_y));
        StartCoroutine(TriggerBomb());
    }

    public bool CanMove()
    {
        bool canMove = false;
        switch (block.tag)
        {
            case "Left":
                canMove = Slide.instance.isValidPosition(block.x - 1, block.y);
                break;
            case "Right":
                canMove = Slide.instance.isValidPosition(block.x + 1, block.y);
                break;
            case "LeftSuper":
                // A super move is allowed when the adjacent cell is empty, or when the cell beyond
                // it is empty so the occupied neighbour can be pushed into it.
                canMove = Slide.instance.isValidPosition(block.x - 1, block.y) || Slide.instance.isValidPosition(block.x - 2, block.y);
                break;
            case "RightSuper":
                canMove = Slide.instance.isValidPosition(block.x + 1, block.y) || Slide.instance.isValidPosition(block.x + 2, block.y);
                break;
            case "LeftJump":
                // A jump needs both the cell above and the diagonal cell above to be free. Tags
                // not listed here, such as Bomb, never move by tap.
                canMove = Slide.instance.isValidPosition(block.x, block.y+1) && Slide.instance.isValidPosition(block.x - 1, block.y+1);
                break;
            case "RightJump":
                canMove = Slide.instance.isValidPosition(block.x, block.y + 1) && Slide.instance.isValidPosition(block.x +1, block.y + 1);
                break;
        }
            return canMove;
    }

    public void Fall()
    {
        MoveBlock(0,-1);
    }

    IEnumerator MoveBlockCoroutine(int move_x, int move_y)
    {
        Slide.instance.blocksMoving++;
        // Waits until layer 0 is back in idle, so a new step never cuts off a playing move
        // animation.
        while (!animator.GetCurrentAnimatorStateInfo(0).IsName("idle"))
            yield return null;
        int blockX = block.x;
        int blockY = block.y;
        // If the target is off the board or occupied, the block stays put, but the counter is
        // still decremented below.
        if (Slide.instance.isValidPosition(block.x + move_x, block.y + move_y))
        {
            Slide.instance.board[block.x, block.y] = null;
            blockTransform(move_x, move_y);
            block.x += move_x;
            block.y += move_y;
            if (move_x < 0 && move_y == 0)
            {
                animator.Play("leftanim");
            }
            else if (move_x > 0 && move_y == 0)
            {
                animator.Play("rightanim");
            }
            else if (move_x < 0 && move_y > 0)
            {
                animator.Play("leftjumpanim");
            }
            else if (move_x > 0 && move_y > 0)
            {
                animator.Play("rightjumpanim");
            }
            if (move_y < 0)
            {
                animator.Play("fall");
            }
                Slide.instance.board[block.x, block.y] = this;
            // The block that sat above the old cell follows with the same offset, which repeats up
            // the whole stack.
            if (Slide.instance.isPositionOnBoard(blockX, blockY + 1))
            {
                MonoBlock blockAbove = Slide.instance.board[blockX, blockY + 1];

                if (blockAbove != null)
                {
                    blockAbove.MoveBlock(move_x, move_y);
                }
            }

            // While the cell below is empty, the block drops one row per step after a 0.1 second
            // pause.
            if (Slide.instance.isValidPosition(block.x, block.y-1))
            {
                yield return new WaitForSeconds(0.1f);
                MoveBlock(0,-1);
            }
        }
        Slide.instance.blocksMoving--;
        // Only the last step to finish settles the starting column and checks for a win or loss.
        if (Slide.instance.blocksMoving == 0)
        {
            Slide.instance.decreaseColumn(blockX);
            Slide.instance.CheckBoardState();
        }
    }

    void blockTransform(float x, float y)
    {
        Vector3 vec = this.gameObject.transform.position;
        // Grid offsets are scaled by BLOCKSIZE; a one-cell move left shifts x by -2.4 units, and z
        // is reset to 0.
        this.gameObject.transform.position = new Vector3(vec.x + x * Constants.BLOCKSIZE, vec.y + y * Constants.BLOCKSIZE , 0);
    }

    IEnumerator TriggerBomb()
    {
        // if not already activated
        if (block.tag == "Bomb" && !isTicking)
        {
            isTicking = true;

            // The label shows 6, 5, and so on down to 0, one per second, and then the explosion
            // starts at the block's current cell.
            int i = 7;
            while (i > 0)
            {
                yield return new WaitForSeconds(1);
                // Count down
                GetComponentInChildren<TextMesh>().text = (i - 1).ToString();
                i--;
            }

            StartCoroutine(Slide.instance.Bang(block.x, block.y));
        }
    }
}
