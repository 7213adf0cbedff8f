/*
 * Drives the player ship as a persistent singleton. It owns the live ship instance, reads steering
 * and climb input, moves its own transform within the level's bounds, and tracks per-race thrust,
 * shields, coins, gems, smashes and words. Reset, or LoadPlayerData then LoadShipLastShipID,
 * builds the ship before OnGameStarted arms the race. Update refreshes stats, while FixedUpdate
 * runs height and steering only once the game has started and is neither ended nor paused. Timed
 * effects use iTween value tweens from 0 to 1 that call a method named by string, which acts only
 * once the value reaches 1. Each crash costs a shield, and once shields run out it either leads to
 * a mulligan offer or ends the game.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = System.Random;

public class PlayerController : MonoBehaviour
{
    public static PlayerController Instance;
    public static PlayerInputActions InputController;

    private float tilt;
    private float steer;
    private bool isAccelerating;
    private bool isRepairing;
    private bool gameEnded;
    private bool gameCrashed;
    private bool gameStarted;

    private float distPer;
    private float dy;
    private SimpleTween.Tween tween;

    private int smashesThisRace;
    private int smashScoreThisRace;
    /// <summary>
    /// Progress toward the next multiplier step, counted in smashes modulo the ship's SmashMul.
    /// </summary>
    private int smashFillRate;
    private int smashMultiplier;
    private int gemsThisRace;
    private int coinsThisRace;

    private GameObject smashParticles;

    private float minDeltaX;
    private float maxDeltaX;

    private int currShipIndex;
    private PlayerModel currentShip;

    #region GameVariables
    [SerializeField]
    private PlayerModel testDrone;

    [SerializeField]
    private GameObject flyerParticle;

    [SerializeField]
    private GameObject hiddenDrone;

    public float thrustLeft;
    public float shieldsLeft;
    public float steerInput;
    public float thrustInput;

    public List<string> wordsThisRace;

    [SerializeField]
    private GameObject blobShadow;

    //player poweups
    public bool isInvincible;

    //player particles
    public Light playerLight;

    public GameObject[] onCrashParticles;
    public GameObject hitParticles;
    public GameObject glassSmashParticles;
    public GameObject shipChangeParticle;

    public PlayerModel[] allShips;


    private const float k_ExpDampCoef = -20f;

    public float accelerometerSensitivity = 3f;
    public float currentSpeed = 45.0f;

    // Player input are slightly different between accelerometer or touchscreen
    public enum MobileInputMode { Touch, Accelerometer }

    public delegate void ShipChanged();
    public static event ShipChanged ShipChangedEvent;

    public float Steer
    {
        get { return steer; }
    }

    private float pitch = 30f;
    private float height = 10f;
    /// <summary>
    /// The resting nose-up angle is applied as its negation, so the ship tilts up 12 degrees.
    /// </summary>
    private float pitchUpAngle = -12f;
    /// <summary>
    /// Used as the thrust input whenever the player is not climbing or thrust is empty, so descent
    /// runs at twice the climb rate's unit.
    /// </summary>
    private float pitchDownSpeed = -2f;
    private float acceleration = 1f;
    public float Height
    {
        get { return height; }
    }

    private float thrustPer = 1f;
    private float shieldPer = 1f;

    public float Speed
    {
        get {
            // After OnGameStarted sets acceleration to 0.1, a currentSpeed of 45 gives a Speed of
            // 4.5 until acceleration rises.
            return gameEnded? 0.0f : currentSpeed * acceleration;
            
        }
    }

    public bool GameStarted
    {
        get { return gameStarted; }
        set { gameStarted = value; }
    }

    public bool GameEnded
    {
        get
        {
            return gameEnded;
        }
        set
        {
            gameEnded = value;
        }
    }

    public bool GameCrashed
    {
        get
        {
            return gameCrashed;
        }
        set
        {
            gameCrashed = value;
        }
    }

    public float Acceleration
    {
        get { return acceleration; }
        set { acceleration = value; }
    }

    public int SmashesThisRace
    {
        get { return smashesThisRace; }
        set { smashesThisRace = value; }
    }

    public int SmashFillRate
    {
        get { return smashFillRate; }
        set { smashFillRate = value; }
    }

    public int NumWordsThisRace
    {
        get { return this.wordsThisRace.Count; }
    }

    public int GemsThisRace
    {
        get { return this.gemsThisRace; }
        set { this.gemsThisRace = value; }
    }

    public int ShipIndex
    {
        get
        {
            return currShipIndex;
        }
        set { currShipIndex = value; }
    }

    public int CoinThisRace
    {
        get { return this.coinsThisRace; }
        set { this.coinsThisRace = value; }
    }

    public int SmashScoreThisRace
    {
        get { return smashScoreThisRace; }
        set { smashScoreThisRace = value; }
    }

    public int SmashMultiplier
    {
        get { return smashMultiplier; }
    }

    public PlayerModel Ship
    {
        get
        {
            return currentShip;
        }
    }

    public float ThrustPer
    {
        get
        {
            return thrustPer;
        }
    }

    public float ShiledPer
    {
        get
        {
            return shieldPer;
        }
    }

    public float DistPer
    {
        get
        {
            return distPer;
        }
    }

    public float HeightPer
    {
        get
        {
            return Height / Ship.MaxHeight;
        }
    }
    #endregion

    void Awake()
    {
        // Keeps the whole root hierarchy alive across scene loads. Instance is whichever
        // controller ran Awake last.
        DontDestroyOnLoad(transform.root.gameObject);
        Instance = this;
    }

    void OnEnable()
    {
        // Input actions and the inventory subscription are created on enable and torn down on
        // disable. While disabled, inventory updates do not reach UpdateCurrentShipInfo.
        InputController = PlayerInputActions.CreateWithDefaultBindings();        
        PFMgr.UserInventoryUpdatedEvent += UpdateCurrentShipInfo;
    }

    void OnDisable()
    {
        InputController.Destroy();
        PFMgr.UserInventoryUpdatedEvent -= UpdateCurrentShipInfo;
    }

    void HandleCancel()
    {
        if (GameStarted)
        {
            GameManager.Instance.TogglePause();
        }
    }

    #region GAMEPLAY

    public void Reset()
    {
        // SetShipModel replaces the live ship before any stats are read from it.
        SetShipModel();
        if (Ship != null)
            Ship.Init();

        steer = 0.0f;
        tilt = 0.0f;
        pitch = 30.0f;
        acceleration = 1.0f;
        gameEnded = false;
        gameCrashed = false;
        isInvincible = false;
        height = 10.0f;
        smashesThisRace = 0;
        smashScoreThisRace = 0;
        smashFillRate = 0;
        gemsThisRace = 0;
        smashMultiplier = 1;

        isAccelerating = false;
        isRepairing = false;

        this.CoinThisRace = 0;
        this.GemsThisRace = 0;
        this.GameStarted = false;
        this.wordsThisRace = new List<string>();

        // Thrust and speed come from the ship's own values. Shields are filled later, in
        // OnGameStarted.
        if (Ship != null)
        {
            thrustLeft = Ship.MaxThrust;
            currentSpeed = Ship.StartSpeed;
        }
        if (flyerParticle != null)
            flyerParticle.SetActive(false);

        // ResetPlayerRotation reads LevelManager's current level, so a level must exist before
        // Reset runs.
        GameCamera.Instance.ResetCamera();
        ResetPlayerRotation();
    }
    #endregion

    #region GAME_EVENTS
    public void OnGameStarted()
    {
        Time.timeScale = 1f;
        this.GameStarted = true;
        ResetPlayerRotation();
        minDeltaX = LevelManager.Instance.CurrentLevel.minDeltaX;
        maxDeltaX = LevelManager.Instance.CurrentLevel.maxDeltaX;
        Ship.ToggleModel(true);
        // Gives two seconds of invincibility at the start. The 0.1 acceleration is raised step by
        // step in UpdatePitchAndHeight.
        EnableInvisiblity(2f);
        Acceleration = 0.1f;
        shieldsLeft = Ship.MaxShield;
        SoundManager.Instance.PlayEngine("AlienHive_Simple", 0.01f);
        SaveCurrentShipModel();
    }

    public void OnGameOver()
    {
        Time.timeScale = 1f;
        Ship.ToggleModel(false);
    }
    #endregion

    //called at booting time
    public void LoadPlayerData()
    {
        foreach (PlayerModel player in allShips)
        {
            player.OnGameStarted();
        }

        LoadShipLastShipID();
    }

    #region SHIP_ACTIONS

    public void ShakePlayer(bool onCrash = true)
    {
        iTween.PunchScale(Ship.gameObject, Vector3.one, 1);
    }

    //find the last ship model user was using
    public void LoadShipLastShipID()
    {
        // Counts array positions until a ship's itemID matches the saved ID. With three ships and
        // a match on the second, the index is 1. With no match the count reaches allShips.Length
        // and wraps to 0. SetShipModel then looks that number up as an IndexID, so array order and
        // IndexID values must line up.
        ShipIndex = 0;
        foreach (PlayerModel p in allShips)
        {
            if (p != null && p.itemID != null && DBMgr.lastPlayedShipID != null && DBMgr.lastPlayedShipID != string.Empty
                && DBMgr.lastPlayedShipID == p.itemID)
            {
                break;
            }
            ShipIndex++;
        }
        if (ShipIndex >= allShips.Length)
            ShipIndex = 0;
        SetUpShipWithIndex(ShipIndex);
    }

    public void SaveCurrentShipModel()
    {
        if (Ship != null && Ship.IsOwned)
        {
            DBMgr.lastPlayedShipID = Ship.itemID;
            DBMgr.Instance.SaveData(false);
        }
    }

    public void UpdateCurrentShipInfo()
    {
        if (Ship != null)
        {
            Ship.Init();
            UpdateAvailability();
        }

    }

    public void UpdateShipIndex(int delta) //back or next
    {
        // Mathf.Repeat wraps both ways. With four ships, 3 + 1 gives 0 and 0 - 1 gives 3.
        ShipIndex = (int)Mathf.Repeat(ShipIndex + delta, allShips.Length);
        SetUpShipWithIndex(ShipIndex);
        ShowSmashParticles(false);
    }

    public void SetUpShipWithIndex(int indexID, bool isTrail = false)
    {
        ShipIndex = indexID;
        SetShipModel();
        Ship.Init();
        UpdateAvailability();

        // Raised after Init and UpdateAvailability, so listeners see the new ship fully set up.
        if (ShipChangedEvent != null)
        {
            ShipChangedEvent();
        }
    }
    public void UpdateAvailability()
    {
        // The model is shown only when available. The hidden drone stands in, with a shake, only
        // when the ship is neither owned nor available.
        Ship.ToggleModel(Ship.IsAvailable);
        if (hiddenDrone != null)
        {
            if (!Ship.IsOwned && !Ship.IsAvailable)
            {
                iTween.ShakeScale(hiddenDrone.gameObject, new Vector3(0.5f, 0.5f, 0.5f), 0.5f);
            }
            hiddenDrone.gameObject.SetActive(!Ship.IsOwned && !Ship.IsAvailable);
        }

        if (!Ship.IsAvailable)
        {
            SoundManager.Instance.PlaySfx("Alarm_Loop_0");
        }
        else
        {
            SoundManager.Instance.PlaySfx("Slide_Soft_00");
        }

        iTween.ShakeScale(Ship.gameObject, new Vector3(0.15f, 0.15f, 0.15f), 0.5f);
        Ship.UpdateWobble();
    }

    public void SetUpShipWithCurrentIndex()
    {
        if (Ship != null) SetUpShipWithIndex(Ship.IndexID);
    }

    #endregion

    #region OBSTACLE&PICKUP_CALLBACK
    public void UpdateShield(int shieldPlus = 1)
    {
        shieldsLeft += shieldPlus;
        ShowSmashParticles();
    }

    public void UpdateSmashed(int smashScore, bool enableInvinsible = true)
    {
        AwardCoin(5);
        this.smashesThisRace++;

        // With SmashMul 3, smashes 1, 2 and 3 give fill rates 1, 2 and 0. At 0 the multiplier
        // rises before this smash is scored, so a third smash worth 10 while at x1 scores 2 × 10 =
        // 20. Each smash also awards 5 coins before the coin multiplier.
        this.smashFillRate = this.smashesThisRace % Ship.SmashMul;
        if (smashFillRate == 0)
        {
            smashMultiplier++;
            MenuSystem.Instance.gameMenu.soloGameInfo.PunchInfo("Multiplier x" + smashMultiplier, Color.red, 1.0f);
        }
        int score = smashMultiplier * smashScore;
        smashScoreThisRace += score;
        MenuSystem.Instance.gameMenu.soloGameInfo.PunchInfo("Smash +" + score, Color.white, 1.0f);
        ShowSmashParticles();
    }

    public void RewardForWordFind(string pickupWord)
    {
        AwardCoin(GameManager.Instance.coinsRewardPerWord);
        // The popup shows the amount after coinpickMul, matching what AwardCoin actually adds.
        WordChecker.Instance.PunchInfo("Coins +" + GameManager.Instance.coinpickMul * GameManager.Instance.coinsRewardPerWord, Color.yellow, 1.5f);
        MenuSystem.Instance.gameMenu.soloGameInfo.PunchInfo("" + pickupWord, Color.yellow, 1.5f);

        this.wordsThisRace.Add(pickupWord);
    }

    public void AwardGems(int gems)
    {
        this.gemsThisRace += gems;
    }

    public void AwardCoin(int coin)
    {
        // Every coin award is scaled by the game's pickup multiplier. AwardCoin(5) with a
        // multiplier of 2 adds 10.
        coin = GameManager.Instance.coinpickMul * coin;
        this.coinsThisRace += coin;
    }

    public void UpdateThrust(float thrustAmount, bool maxFill = false)
    {
        // The normal path clamps to the range 0 to MaxThrust. With maxFill the amount is ignored
        // and thrust goes straight to full.
        if (!maxFill)
            thrustLeft = Mathf.Clamp(thrustLeft + thrustAmount, 0, currentShip.MaxThrust);
        else
            thrustLeft = currentShip.MaxThrust;
    }

    #endregion


    public void ResetPlayerRotation()
    {
        transform.localEulerAngles = new Vector3(0.0f, 0.0f, 0.0f);
        // Puts the player at the level's minimum height, 4 units forward, with the ship pitched up
        // by the resting angle.
        transform.localPosition = new Vector3(0.0f, LevelManager.Instance.CurrentLevel.MinHeight, 4f);// eye level
        if (Ship != null)
        {
            Ship.transform.eulerAngles = new Vector3(-pitchUpAngle, 0.0f, 0.0f);
            Ship.transform.localPosition = Vector3.zero;
        }
    }

    private void SetShipModel()
    {
        // DestroyImmediate removes the old ship in the same frame, so it is gone before its
        // replacement is created. The new ship is found by IndexID, not by array position.
        if (currentShip != null)
            DestroyImmediate(currentShip.gameObject);

        PlayerModel shipToLoad = null;
        foreach (PlayerModel p in allShips)
        {
            if (p.IndexID == ShipIndex)
            {
                shipToLoad = p;
                break;
            }
        }

        currentShip = Instantiate(shipToLoad, transform.position, transform.rotation) as PlayerModel;
        Ship.transform.parent = transform;
    }

    private float GetSteerInput()
    {
        // Without VR or tilt, keyboard left/right or a single touch on the left or right half of
        // the screen gives -1 or 1. A touch exactly on the centre gives 0. Otherwise accelerometer
        // x times the sensitivity is returned unclamped, so it can exceed 1.
        if (!GameCamera.VRModeEnabled && !DBMgr.tiltEnabled)
        {
            if (InputController.Left.IsPressed || (Input.touchCount == 1 && Input.GetTouch(0).position.x < 0.5f * Screen.width))
                return -1;
            else if (InputController.Right.IsPressed || (Input.touchCount == 1 && Input.GetTouch(0).position.x > 0.5f * Screen.width))
                return 1;
            else
                return 0;
        }
        else
        {
            return accelerometerSensitivity * Input.acceleration.x;
        }
    }

    private float GetPitchInput()
    {
        // With no touches the vertical axis is used. With touches, climbing needs Up or exactly
        // one touch in VR/tilt mode, or two touches otherwise, since a single touch then steers.
        // Any other touch count returns -1.
        if (Input.touchCount == 0)
            return Input.GetAxis("Vertical");
        else
        {
            if (InputController.Up.IsPressed || (Input.touchCount == (GameCamera.VRModeEnabled || DBMgr.tiltEnabled ? 1 : 2)))
                return 1;
            else
                return -1;
        }
    }

    void Update()
    {
        if (currentShip == null) return;

        // The menu spin and the back button work before the race starts. Stats refresh only once
        // it has started.
        if (GameManager.Instance != null && GameManager.currGameState == GameManager.GameState.InMenus)
        {
            Ship.InMenuRotate();
        }

        if (InputController.Back.WasPressed)
            HandleCancel();

        if (!GameStarted)
            return;

        UpdateShipStats();

    }

    void FixedUpdate()
    {
        // Physics steps stop while not started, ended or paused. Pitch runs before steering, so
        // isAccelerating is already current when steering decides whether to refill thrust.
        if (!GameStarted || (GameEnded || GameManager.IsPaused))
            return;

        if (currentShip == null) return;

        UpdatePitchAndHeight();
        UpdateSteerTiltDrift();

    }

    public void UpdateShipStats()
    {
        // A ship holding 30 of 60 thrust gives 0.5. UpdatePitchAndHeight then needs thrustPer
        // above 0.05 to accelerate.
        thrustPer = thrustLeft / Ship.MaxThrust;
        shieldPer = shieldsLeft / Ship.MaxShield;

        MenuSystem.Instance.gameMenu.soloGameInfo.UpdateStats();
    }

    public void PlayerCrashed(PlayerBlocker blocker)
    {
        // Each hit costs one shield. While shields stay above zero, the ship shakes, gets 0.25 s
        // of invincibility and repairs for one second. The blocker is destroyed after 0.5 s in
        // every branch.
        shieldsLeft--;
        MenuSystem.Instance.gameMenu.soloGameInfo.PulseShieldCont();
        MenuSystem.Instance.gameMenu.soloGameInfo.PunchInfo("Hit .. ", Color.red, 1.0f);
        if (shieldsLeft > 0.0f)
        { //player can still repair
            ShakePlayer();
            Ship.ShatterGlass();
            ShowHitParticle();
            EnableInvisiblity(0.25f);
            Destroy(blocker.gameObject, 0.5f);

            isRepairing = true;
            iTween.ValueTo(gameObject, iTween.Hash("from", 0f, "to", 1f, "onUpdate", "RepairComplete", "time", 1f));
        }
        else
        {
            MenuSystem.Instance.gameMenu.soloGameInfo.PunchInfo("CRASHED !", Color.cyan, 1.0f);
            // Mulligans allowed equal the difficulty's enum value plus one. A value of 1 allows a
            // mulligan while mulligansUsed is 0 or 1.
            bool mulligansRemain = GameManager.Instance.mulligansUsed < (int)GameManager.Instance.gameDifficulty + 1;
            if (mulligansRemain)
            {
                // Passing false only marks the crash and switches to the Mulligan state. The offer
                // itself arrives one second later through OfferMulligan.
                CrashOccured(false);
                InfoPopup.Instance.ShowMessage("Crashed", 1.5f, 0.25f, Color.white, true);
                iTween.ValueTo(gameObject, iTween.Hash("from", 0f, "to", 1f, "onUpdate", "OfferMulligan", "time", 1f));
                Destroy(blocker.gameObject, 0.5f);
            }
            else
            {
                CrashOccured();
                InfoPopup.Instance.ShowMessage("You are Finished!", 1.5f, 0.25f, Color.red, true);
                Destroy(blocker.gameObject, 0.5f);
            }
        }
    }

    /// <summary>
    /// This and the next handlers receive the tweened value from 0 to 1 and act only at the end.
    /// iTween calls them by string name.
    /// </summary>
    void OfferMulligan(float val)
    {
        if (val >= 1)
            MenuSystem.Instance.gameMenu.OfferMulligan();
    }

    void CallOnGameOver(float val)
    {
        if (val >= 1)
            GameManager.Instance.OnGameOver();
    }

    void RepairComplete(float val)
    {
        if (val >= 1)
            isRepairing = false;
    }

    public void CrashOccured(bool endGame = true)
    {
        Ship.ShatterGlass();

        // On a real end, the ship is hidden, the engine stops, explosions play and
        // GameManager.OnGameOver follows 1.5 s later.
        gameEnded = endGame;
        gameCrashed = true;
        if (gameEnded)
        {
            Ship.ToggleModel(false);
            iTween.ValueTo(gameObject, iTween.Hash("from", 0f, "to", 1f, "onUpdate", "CallOnGameOver", "time", 1.5f));
            SoundManager.Instance.StopEngine();
            ShowExplosionOnCrash();
        }
        else
        {
            GameManager.currGameState = GameManager.GameState.Mulligan;
        }

        ShakePlayer(true);
        ShowHitParticle();
        ShowSmashParticles();
    }

    public void RespawnPlayer()
    {
        // Thrust, speed and the slow 0.1 start are restored, but shields stay at 0. The next hit
        // drops shields below zero and goes straight to crash handling. Invincibility lasts
        // DBMgr's respawn delay.
        gameEnded = false;//reset for respawn
        gameCrashed = false;
        steer = 0.0f;
        acceleration = 0.1f;
        currentSpeed = Ship.StartSpeed;
        thrustLeft = Ship.MaxThrust;
        shieldsLeft = 0;
        Time.timeScale = 1.0f;
        GameManager.Instance.ResumeGame();
        EnableInvisiblity(DBMgr._mulliganRespawnDelay);//give delay to respawn continue
    }

    void EnableInvisiblity(float disableTime = 0.25f)
    {
        isInvincible = true;
        // Clears the flag through DisableInvisiblity after disableTime seconds.
        iTween.ValueTo(gameObject, iTween.Hash("from", 0f, "to", 1f, "onUpdate", "DisableInvisiblity", "time", disableTime));
    }

    void DisableInvisiblity(float val)
    {
        if (val >= 1)
            isInvincible = false;
    }

    //left&right & tilt & drifting
    void UpdateSteerTiltDrift()
    {
        Vector3 angles = Ship.transform.eulerAngles;
        Vector3 position = transform.localPosition;

        // Here we compute the banking angle from the player input, and rotate the ship toward this value smoothly
        steerInput = GetSteerInput();
        // Bank eases toward -steerInput × TiltAngle by TiltSpeed × deltaTime each step.
        float tiltFactor = Ship.TiltSpeed * Time.deltaTime;
        float newTilt = -steerInput * Ship.TiltAngle;
        tilt = Mathf.Lerp(tilt, newTilt, tiltFactor);
        angles.z = tilt;
        Ship.transform.eulerAngles = angles;


        // Steering strength is SteerSpeed times the midpoint of acceleration and a bank-based
        // factor clamped to 1 to 20. With acceleration 1 and a factor of 5 the midpoint is 3, so
        // the target is 3 × SteerSpeed × steerInput.
        float steerBuildUp = Mathf.Clamp(Mathf.Abs(tilt) * Ship.SteerBuildUp, 1.0f, 20.0f);
        float maxSteer = Ship.SteerSpeed * Mathf.Lerp(acceleration, steerBuildUp, 0.5f);

        float steerFactor = Ship.SteerSpeed * Time.deltaTime;
        steer = Mathf.Lerp(steer, maxSteer * steerInput, steerFactor);

        float dx = steer * Time.deltaTime;

        // Sideways travel is bounded by the level's X limits, copied in OnGameStarted.
        position.x = Mathf.Clamp(position.x + dx, minDeltaX, maxDeltaX);

        transform.localPosition = position;

        GameCamera.Instance.OnPlayerSteerUpdate(steerInput * 0.01f, position.x);

        // Thrust refills by ThrustFillRate on every physics step in which the ship is not
        // accelerating.
        if (!isAccelerating)
            UpdateThrust(Ship.ThrustFillRate);
    }

    void UpdatePitchAndHeight()
    {
        Vector3 position = transform.localPosition;
        Vector3 angles = Ship.transform.eulerAngles;

        float pitchFactor = Ship.PitchUpSpeed * Time.deltaTime;

        thrustInput = GetPitchInput();
        // Any non-positive input, or any input once thrust is empty, becomes pitchDownSpeed (-2).
        // Only a positive climb value with thrust left survives.
        thrustInput = (thrustInput <= 0) ? -1 : thrustInput;
        thrustInput = (thrustLeft <= 0 || thrustInput <= 0) ? pitchDownSpeed : thrustInput;

        // Pitch is eased twice per step: first toward a climb-scaled target, then toward
        // thrustInput × pitch. While climbing, the second target also adds the 12 degree resting
        // tilt.
        float pitchBuildUp = Ship.PitchUpSpeed * Mathf.Lerp(acceleration, 1.0f, 0.5f);
        this.pitch = Mathf.Lerp(this.pitch, pitchBuildUp * thrustInput, pitchFactor);
        float thrustPitch = thrustInput * pitch;
        thrustPitch = (thrustInput > 0) ? thrustPitch - pitchUpAngle : thrustPitch;//default pitch angle when player thrust 
        this.pitch = Mathf.Lerp(this.pitch, thrustPitch, pitchFactor);

        // Repair holds acceleration at 0.75. Climbing with thrust above 5% burns ThrustBurnRate ×
        // Height and jumps straight to the ship's Acceleration, since a Lerp factor of 1 returns
        // the target. Otherwise acceleration moves halfway to 1 each step, so 0.1 becomes 0.55,
        // then 0.775.
        if (isRepairing)
        {
            isAccelerating = false;
            acceleration = 0.75f;
        }
        else if (thrustInput > 0 && thrustPer > 0.05f)
        {
            UpdateThrust(-Ship.ThrustBurnRate * Height);
            acceleration = Mathf.Lerp(acceleration, Ship.Acceleration, 1.0f);
            isAccelerating = true;
        }
        else
        {
            acceleration = Mathf.Lerp(acceleration, 1.0f, 0.5f);
            isAccelerating = false;
        }

        if (flyerParticle != null)
            flyerParticle.gameObject.SetActive(GameStarted);

        // Diving at -2 with a PitchUpSpeed of 10 and a 0.02 s step lowers height by 0.8. The
        // result is clamped between the level's minimum height and the ship's maximum.
        float newHeight = height + thrustInput * pitchFactor * 2.0f;

        height = Mathf.Clamp(newHeight, LevelManager.Instance.CurrentLevel.MinHeight, Ship.MaxHeight);
        

        float hPer = height / Ship.MaxHeight;
        // Engine volume falls and ambient volume rises as the ship nears its maximum height.
        float airPressure = 1.0f - hPer;
        SoundManager.Instance.UpdateEngineVolume(airPressure);
        SoundManager.Instance.UpdateAmbientVolume(hPer);

        // The phase wraps at 2π. While descending, the ship bobs by at most 0.01 around its
        // height.
        dy = (dy + Time.deltaTime) % (2 * Mathf.PI);

        if (thrustInput < 0)
            position.y = height + Mathf.Sin(dy) * 0.01f;
        else
            position.y = height;

        //player zoom
        position.z = Mathf.Lerp(position.z, DBMgr.Instance.PlayerZoomLevel, 2.5f);

        transform.localPosition = position;

        angles.x = -pitch;
        Ship.transform.eulerAngles = angles;

        GameCamera.Instance.OnPlayerPitchUpdate(height);

        if (blobShadow != null && Ship != null)
        {
            // Shadow scale is 2 × (1 − height fraction), including the ship's own local y. Halfway
            // up gives a scale of 1.
            float actHeightPer = (height + Ship.gameObject.transform.localPosition.y) / Ship.MaxHeight;
            float actHeightPerInv = 1.0f - actHeightPer;
            float scaleFactor = 2.0f * actHeightPerInv;
            blobShadow.transform.localScale = new Vector3(scaleFactor, scaleFactor, scaleFactor);
        }
    }

    public void GetPlayerReady()
    {
        Vector3 position = transform.localPosition;
        // The clamped factor snaps z to the negated zoom level.
        position.z = Mathf.Lerp(position.z, -DBMgr.Instance.PlayerZoomLevel, 2.5f);
        transform.localPosition = position;
    }

    //fx functions
    public void ShowHitParticle()
    {
        // Parented to the player so it follows the ship, then removed after two seconds.
        var hitParticle = Instantiate(hitParticles, this.transform.position, Quaternion.identity) as GameObject;
        hitParticle.gameObject.transform.parent = this.gameObject.transform;
        Destroy(hitParticle, 2.0f);
        SoundManager.Instance.PlayRandomOnChannel(SoundManager.Instance.hitSounds, SoundManager.Instance.sfxChannel);
    }

    public void ShowExplosionOnCrash()
    {
        SoundManager.Instance.PlaySfx("Explosion");
        foreach (var pt in onCrashParticles)
        {
            if (pt != null)
            {
                var onCrashParticle = Instantiate(pt, this.transform.position, Quaternion.identity) as GameObject;
                onCrashParticle.gameObject.transform.parent = this.gameObject.transform;
                Destroy(onCrashParticle, 5.0f);
            }
        }
    }

    public void ShowSmashParticles(bool playSound = true)
    {
        // Only one smash effect exists at a time. After its one-second Destroy, the field compares
        // equal to null and allows the next effect.
        if (glassSmashParticles != null && smashParticles == null)//one at a time
        {
            smashParticles = Instantiate(glassSmashParticles, this.transform.position, Quaternion.identity) as GameObject;
            smashParticles.transform.parent = this.transform;
            Destroy(smashParticles, 1.0f);
        }
    }

    public void ShowShipUpgradeParticles(float killTime = 3.0f)
    {
        if (shipChangeParticle != null)
        {
            iTween.PunchScale(Ship.gameObject, Vector3.one, 1);
            // Spawns one unit below the player with the ship's rotation, then removes it after
            // killTime.
            var shipUpgradeParticle = Instantiate(shipChangeParticle, new Vector3(this.transform.position.x, this.transform.position.y - 1, this.transform.position.z), Ship.transform.rotation) as GameObject;
            shipUpgradeParticle.gameObject.transform.parent = this.gameObject.transform;
            shipUpgradeParticle.transform.parent = this.transform;
            Destroy(shipUpgradeParticle, killTime);
            SoundManager.Instance.PlaySfx("SlowDown");
        }
    }
}
