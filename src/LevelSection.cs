using UnityEngine;

public abstract class LevelSection : MonoBehaviour
{
    // Called once before the blocks of each new row are generated at zPos.
    public abstract void StartNewBlockRow(float zPos);

    public abstract GameObject GenerateBlock(float xPos, float zPos);

    public abstract bool IsCompleted();

    // Called each time the section becomes current, before its first row.
    public abstract void Reset();
}
