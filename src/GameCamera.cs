using UnityEngine;

public class GameCamera : MonoBehaviour
{
		public static GameCamera Instance;
	
		public static bool VRModeEnabled = false;

		[SerializeField]
		private Camera mainCamera2D;
	
		void Awake ()
		{
				DontDestroyOnLoad (transform.root.gameObject);
				Instance = this;
		}
	
		void Start ()
		{
				VRModeEnabled = false;
				UpdateGVRMode ();
		}
	
		public bool VRSupported {
				get {
						return VRModeEnabled;
				}
		}

		public bool RewardedAdsEnabledForCamera {
				get {  
#if UNITY_EDITOR
						return true;
#elif !UNITY_EDITOR && (UNITY_IOS || UNITY_ANDROID)
						return true;
#endif
						return false;
				}
		}

		public void ResetCamera ()
		{

				transform.localPosition = new Vector3 (0, 2.7f, 1);
				transform.localEulerAngles = new Vector3 (5, 0, 0);
		}

		public void OnPlayerSteerUpdate (float steerValue, float playerPosX)
		{
				Vector3 cameraAngles = transform.eulerAngles;
				Vector3 cameraPos = transform.localPosition;
				cameraAngles.y = steerValue;
				cameraAngles.z = steerValue;
				transform.eulerAngles = cameraAngles;

				cameraPos.x = playerPosX;
				transform.localPosition = cameraPos;
		}

		public void OnPlayerPitchUpdate (float playerHeight)
		{
				Vector3 cameraPos = transform.localPosition;

				float verticalOffset = 0.75f;
				cameraPos.y = playerHeight + verticalOffset;
				
				transform.localPosition = cameraPos;
		}
		
		public void UpdateGVRMode ()
		{
				if (mainCamera2D != null) {
						mainCamera2D.gameObject.SetActive (!VRModeEnabled);
						mainCamera2D.fieldOfView = DBMgr._cameraFOV;
				}
		}
		
		public void UpdateLighting ()
		{
				if (!LevelManager.Instance.CurrentLevel.FogEnabled) {
						RenderSettings.fog = true;
						RenderSettings.fogColor = Color.white;
						RenderSettings.ambientLight = Color.white;
				}

				RenderSettings.fog = LevelManager.Instance.CurrentLevel.FogEnabled;
		}
		
		public void OnRecenterHead ()
		{
				return;
		}
}
