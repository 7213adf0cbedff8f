using UnityEngine;

	public class RandomType : MonoBehaviour
	{
	    [SerializeField]	public GameObject[] objects;
		public bool applyLvlDifficulty;
		
	    public void Awake()
	    {
		    // The int Range excludes its max, so exactly one entry stays active. An empty array
		    // activates none.
		    int random = Random.Range(0, objects.Length);

	        int i = 0;
	        foreach (var obj in objects)
	        {
	            obj.gameObject.SetActive(i == random);
	            ++i;
	        }
	    } //! Awake()


		void Start()
		{
			// Without a game and a current level, Start leaves the choice made in Awake unchanged.
			if (GameManager.Instance != null && LevelManager.Instance != null && LevelManager.Instance.CurrentLevel != null)
			{
				if (applyLvlDifficulty)
				{
					int diff = (int)GameManager.Instance.gameDifficulty;
					//default for HARD MODE = 2 meaning "50% chance of object being destroyed"
					int disabling_offset = 4-diff;
					// The roll is 0 to 3. Difficulty 2 gives an offset of 2, so rolls 0 and 2 keep
					// the object (50%). Difficulty 3 always keeps it.
					this.gameObject.SetActive ( (Random.Range(0, 4) % disabling_offset == 0)); //we want to be able to change disable-threshold easily for design/balance purposes
				}
				else
				{
					this.gameObject.SetActive (true);
				}
			}
		} //! Start().
	}
