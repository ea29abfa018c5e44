/*
 * Runs the live puzzle. On scene start it rejects locked levels, then restores the saved LevelData
 * or builds one from the level prefab, and creates a MonoBlock for each occupied cell. MonoBlocks
 * read and write the board grid and blocksMoving, and they call decreaseColumn and CheckBoardState
 * when the last move ends. Save writes the grid back to the profile, Clear and Restart wipe that
 * save and reload, and Bang spreads explosions through neighbouring blocks.
 */
using UnityEngine;
using System.Collections;
using System;

using MadLevelManager;

public class Slide
	: MonoBehaviour
{
    public static Slide instance;

    /// <summary>
    /// Grid indexed [x, y] with row 0 at the bottom, where null marks an empty cell; its size comes
    /// from levelData.
    /// </summary>
    public MonoBlock[,] board;
    int numberOfBlocks; // not number of tiles, but number of boxes
    public LevelData levelData;

    /// <summary>
    /// Count of running block-move coroutines; taps are ignored and board checks wait until it
    /// returns to zero.
    /// </summary>
    public int blocksMoving;
    public string currentLevelName;

    public bool gameOver;
    public GameObject msgTryAgain;

    bool isAnimationPlaying;
    public bool levelCompleted;
    bool restartLevel;

    /// <summary>
    /// Static, so it outlives the scene: a reload through Restart keeps it set, while any other
    /// scene exit clears it in OnDestroy.
    /// </summary>
    static bool alreadySeenTutorial;

    void Awake()
    {
        instance = this;
        blocksMoving = 0;
        msgTryAgain.SetActive(false);

        currentLevelName = MadLevel.currentLevelName;

        // A locked level sends the player to MainMenu and skips setup, leaving board and levelData
        // unset.
        if (MadLevelProfile.IsLocked(currentLevelName))
        {
            Debug.Log("Level " + currentLevelName + " is locked.");
            MadLevel.LoadLevelByName("MainMenu");
            return;
        }

        string loadedData = MadLevelProfile.GetLevelString(currentLevelName, "leveldata");

        // A non-empty saved string resumes the stored board, and an empty one rebuilds the layout
        // from the level prefab.
        if(loadedData != string.Empty)
            levelData = Serializer.DeserializeObject<LevelData>(loadedData);
        else
            ResetLevelData();

        ResetBoard();

        if (!alreadySeenTutorial )
        {
            if (MadLevel.currentLevelName == "Level1")
            {
                // Which panels appear depends on the order of TutorialCanvas's children; each
                // listed level activates different child indices.
                GameObject.Find("TutorialCanvas").transform.GetChild(6).gameObject.SetActive(true);
                GameObject.Find("TutorialCanvas").transform.GetChild(5).gameObject.SetActive(true);
                alreadySeenTutorial = true;
            }
            else if (MadLevel.currentLevelName == "Level3")
            {
                GameObject.Find("TutorialCanvas").transform.GetChild(4).gameObject.SetActive(true);
                alreadySeenTutorial = true;
            }
            else if (MadLevel.currentLevelName == "Level5")
            {
                GameObject.Find("TutorialCanvas").transform.GetChild(3).gameObject.SetActive(true);
                alreadySeenTutorial = true;
            }
            else if (MadLevel.currentLevelName == "Level7")
            {
                GameObject.Find("TutorialCanvas").transform.GetChild(2).gameObject.SetActive(true);
                alreadySeenTutorial = true;
            }
            else if (MadLevel.currentLevelName == "Level9")
            {
                GameObject.Find("TutorialCanvas").transform.GetChild(1).gameObject.SetActive(true);
                alreadySeenTutorial = true;
            }
        }
    }

    void OnDestroy()
    {
        if (!restartLevel)
        {
            // User went back to main menu, we need to restart all available tutorials.
            alreadySeenTutorial = false;
        }
    }

    public void Save()
    {
        // Save blocks
        for (int x = 0; x < levelData.boardWidth; ++x)
        {
            for (int y = 0; y < levelData.boardHeight; ++y)
            {
                if (board[x, y] != null)
                {
                    levelData.board[x, y] = board[x, y].block;
                }
                else
                {
                    levelData.board[x, y] = null;
                }
            }
        }

        // Serialize
        string str = Serializer.SerializeObject(levelData);

        // Save
        MadLevelProfile.SetLevelString(currentLevelName, "leveldata", str);
    }

    public void Restart()
    {
        // Restart does nothing before the first move, and blocked taps also count as moves.
        if (levelData.moves > 0)
        {
            restartLevel = true;
            Clear();
        }
    }

    public void Clear()
    {
        msgTryAgain.SetActive(false);
        // Wiping the saved string first makes the reload rebuild the level from its prefab.
        LevelControl.ClearLevelData(currentLevelName);
        LevelControl.ReloadLevel();
    }

    public void DestroyBoardObjects()
    {
        for (int x = 0; x < levelData.boardWidth; ++x)
        {
            for (int y = 0; y < levelData.boardHeight; ++y)
            {
                MonoBlock mb = board[x, y];
                if (mb != null)
                {
                    mb.SelfDestroy();
                    board[x, y] = null;
                }
            }
        }
    }

    public IEnumerator Bang(int x, int y)
    {
        // Edges and empty cells stop the blast, so it spreads only through connected blocks.
        if (!isPositionOnBoard(x, y))
        {
            yield break;
        }

        MonoBlock block = instance.board[x, y];
        if (block != null)
        {
            // Emptying the cell before spreading keeps neighbours from exploding this cell again,
            // which lets the chain end.
            instance.board[x, y] = null;

            // The shatter prefab is chosen by tag; for example, a Bomb block loads
            // Blocks/Shatters/ShatterBomb.
            UnityEngine.Object shatter = Resources.Load("Blocks/Shatters/Shatter" + block.block.tag);
            if (shatter != null )
            {
                GameObject ob = (GameObject)Instantiate(shatter);
                ob.transform.position = new Vector3(Constants.BLOCKSIZE * block.block.x, Constants.BLOCKSIZE * block.block.y);
                block.gameObject.transform.position = new Vector3(-1000, -1000, -1000);
                ob.GetComponentInChildren<Animator>().Play("ShatterAnun");

                yield return new WaitForSeconds(0.1f);
            }
            else
            {
                Debug.LogError("There is no such object type defined: Shatter" + block.block.tag);
            }
        }
        else
        {
            yield break;
        }

        // Without a shatter prefab the cell is still emptied and the chain still spreads, just
        // without the 0.1 second delay.
        StartCoroutine(Bang(x, y + 1));
        StartCoroutine(Bang(x, y - 1));
        StartCoroutine(Bang(x + 1, y));
        StartCoroutine(Bang(x - 1, y));

        // Clear saved data after exploding.
        MadLevelProfile.SetLevelString(currentLevelName, "leveldata", string.Empty);
    }

    void ResetBoard()
    {
        numberOfBlocks = 0;
        // Rebuilds the grid and numberOfBlocks from levelData; the block count sets the bridge
        // height in isLevelCompleted.
        board = new MonoBlock[levelData.boardWidth, levelData.boardHeight];
        for (int x = 0; x < levelData.boardWidth; ++x)
        {
            for (int y = 0; y < levelData.boardHeight; ++y)
            {
                Block block = levelData.board[x, y];
                if (block != null)
                {
					// The prefab path is the tag plus Block; for example, tag Left loads
					// Blocks/LeftBlock.
					UnityEngine.Object o = Resources.Load("Blocks/" + block.tag + "Block");
					if(o == null)
					{
						Debug.LogError("There is no such object type defined: " + block.tag + "Block");
						// A missing prefab stops the rebuild at that cell, leaving later cells
						// empty and the count short.
						return;
					}
                    GameObject ob = (GameObject)Instantiate(o);
                    MonoBlock mb = ob.GetComponentInChildren<MonoBlock>();
                    mb.block = block;
                    // Cell (x, y) sits at (2.4x, 2.4y), matching the step size of MonoBlock moves.
                    mb.transform.position = new Vector3(Constants.BLOCKSIZE * x, Constants.BLOCKSIZE * y);
                    board[x, y] = mb;

                    numberOfBlocks++;
                }
            }
        }
    }

    void ResetLevelData()
    {
        UnityEngine.Object lvl = Resources.Load("Levels/" + currentLevelName);

        if (lvl == null)
        {
            Debug.LogError("There is no configuration object for level " + currentLevelName);
            MadLevel.LoadLevelByName("MainMenu");
            return;
        }

        // Instantiating the prefab runs LevelConfig.Awake, which sets the static config read on
        // the next line.
        Instantiate(lvl as GameObject);

        LevelConfig cfg = LevelConfig.config;

        if (cfg.configArray != null)
        {
            levelData = new LevelData(cfg.boardWidth, cfg.boardHeight);
            levelData.moves = 0;
            levelData.movesHistory = new System.Collections.Generic.List<int>();
            levelData.buttonsClicked = new System.Collections.Generic.List<int>();

            int i = 0;
            foreach (string tag in cfg.configArray)
            {
                if (tag != string.Empty)
                {
                    // Entries fill the grid row by row from the bottom; with width 5, entry 7 goes
                    // to x 2, y 1, and empty strings leave the cell empty.
                    int x = (i % levelData.boardWidth);
                    int y = i / levelData.boardWidth;
                    levelData.board[x, y] = new Block(x, y);
                    levelData.board[x, y].tag = tag;
                }

                i++;
            }
        }
    }

    public bool isValidPosition(int x, int y)
    {
        // A position is valid only if it lies on the board and its cell is empty;
        // isPositionOnBoard skips the emptiness test.
        if (x < 0 || y < 0 || x >= levelData.boardWidth || y >= levelData.boardHeight || board[x, y] != null)
        {
            return false;
        }

        return true;
    }

    public bool isPositionOnBoard(int x, int y)
    {
        if (x < 0 || y < 0 || x >= levelData.boardWidth || y >= levelData.boardHeight)
        {
            return false;
        }
        return true;
    }

    public bool isLevelCompleted()
    {
        // Bridge height is the block count divided by the width, rounded up; for example, 12
        // blocks on width 5 gives 2.4, which is checked as 3 rows and triggers the warning.
        float number_rows = (float)numberOfBlocks / levelData.boardWidth;
        int numberOfFullRows = Mathf.CeilToInt(number_rows);

        if(numberOfFullRows != number_rows)
            Debug.LogWarning("Probably number of blocks does not allow to calculate height of bridge properly!");

        // Completion needs every cell in those bottom rows filled, whatever lies above them.
        for(int x = 0; x < levelData.boardWidth; ++x)
        {
            for(int y = 0; y < numberOfFullRows; ++y)
            {
                if(board[x,y] == null)
                {
                    return false;
                }
            }
        }

        return true;
    }

    public bool isGameOver()
    {
        // Game over means no block on the board passes its own CanMove check.
        for(int x = 0; x < levelData.boardWidth; ++x)
        {
            for(int y = 0; y < levelData.boardHeight; ++y)
            {
                if(board[x,y] != null && board[x,y].CanMove())
                {
                    return false;
                }
            }
        }

        return true;
    }

    public void CheckBoardState()
    {
        for(int y = 0; y < levelData.boardHeight; ++y)
        {
            if(isRowFull(y))
            {
            }
        }

        // Completion is checked before game over, so a finished board never shows the try-again
        // message.
        if(isLevelCompleted())
        {
            Debug.Log("Level Completed!");
            levelCompleted = true;
            Character c = GameObject.FindGameObjectWithTag("Player").GetComponent<Character>();
            // Starts the Player running at half speed, and reaching the end trigger then records
            // completion in Character.
            c.Move(0.5f);
            // Finish level
        }
        else if(isGameOver())
        {
            Debug.Log("Game OVER!");
            gameOver = true;
            msgTryAgain.SetActive(true);
        }
    }

    public bool isRowFull(int y)
    {
        for(int x = 0; x < levelData.boardWidth; ++x)
        {
            if(board[x,y] == null)
            {
                return false;
            }
        }

        return true;
    }

    public void deleteRow(int y)
    {
        DestroyRow(y);
    }

    public void DestroyRow(int y)
    {
        isAnimationPlaying = true;
        for(int x = 0; x < levelData.boardWidth; ++x)
        {
            DestroyBox(x,y);
        }

        y--;
        isAnimationPlaying = false;
    }

    void DestroyBox(int x, int y)
    {
        // Clears only the grid reference; the block object stays in the scene.
        board[x,y] = null;
    }

    // Lets the lowest block of the column that has room below it fall.
    public void decreaseColumn(int x)
    {
        // Scans up from row 0 and drops only the first block with an empty cell below it; that
        // block's fall then pulls the stack above it down.
        for (int y = 0; y < levelData.boardHeight; ++y)
        {
            if (board[x, y] != null && isValidPosition(x, y - 1))
            {
                board[x, y].Fall();
                return;
            }
        }
    }

    public void decreaseColumns()
    {
        for(int x = 0; x < levelData.boardWidth; ++x)
        {
            decreaseColumn(x);
        }
    }
}
