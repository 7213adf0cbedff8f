/*
 * Scrolls the main texture offset of this renderer's material each frame at xSpeed and ySpeed
 * units per second.
 */
using UnityEngine;

public class UVScroller : MonoBehaviour 
{
	[Tooltip("Speed to scroll in the Y direction")]
	public float ySpeed;
	[Tooltip("Speed to scroll in the X direction")]
	public float xSpeed = 1.0f;
	
	private float x;
	private float y;
	private Material material;
	
	// Use this for initialization
	void Start () 
	{
		// Renderer.material returns a material instance for this renderer, so other objects that
		// share the original material do not scroll.
		material = this.GetComponent<Renderer>().material;
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Mathf.Repeat wraps the offset into the range 0 to 1, so 0.9 plus 0.2 becomes 0.1 and the
		// value stays small.
		x = Mathf.Repeat(x + (Time.deltaTime * xSpeed), 1.0f);
		y = Mathf.Repeat(y + (Time.deltaTime * ySpeed), 1.0f);
		material.mainTextureOffset = new Vector2(x, y);
	}
}
