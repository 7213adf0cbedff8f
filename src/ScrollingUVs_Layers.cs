/*
 * Scrolls a texture offset by uvAnimationRate units per second, every frame after the Update
 * calls.
 */
using UnityEngine;

	public class ScrollingUVs_Layers : MonoBehaviour
	{
		public Vector2 uvAnimationRate = new Vector2( 1.0f, 0.0f );
		public string  textureName    = "_MainTex";
		Vector2 uvOffset = Vector2.zero;

		void LateUpdate()
		{
			uvOffset += ( uvAnimationRate * Time.deltaTime );
			if ( GetComponent<Renderer>().enabled )
			{
				// Writing to sharedMaterial moves the texture on every renderer that uses this
				// material.
				GetComponent<Renderer>().sharedMaterial.SetTextureOffset( textureName, uvOffset );
			}
		} //! LateUpdate().
	}
