/*
 * A level section that spawns one block prefab at each requested position and counts rows so it
 * can report completion, unless it is infinite.
 */
using UnityEngine;

public class ConstantSection : LevelSection
{
	[Tooltip("The block prefab to use")]
	public GameObject block;

	[Tooltip("Whether this section should repeat forever (in which case ignore the length parameter)")]
	public bool isInfinite = false;

	[Tooltip("How many rows to generate in this section")]
	public int length = 3;

	private int rowCount;

	public override void StartNewBlockRow(float zPos)
	{
		rowCount++;
	}

	public override GameObject GenerateBlock(float xPos, float zPos)
	{
		Vector3 spawnPosition = new Vector3(xPos, 0, zPos);

		return Instantiate(block, spawnPosition, Quaternion.identity) as GameObject;
	}



	public override bool IsCompleted()
	{
		// Done once StartNewBlockRow has run length times; with length 3, after the third row.
		// Reset zeroes the count for reuse.
		return !isInfinite && rowCount >= length;
	}

	public override void Reset() {
		rowCount = 0;
	}
}
