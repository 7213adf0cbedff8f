/*
 * Each frame moves every block back by the player's speed times the frame time, drops blocks that
 * are more than one block length behind the player, and adds rows at the horizon. Rows come from
 * the current section until it reports completion, then from the next one, wrapping round to the
 * first. Update does nothing until StartGame has set a section, and Reset clears that section
 * again. Floors rise with the game difficulty in steps of floorStep.
 */
using System.Collections.Generic;
using UnityEngine;

// Lays the current level's section blocks in rows up to the horizon and scrolls them toward the
// player. The level's sections are the LevelSections on it and below it, in hierarchy order.
public class LevelManager : MonoBehaviour
{
    public static LevelManager Instance;

    public Level level;
    public AlphabetSpawner alphabetSpawner;

    [Tooltip("How far each difficulty step raises the floors")]
    public float floorStep = 0.25f;

    private LevelSection[] sections;
    private LevelSection section;
    private int sectionIndex;
    /// <summary>
    /// Floor rise last given to the live blocks; UpdateFloorHeight passes them the difference from
    /// it.
    /// </summary>
    private float floorOffset;
    /// <summary>
    /// Z of the newest row, moved back with the blocks so each new row lands one block length after
    /// it.
    /// </summary>
    private float lastRowZ;
    private float distanceThisRace;
    private List<GameObject> blocks = new List<GameObject>();

    public Level CurrentLevel { get { return level; } }

    public float DistanceThisRace { get { return distanceThisRace; } }

    void Awake()
    {
        DontDestroyOnLoad(transform.root.gameObject);
        Instance = this;
    }

    public void StartGame()
    {
        Reset();
        GameCamera.Instance.UpdateLighting();
        sections = level.GetComponentsInChildren<LevelSection>();
        floorOffset = FloorOffset();
        StartSection(0);
        // The first row lies under the player, the last one at the horizon.
        for (float z = PlayerController.Instance.transform.position.z; z <= level.horizonDist; z += level.blockSize)
            AddRow(z);
    }

    public void Reset()
    {
        foreach (GameObject block in blocks)
            if (block) Destroy(block);
        blocks.Clear();
        section = null;
        distanceThisRace = 0;
    }

    public void UpdateFloorHeight()
    {
        float offset = FloorOffset();
        foreach (GameObject block in blocks)
            if (block) block.GetComponent<BlockWithCieling>().UpdateFloor(true, offset - floorOffset);
        floorOffset = offset;
    }

    void Update()
    {
        if (section == null || !GameManager.IsPlaying)
            return;

        float dz = PlayerController.Instance.Speed * Time.deltaTime;
        distanceThisRace += dz;
        lastRowZ -= dz;
        float behind = PlayerController.Instance.transform.position.z - level.blockSize;
        // Walks backward so RemoveAt does not skip the next entry; blocks already destroyed
        // elsewhere are only dropped from the list.
        for (int i = blocks.Count - 1; i >= 0; i--)
        {
            GameObject block = blocks[i];
            if (block)
            {
                Vector3 pos = block.transform.position;
                pos.z -= dz;
                block.transform.position = pos;
                // A block stays until its z falls more than one block length behind the player.
                if (pos.z >= behind)
                    continue;
                Destroy(block);
            }
            blocks.RemoveAt(i);
        }
        // A long frame can add several rows; with horizonDist 100 and blockSize 10, no row is
        // placed beyond z 100.
        while (lastRowZ + level.blockSize <= level.horizonDist)
            AddRow(lastRowZ + level.blockSize);
    }

    float FloorOffset()
    {
        // The difficulty enum's number times floorStep, e.g. 2 × 0.25 = 0.5.
        return (int)GameManager.Instance.gameDifficulty * floorStep;
    }

    void StartSection(int index)
    {
        sectionIndex = index;
        section = sections[index];
        section.Reset();
        section.gameObject.SendMessage("OnSectionStarted", SendMessageOptions.DontRequireReceiver);
    }

    void AddRow(float z)
    {
        // After the last section the level starts over with the first.
        if (section.IsCompleted())
            StartSection((sectionIndex + 1) % sections.Length);
        section.StartNewBlockRow(z);
        lastRowZ = z;

        // With horizonWidth 25 and blockSize 10, count is 3 and the x positions are -10, 0 and 10,
        // centred on 0.
        int count = Mathf.CeilToInt(level.horizonWidth / level.blockSize);
        for (int i = 0; i < count; i++)
        {
            GameObject block = section.GenerateBlock((i - (count - 1) * 0.5f) * level.blockSize, z);
            block.transform.parent = transform;
            BlockWithCieling walls = block.GetComponent<BlockWithCieling>();
            walls.UpdateCieling(level.showCieling);
            walls.UpdateFloor(true, floorOffset);
            walls.UpdateRotateObject();
            // Each block carries either coins or glass to smash.
            bool coins = Random.value < 0.5f;
            walls.UpdateCoinPiles(coins);
            walls.UpdateSmashPiles(!coins);
            alphabetSpawner.SpawnAlphabet(block);
            blocks.Add(block);
        }
    }
}
