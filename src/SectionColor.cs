/*
 * Holds a sun glare light, fog and ambient colours, and an animation time that defaults to 3
 * seconds.
 */
using UnityEngine;

	public class SectionColor : MonoBehaviour
	{
		public Light sunGlare;
		public Color fogColor = Color.white;
		public Color ambientColor = Color.black;
		public float animateTime = 3.0f;

		public void OnSectionColorChange()
		{
		} //! OnSectionColorChange().

		void Update()
		{
		} //! Update().
	}
