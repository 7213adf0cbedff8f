using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Tracks the letters picked toward a target word. Word lists are static, so every instance shares
/// them and the words already drawn from them.
/// </summary>
public class WordChecker : MonoBehaviour {

    public static WordChecker Instance;
    public string defaultLanguage = "en";

    static Dictionary<string, bool> wordList;

    // Word cache
    static List<string> threeLetterWordList;
    static List<string> fourLetterWordList;
    static List<string> fiveLetterWordList;
    static List<string> sixLetterWordList;
    static List<string> sevenLetterWordList;

    // Next Word properties
    public string nextWordToPick = string.Empty;
    public string[] nextWordToPickArray;
    public string[] pickupLettersArray;
    public int pickupWordLen = 0;
    public string nextWordLenHint = string.Empty;
    public List<GlassAlphabet> nextWordPrefabArrayList;

    // Pickup Words
    public string pickupWord = string.Empty;
    CanvasGroup canvasGroup;
    Coroutine hideRoutine;
    public Text currPickupWordHintTxt;
    public Text currPickupWordTxt;

    public RectTransform wordPickInfoCont;
    public Text wordPickInfoTxt;

    /// <summary>
    /// The root object survives scene loads. The static Instance points to whichever copy woke
    /// last.
    /// </summary>
    void Awake () {
		// Dont Destroy at Load
		GameObject.DontDestroyOnLoad (transform.root.gameObject);

        // Assign Static Instance
        Instance = this;
    }

    
    private void OnEnable () {
        GameManager.DifficultyUpdateEvent += UpdateFrame;
    }

    private void OnDisable () {
        GameManager.DifficultyUpdateEvent -= UpdateFrame;
    }

    private void Start () {
        // Initialize Language Dictionary
        SetLanguage(defaultLanguage);

        // Get Canvas Group Component
        canvasGroup = GetComponent<CanvasGroup>();

        // Toggle State
        Toggle (false);

        UpdateCurrWord();

    }


    public void Reset () {
        pickupWord = string.Empty;
        nextWordToPick = string.Empty;
        nextWordLenHint = string.Empty;
        nextWordToPickArray = null;
        pickupWord = string.Empty;
        pickupLettersArray = null;
        pickupWordLen = 0;
        nextWordPrefabArrayList = null;
    }

    // Check if a word is already in the list
    static bool IsWord (string word) {
        // Words are looked up in lower case, so the language resource must hold lower-case entries
        // for matches to succeed.
        return wordList.ContainsKey(word.ToLower());   
    }

    // Initialize wordList with different language resources
    // You can add more and simply attach the result to a GUI
    static void SetLanguage (string res) {
        // Each line is one word. Splitting on '\n' alone leaves any trailing '\r' on the raw line.
        string[] words = (Resources.Load(res) as TextAsset).text.Split("\n"[0]);
        #region New Code
        wordList = new Dictionary<string, bool>();
        threeLetterWordList = new List<string>();
        fourLetterWordList = new List<string>();
        fiveLetterWordList = new List<string>();
        sixLetterWordList = new List<string>();
        sevenLetterWordList = new List<string>();

        // Dictionary.Add throws on a duplicate key, so a resource with a repeated word (after
        // Trim) stops loading at that line.
        foreach (string word in words) {
            wordList.Add(word.Trim(), true);

            // Buckets use the untrimmed length, so a three-letter word lands here only when its
            // raw line carries one extra character, such as "cat\r" (4). The stored word is
            // trimmed.
            if (word.Length == 4) {
                threeLetterWordList.Add(word.Trim());
            }
            if (word.Length == 5) {
                fourLetterWordList.Add(word.Trim());
            }
            if (word.Length == 6) {
                fiveLetterWordList.Add(word.Trim());
            }
            if (word.Length == 7) {
                sixLetterWordList.Add(word.Trim());
            }
            if (word.Length == 8) {
                sevenLetterWordList.Add(word.Trim());
            }

        }
        #endregion

    }

    #region Core Classes
    // Did a User has any word succesfully
    public bool UpdatePickUpWord (string pickChar, int points = 1) {
        
        // The word panel shows for five seconds on every pick, valid or not.
        ShowAndHide(5f);

        // The field itself is passed as the out argument, so IsValidLetter clears and rebuilds the
        // current pickupWord.
        if (IsValidLetter(pickChar, out pickupWord)) {

            // if Word is Complete
            if (IsWordComplete()) {
                // The reward must be read before PickNextWord, because Reset inside it clears
                // pickupWord.
                PlayerController.Instance.RewardForWordFind(pickupWord);
                PickNextWord();
                pickupWord = string.Empty;
                SoundManager.Instance.PlaySfx("InvinsibleBoost");
            }
            else {
                // Play Sfx here
                SoundManager.Instance.PlaySfx("InvinsibleBoost");
            }

            return true;
        }
        else { // OTHERWISE
            // Play Sfx here
            SoundManager.Instance.PlayElectronicClickSfx(Constants.SOUND_ERROR);

            // Show Info for InValid
            PunchInfo("Invalid", Color.red, 1f);
        }
        return false;
    }

    // Update Word Hint;
    public void UpdateWordHint () {
        // Sets a Pickup Word Values
        foreach (string str in pickupLettersArray) {
            if (!string.IsNullOrEmpty(str))
                pickupWord += str;
            else
                pickupWord += "  ";
        }

        // Get the1st and last letter of the word
        bool firstLastletter = GameManager.Instance.boostSelected[(int)DBMgr.BOOST_TYPE.WORD_HINT] == 1;

        nextWordLenHint = string.Empty;
        int index = 0;
        foreach (string str in nextWordToPickArray) {
            // If the element already has a value
            if (!string.IsNullOrEmpty(pickupLettersArray[index])) {
                // Filled slots show as blank in the hint, because the picked letter is already
                // shown in pickupWord.
                nextWordLenHint += "  ";
            }
            else {
                if (firstLastletter) {
                    if (index == 0 || (index == nextWordToPickArray.Length - 1)) {
                        nextWordLenHint += str;
                    }else {
                        nextWordLenHint += "_ ";
                    }
                }else {
                    nextWordLenHint += "_ ";
                }
            }

            // Update Index
            index++;
        }
    }

    // Sets picked up word
    bool IsValidLetter (string pickChar, out string pickupWord) {
        // Local Vars
        bool validLetter = false;
        pickupWord = string.Empty;

        // The WORD_RAND boost allows letters in any order. WORD_CLEAR removes matched letters from the
        // upcoming alphabet list.
        bool unOrderedWordBoostState = GameManager.Instance.boostSelected[(int)DBMgr.BOOST_TYPE.WORD_RAND] == 1;
        bool unlimitedPickupBoostState = GameManager.Instance.boostSelected[(int)DBMgr.BOOST_TYPE.WORD_CLEAR] == 1;
        
        // 1. PROCESS THE INPUOT
        // First check if we need to process the Boost for Out of Order Word
        if (unOrderedWordBoostState) {
            int index = 0;
            bool found = false;
            foreach (string str in nextWordToPickArray) {
                string convertedStr = str.ToUpper();
                // pickChar is compared against the upper-cased target letter, so callers must pass
                // upper case.
                if (convertedStr.Equals(pickChar)) {
                    // With repeated letters, the leftmost empty matching slot is filled first.
                    if (string.IsNullOrEmpty(pickupLettersArray[index])) {
                        found = true;
                        pickupWordLen++;
                        break;
                    }
                }

                index++;
            }

            if (found) {
                pickupLettersArray[index] = pickChar;
                validLetter = true;
            }
        }else {
        // Then we need to check if the letter match the next Alphabet, if yes we update the pick up
        string nextChar = nextWordToPickArray[pickupWordLen].ToUpper();
            if (nextChar.Equals(pickChar)) {
                pickupLettersArray[pickupWordLen] = pickChar;
                pickupWordLen++;
                validLetter = true;
            }
        }

        // UPDATE THE WORD HINT
         UpdateWordHint();


        // 2. UNLIMITED PICKUP FOR FOUND LETTERS

        if (validLetter && unlimitedPickupBoostState) {
            RemoveFoundLetter(pickChar);
        }

        return validLetter;
    }

    // Checks if the pickupWord is a completed WORD
    public bool IsWordComplete () {
        bool isWordComplete = false;

        // pickupWord has one character per filled slot and two per empty one, so its length equals
        // pickupWordLen only when every slot is filled. For a 4-letter target with 4 picks, both
        // are 4.
        if (!string.IsNullOrEmpty(pickupWord) && pickupWordLen == pickupWord.Length && IsWord(pickupWord)) {
            isWordComplete = true;
        }

        return isWordComplete;
    }


    // remove a character from the glass alphabets
    void RemoveFoundLetter (string str) {
        // find Alphabet with same str value
        GlassAlphabet glassAlphabet = null;
        foreach (GlassAlphabet alp in nextWordPrefabArrayList) {
            // Only the first matching glass letter is removed, so a repeated letter needs one
            // removal per pick.
            if (alp.alphabetID.ToUpper().Equals(str.ToUpper())) {
                glassAlphabet = alp;
                break;
            }
        }

        if (glassAlphabet != null) {
            // Remove Glass Alphabet
            nextWordPrefabArrayList.Remove(glassAlphabet);
        }
    }

    void UpdateNextAlphabets () {
        if (LevelManager.Instance.CurrentLevel.alphabets != null && LevelManager.Instance.CurrentLevel.alphabets.Length > 0) {
            nextWordPrefabArrayList = new List<GlassAlphabet>();

            // Iterate through the letters
            foreach (string letter in nextWordToPickArray) {
                if (!string.IsNullOrEmpty(letter)) {
                    string converted = letter.ToUpper();
                    // Subtracting 65 ('A') maps A to 0 and C to 2. The level's alphabets array is
                    // expected in A–Z order.
                    int ascii = converted[0] - 65;

                    // ADD ALLways
                    nextWordPrefabArrayList.Add(LevelManager.Instance.CurrentLevel.alphabets[ascii]);
                }
                else {
                    Debug.Log(">>> the array element is Null");
                }
            }
        }
    }


   /// <summary>
   /// Reset runs first so no buffers from the previous word survive.
   /// </summary>
   public void PickNextWord () {

        // Reset the Word
        Reset();

        // GET WORD FROM APPROPRIATE SOURCE
        List<string> wordSource = null;
        switch (GameManager.Instance.gameDifficulty) {
            case DBMgr.DIFFICULTY.ROOKIE:
                wordSource = threeLetterWordList;
                break;
            case DBMgr.DIFFICULTY.AMATEUR:
                wordSource = fourLetterWordList;
                break;
            case DBMgr.DIFFICULTY.PROFESSIONAL:
                wordSource = fiveLetterWordList;
                break;
            case DBMgr.DIFFICULTY.SUPERSTAR:
                wordSource = sixLetterWordList;
                break;
            // Any other difficulty leaves the source null, and no word is picked.
            default:
                break;
        }

        // Pick Word from the source
        if (wordSource != null && wordSource.Count > 0) {
            // Get Word
            int randomIndex = Random.Range(0, wordSource.Count);
            nextWordToPick = wordSource[randomIndex];

            // Split into chars[]
            if (!string.IsNullOrEmpty(nextWordToPick)) {
                nextWordToPickArray = nextWordToPick.Select(x => new string(x, 1)).ToArray<string>();

                // Drawn words are removed from the shared static list, so they do not repeat until
                // the language is loaded again.
                wordSource.Remove(nextWordToPick);
                // Pickupbuffer
                pickupLettersArray = new string[nextWordToPick.Length];

                // UPDATE THE WORD HINT
                UpdateWordHint();

                // UPDATE THE NEXT
                UpdateNextAlphabets();
            }
        }
    }

    #endregion
    #region Events
    // UPDATE FRAME
    public void UpdateFrame () {
        float width = 50f;
        int wordLen = 3;
        switch (GameManager.Instance.gameDifficulty) {
            case DBMgr.DIFFICULTY.ROOKIE:
                wordLen = 3;
                break;
            case DBMgr.DIFFICULTY.AMATEUR:
                wordLen = 4;
                break;
            case DBMgr.DIFFICULTY.PROFESSIONAL:
                wordLen = 5;
                break;
            case DBMgr.DIFFICULTY.SUPERSTAR:
                wordLen = 6 ;
                break;
        }

        // 50 units per letter, so a 4-letter word is 200 wide by 60 high.
        width = wordLen * width;

        RectTransform rectTransform = GetComponent<RectTransform>();
        if (rectTransform != null) {
            rectTransform.sizeDelta = new Vector2(width, 60);
        }

        // Before any word is picked, the hint shows one blank per expected letter, e.g. "_ _ _ "
        // for ROOKIE.
        nextWordLenHint = string.Empty;
        for (int i = 0; i < wordLen; i++) {
            nextWordLenHint += "_ ";
        }

        UpdateCurrWord();
    }


    // Updates the Pick up word
    public void UpdateCurrWord () {
        if (currPickupWordTxt != null && currPickupWordHintTxt != null) {
            // Reads through the static Instance, not this object.
            currPickupWordTxt.text = Instance.pickupWord;
            currPickupWordHintTxt.text = Instance.nextWordLenHint;
        }
    }

    // Hides and shows after 2 secs;
    public void ShowAndHide (float hideTime = 2f) {
        // Toggle On
        Toggle (true);

        // Delay and hide after 2secs; a later call restarts the delay
        if (hideRoutine != null)
            StopCoroutine(hideRoutine);
        hideRoutine = StartCoroutine(Constants.DelayAction(hideTime, () => {
            Toggle(false);
        }));
    }

    // Toggle the Vis
    public void Toggle (bool toggle) {
        if (canvasGroup != null) {
            canvasGroup.alpha = ((toggle) ? 1 : 0);
        }

        // Every toggle wipes the info text, so the delayed hide in ShowAndHide also clears a
        // punched message.
        wordPickInfoTxt.text = string.Empty;
    } 
    
    // Punch an InfoText
    public void PunchInfo (string msg, Color txtColor, float hideTime = 2f) {

        // Make it VIsible
        Toggle (true);

        // Set Text
        wordPickInfoCont.gameObject.SetActive(true);
        wordPickInfoTxt.text = msg;
        wordPickInfoTxt.color = txtColor;
        // Punch Scale
        iTween.PunchScale (wordPickInfoCont.gameObject, Vector3.one, 1f);
        // Hide it right after a certain delay
        iTween.ValueTo(this.gameObject, iTween.Hash("from", 0, "to", 1, "onUpdate", "ClosePunch", "time", hideTime));
    }

    // Close Punch
    void ClosePunch (float val) {
        // Hides only on the final tween value.
        if (val >= 1f) {
            wordPickInfoCont.gameObject.SetActive(false);
            Toggle (false);
        }
    }

    public void ShowDontLooseYourWord (float time) {
        // Warns only when at least one letter has been collected.
        if (pickupWordLen > 0) {
            PunchInfo ("Finish It", Color.red, time);
        }
    }
    #endregion
}
