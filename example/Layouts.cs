// The scenes, which are not written: each layout builds what the Unity scene of that name holds
// and sets its references, before the engine stand-in wakes it.
using System.Linq;
using MadLevelManager;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public static class Layouts
{
    public static void Register()
    {
        SceneManager.Register("MainMenu", () =>
        {
            new GameObject("GameController").AddComponent<GameControllerScript>();
            Shared();
        });
        foreach (MadLevel.Entry entry in MadLevel.configuration.Where(entry => entry.type == MadLevel.Type.Level))
        {
            SceneManager.Register(entry.name, () => Level(entry.name));
        }
    }

    static void Shared()
    {
        new GameObject("LevelControl").AddComponent<LevelControl>();
        new GameObject("EventSystem").AddComponent<EventSystem>();
    }

    // The board's cells sit at (x, y) times BLOCKSIZE. The character stands on leftblock, left of
    // the board, and runs right: begin is at the board's near edge, end past its far edge.
    static void Level(string name)
    {
        Slide slide = new GameObject("Slide").AddComponent<Slide>();
        slide.msgTryAgain = new GameObject("TryAgain");
        slide.msgTryAgain.SetActive(false);
        GameObject canvas = new GameObject("TutorialCanvas");
        for (int i = 0; i < 7; i++)
        {
            GameObject panel = new GameObject("Tutorial" + i);
            panel.SetActive(false);
            panel.transform.parent = canvas.transform;
        }

        float size = Constants.BLOCKSIZE;
        int width = ((GameObject)Resources.Load("Levels/" + name)).GetComponent<LevelConfig>().boardWidth;
        GameObject player = Box("Player", -2 * size, size, 1, 2.6f, false);
        player.tag = "Player";
        player.AddComponent<Rigidbody2D>();
        player.AddComponent<Character>();
        GameObject sprite = new GameObject("Sprite");
        sprite.AddComponent<Animator>();
        sprite.transform.parent = player.transform;
        Box("leftblock", -2 * size, 0, size, size, false);
        Box("begin", -size, size, 0.2f, size, true);
        Box("end", width * size, size, 0.2f, size, true);
        Box("bottom", 0, -3 * size, 100, 0.2f, true);
        Shared();
    }

    static GameObject Box(string name, float x, float y, float width, float height, bool isTrigger)
    {
        GameObject obj = new GameObject(name);
        obj.transform.position = new Vector3(x, y);
        Collider2D box = obj.AddComponent<Collider2D>();
        box.size = new Vector2(width, height);
        box.isTrigger = isTrigger;
        return obj;
    }
}
