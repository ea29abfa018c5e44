/*
 * Holds the world-space size of one board cell, used for positioning.
 */
using UnityEngine;

public class Constants
	: MonoBehaviour
{
	public const float BLOCKSIZE = 2.4f;
}
