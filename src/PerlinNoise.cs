/*
 * Holds noise ranges, speeds and on/off flags for position, scale and rotation;
 * PlayerModel.UpdateWobble calls Toggle with the ship's owned state.
 */
using UnityEngine;

public class PerlinNoise : MonoBehaviour
{
    public Vector3 noseRangeT;
    public Vector3 noseRangeS;
    public Vector3 noseRangeR;

    public float noiseSpeedT = 1f;
    public float noiseSpeedS = 1f;
    public float noiseSpeedR = 1f;

    public bool isTransform = true;
    public bool isScale = false;
    public bool isRotate = false;

    void FixedUpdate()
    {
    }

    public void Toggle(bool setVal)
    {
    }
}
