/*
 * Scene component that exposes the most recently awakened level layout through a static field.
 */
using UnityEngine;

public class LevelConfig
	: MonoBehaviour
{
	public static LevelConfig config;

    public string [] configArray;
    public int boardWidth;
    public int boardHeight;

    void Awake()
    {
        config = this;
    }
}
