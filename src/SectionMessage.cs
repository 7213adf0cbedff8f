/*
 * When its section starts, shows this section's message through GameManager after a one-second
 * delay.
 */
using UnityEngine;

public class SectionMessage : MonoBehaviour {
	[Tooltip("The message to display when this section is approaching")]
	public string message;
	
	public void OnSectionStarted() {
		Invoke("ShowMessage", 1.0f);
	}
	
	private void ShowMessage() {
		GameManager.ShowInfo(message);
	}
}
