/*
 * A purchasable ship: holds its flight stats, colors and rotor parts, and recomputes the stats
 * whenever PFMgr reports an inventory update. Init restores the starting stats, overlays prices
 * and catalog values for the ship's item ID, then adds bonuses from the handling and thrust
 * upgrade levels that DBMgr keeps per ship index. Per-ship levels and records live in DBMgr arrays
 * indexed by IndexID, read and written through properties. TryPurchase starts a store purchase and
 * flags the ship so the next Init that finds it owned calls OnActivated for the unlock feedback.
 */
using UnityEngine;

public class PlayerModel : ShopItem
{
    public Color fogColor = Color.white;
    public Color ambientColor = Color.black;

	public int MaxThrust = 55;
	public int MaxShield = 1;
	public int MaxHeight = 12;
	public float StartSpeed = 50f;
	public float SteerSpeed = 6f;
	public float TiltAngle = 15f;
	public float TiltSpeed = 3;
	public float PitchUpSpeed = 3.5f;
	public float CameraTilt = -0.1f;
	public float SteerBuildUp = 0.35f;
	public float ThrustBurnRate = 0.01f;
	public float ThrustFillRate = 0.01f;
    /// <summary>
    /// Lowered by 0.0125 per thrust level in Init, e.g. level 4 turns 1.0 into 0.95.
    /// </summary>
    public float Acceleration = 1.0f; // start slow

    public GameObject shipShield;
    /// <summary>
    /// Spun by Update around rotateAxis; an empty array skips the spinning.
    /// </summary>
    public Transform[] droneRotors;
    public Vector3 rotateAxis;

    private int minSmashLevel = 10;
    private float lastPitch;
    /// <summary>
    /// Euler rotation in degrees per second applied by InMenuRotate; the default turns 15 degrees a
    /// second about Y.
    /// </summary>
    public Vector3 inMenuSpeed = new Vector3(0,15f,0);

    // json keys
    string _maxHeight = "maxHeight";
    string _maxShield = "maxShield";
    string _maxThrust = "maxThrust";
    string _pitchupSpeed = "pitchupSpeed";
    string _startSpeed = "startSpeed";
    string _steerSpeed = "steerSpeed";
    string _tiltAngle = "tiltAngle";
    string _tiltSpeed = "tiltSpeed";
    string _steerBuildUp = "steerBuildUp";
    string _minTrophy = "minTrophy";
    string _upgradeBase = "upgradeCostBase";
    string _upgradeMul = "upgradeCostMul";

    /// <summary>
    /// UpgradeCost adds upgradeMul per level of the feature to upgradeCostBase.
    /// </summary>
    public int upgradeCostBase;
    public int upgradeMul;
    public int MinTrophy;
    /// <summary>
    /// Recomputed by Init and OnActivated from ownByDefault and the DBMgr owned count.
    /// </summary>
    public bool isOwned;
    /// <summary>
    /// Snapshot of the six upgrade-affected stats in this order: tilt speed, tilt angle, steer
    /// speed, pitch-up speed, steer build-up, acceleration; it stays null until the first Init.
    /// </summary>
    private float[] baseStats;

    //===============================================
    // EVENTS + LISTENERS
    //===============================================
    void OnEnable()
    {
        PFMgr.UserInventoryUpdatedEvent += Init;
    }

    void OnDisable()
    {
        PFMgr.UserInventoryUpdatedEvent -= Init;
    }

    //===============================================
    // BEHAVIORS
    //===============================================
    public void Start()
    {
        // Each child mesh gets a gravity-free Rigidbody, adding one of mass 10 where missing, so
        // ApplyImpulsiveForceOnCrash has bodies to push and the parts do not fall beforehand.
        MeshRenderer[] meshes = GetComponentsInChildren<MeshRenderer>();
        foreach (MeshRenderer mesh in meshes)
        {
            mesh.receiveShadows = false;
            Rigidbody rb = mesh.gameObject.GetComponent<Rigidbody>();
            if (rb == null)
            {
                rb = mesh.gameObject.AddComponent<Rigidbody>();
                rb.useGravity = false;
                rb.mass = 10;
            }
            else
            {
                rb.useGravity = false;
            }
        }
    }

    /// <summary>
    /// Adds upgrade bonuses to the stats the ship started with (or the catalog's), so running this
    /// again adds them only once.
    /// </summary>
    public void Init()
    {
        // The first Init keeps the starting values of the stats that upgrades raise.
        if (baseStats == null)
            baseStats = new float[] { TiltSpeed, TiltAngle, SteerSpeed, PitchUpSpeed, SteerBuildUp, Acceleration };
        // Restoring before adding keeps repeated Inits from stacking: with TiltSpeed 3 and
        // handling level 2, each call yields 3.5, not 3.5 and then 4.0.
        TiltSpeed = baseStats[0];
        TiltAngle = baseStats[1];
        SteerSpeed = baseStats[2];
        PitchUpSpeed = baseStats[3];
        SteerBuildUp = baseStats[4];
        Acceleration = baseStats[5];

        // Owned when marked owned by default or when DBMgr counts at least one of this item ID.
        isOwned = ownByDefault || DBMgr.Instance.OwnedItemCount(itemID) > 0;

        // get store item and market item for this ship item id
        var sItem = PFMgr.Instance.GetStoreItemForShipID(itemID);
        var cItem = PFMgr.Instance.GetCatalogItemForID(itemID);

        // update purchase prices + attributes
        if (sItem != null)
        {
            isOwned = ownByDefault || DBMgr.Instance.OwnedItemCount(itemID) > 0;

            // update purchase prices
            uint gemPrice = 0;
            uint coinPrice = 0;
            // A currency absent from the store's price list leaves its out value at 0, so that
            // price becomes 0.
            sItem.VirtualCurrencyPrices.TryGetValue(Constants.COIN_KEY, out coinPrice);
            sItem.VirtualCurrencyPrices.TryGetValue(Constants.GEM_KEY, out gemPrice);
            buyCostInCoins = (int)coinPrice;
            buyCostInGems = (int)gemPrice;
            
            // update ship stats
            if (cItem.CustomData != null)
            {
                // overwrite base default stats
                displayName = cItem.DisplayName;
                // Catalog values overwrite the restored stats before the upgrade bonuses are
                // added, so the catalog sets the base when present; Acceleration has no catalog
                // key.
                MaxShield = Constants.IntFromJSONString(cItem.CustomData, _maxShield, MaxShield);
                MaxThrust = Constants.IntFromJSONString(cItem.CustomData, _maxThrust, MaxThrust);
                MaxHeight = Constants.IntFromJSONString(cItem.CustomData, _maxHeight, MaxHeight);
                MinTrophy = Constants.IntFromJSONString(cItem.CustomData, _minTrophy, MinTrophy);
                StartSpeed = Constants.FloatFromJSONString(cItem.CustomData, _startSpeed, StartSpeed);
                TiltSpeed = Constants.FloatFromJSONString(cItem.CustomData, _tiltSpeed, TiltSpeed);
                TiltAngle = Constants.FloatFromJSONString(cItem.CustomData, _tiltAngle, TiltAngle);
                SteerSpeed = Constants.FloatFromJSONString(cItem.CustomData, _steerSpeed, SteerSpeed);
                PitchUpSpeed = Constants.FloatFromJSONString(cItem.CustomData, _pitchupSpeed, PitchUpSpeed);
                SteerBuildUp = Constants.FloatFromJSONString(cItem.CustomData, _steerBuildUp, SteerBuildUp);
                upgradeCostBase = Constants.IntFromJSONString(cItem.CustomData, _upgradeBase, upgradeCostBase);
                upgradeMul = Constants.IntFromJSONString(cItem.CustomData, _upgradeMul, upgradeMul);
            }
        }

        // get custom ship stats levels for ship item
        // update stats
        float MaxUpgMul = 0.25f;
        // Each handling level adds 0.25 to four stats, e.g. level 4 adds 1.0 to tilt speed, tilt
        // angle, steer speed and pitch-up speed.
        TiltSpeed += HandlingLevel * MaxUpgMul;
        TiltAngle += HandlingLevel * MaxUpgMul;
        SteerSpeed += HandlingLevel * MaxUpgMul;
        PitchUpSpeed += HandlingLevel * MaxUpgMul;

        // update thrust burn and acceleration (temporary)
        float MaxUpgAccel = 0.0125f;
        float MaxUpgBuildup = 0.0125f;
        // Each thrust level trades 0.0125 of Acceleration for 0.0125 more SteerBuildUp, e.g. level
        // 2 gives 0.975 and +0.025.
        Acceleration -= ThrustLevel * MaxUpgAccel;
        SteerBuildUp += ThrustLevel * MaxUpgBuildup;

        float minBurnRate = 0.002f;
        float maxBurnRate = 0.01f;
        // Each thrust level lowers the burn rate by 0.002, from 0.01 at level 0 to 0.002 at level 4;
        // clamped to between 0.002 and 0.01; the fill rate is always 25 times the burn rate, e.g.
        // a burn of 0.01 gives a fill of 0.25.
        ThrustBurnRate = Mathf.Clamp(maxBurnRate - (ThrustLevel * minBurnRate), minBurnRate, maxBurnRate);
        ThrustFillRate = ThrustBurnRate * 25.0f;

        // TryPurchase sets setShipForPurchase; the first Init that then finds the ship owned runs
        // the unlock sequence once, as OnActivated clears the flag.
        if (setShipForPurchase && isOwned)
            OnActivated();
    }

    // views
    public override bool IsOwned
    {
        get { return isOwned; }
    }

    public bool IsAvailable
    {
        get 
        { 
            // Unlocked by trophies, not purchase: e.g. MinTrophy 20 needs a DBMgr trophy total of
            // at least 20.
            return (DBMgr.TotalTrophy >= MinTrophy); 
        }
    }

    public int HandlingLevel
    {
        // Reads go through Constants.SafeGet, but the setter writes the DBMgr array slot directly,
        // so the array must already reach IndexID; the same holds for the other per-ship
        // properties below.
        get { return Constants.SafeGet(DBMgr.Instance.shipHandlingLevels, IndexID); }
        set
        {
            DBMgr.Instance.shipHandlingLevels[IndexID] = value;
        }
    }

    public int ThrustLevel
    {
        get { return Constants.SafeGet(DBMgr.Instance.shipThrustLevels, IndexID); }
        set
        {
            DBMgr.Instance.shipThrustLevels[IndexID] = value;
        }
    }

    public int SmashLevel
    {
        get { return Constants.SafeGet(DBMgr.Instance.shipSpeedLevels, IndexID); }
        set
        {
            DBMgr.Instance.shipSpeedLevels[IndexID] = value;
        }
    }

    // get offset based on smash level :: 10 being base line
    public int SmashMul
    {
        // With the baseline of 10, smash level 0 gives 9 and level 3 gives 6; higher levels give a
        // smaller value.
        get { return minSmashLevel - Constants.SafeGet(DBMgr.Instance.shipSpeedLevels, IndexID) - 1; }
    }

    // stats
    public int TotalSmashes
    {
        get { return Constants.SafeGet(DBMgr.Instance.shipTotalSmashes, IndexID); }
        set
        {
            DBMgr.Instance.shipTotalSmashes[IndexID] = value;
        }
    }

    public int TotalCrashes
    {
        get { return Constants.SafeGet(DBMgr.Instance.shipTotalCrashes, IndexID); }
        set
        {
            DBMgr.Instance.shipTotalCrashes[IndexID] = value;
        }
    }

    public int RecordSmashes
    {
        get { return Constants.SafeGet(DBMgr.Instance.shipRecordSmashes, IndexID); }
        set
        {
            DBMgr.Instance.shipRecordSmashes[IndexID] = value;
        }
    }

    public int RecordDistance
    {
        get { return Constants.SafeGet(DBMgr.Instance.shipRecordDistance, IndexID); }
        set
        {
            DBMgr.Instance.shipRecordDistance[IndexID] = value;
        }
    }

    //===============================================
    // STORE
    //===============================================
    public override bool TryPurchase(DBMgr.CURRENCY curr)
    {
        // True means a purchase request was sent, not that it finished; unaffordable or offline
        // attempts return false, offline ones with a red notice.
        if (CanAfford(curr))
        {
            if (Constants.IsOffline)
            {
                InfoPopup.Instance.ShowMessage("You are Offline ...", 1, 1, Color.red, true);
                return false;
            }
            setShipForPurchase = true;

            int cost = 0;
            if (curr == DBMgr.CURRENCY.GEM)
                cost = buyCostInGems;
            if (curr == DBMgr.CURRENCY.COIN)
                cost = buyCostInCoins;

            // The currency key sent matches the cost picked above for COIN and GEM.
            string currString = (curr == DBMgr.CURRENCY.COIN) ? Constants.COIN_KEY : Constants.GEM_KEY;
            PFMgr.Instance.PurchaseItem(Constants.CATALOG_VER, itemID, currString, cost, Constants.STORE_SHIP, displayName);

            return true;
        }
        return false;
    }

    public override void OnActivated()
    {
        // The base activation runs first; the flag is then cleared so later Inits do not replay
        // the unlock feedback.
        base.OnActivated();

        setShipForPurchase = false;
        isOwned = ownByDefault || DBMgr.Instance.OwnedItemCount(itemID) > 0;
        InfoPopup.Instance.PunchInfo("" + displayName + " .. Unlocked ..", Color.white, 1.5f);

        PlayerController.Instance.ShowExplosionOnCrash();
        PilotController.Instance.AnimatePilot();

        SoundManager.Instance.PlayRandomGlassCrash(.5f);
    }
    public bool setShipForPurchase;

    public int UpgradeCost(DBMgr.ShipFeature featureType)
    {
        int itemLvl = FeatureLevel(featureType);
        // Linear in the feature level, e.g. base 100, multiplier 50 and level 2 cost 200.
        return upgradeCostBase + (upgradeMul * itemLvl);
    }

    public bool IsFullyUpgraded()
    {
        return IsFeatureFull(DBMgr.ShipFeature.THRUST) && IsFeatureFull(DBMgr.ShipFeature.SMASH) && IsFeatureFull(DBMgr.ShipFeature.HANDLING);
    }

    public bool IsFeatureFull(DBMgr.ShipFeature featureType)
    {
        // Starts true, so a feature outside the three cases counts as full.
        bool isFull = true;
        switch (featureType)
        {
            case DBMgr.ShipFeature.SMASH: isFull = (SmashLevel >= Constants.MAX_SHIP_UPGRADE); break;
            case DBMgr.ShipFeature.HANDLING: isFull = (HandlingLevel >= Constants.MAX_SHIP_UPGRADE); break;
            case DBMgr.ShipFeature.THRUST: isFull = (ThrustLevel >= Constants.MAX_SHIP_UPGRADE); break;
        }   
        return isFull;
    }

    public int FeatureLevel(DBMgr.ShipFeature featureType)
    {
        // A feature outside the three cases reads as level 0.
        int level = 0;
        switch (featureType)
        {
            case DBMgr.ShipFeature.SMASH: level = SmashLevel; break;
            case DBMgr.ShipFeature.HANDLING: level = HandlingLevel; break;
            case DBMgr.ShipFeature.THRUST: level = ThrustLevel; break;
        }
        return level;
    }

    public void Update()
    {
        // Rotors turn only while the ship is owned or a game is playing, at 3000 times rotateAxis
        // degrees per second, e.g. axis (0,1,0) gives 3000 degrees a second about Y.
        if( (IsOwned || GameManager.IsPlaying) && droneRotors.Length > 0)
        {
            foreach (Transform rotor in droneRotors)
            {
                Vector3 newEuler = rotateAxis * 3000 * Time.deltaTime;
                rotor.Rotate(newEuler);
            }
        }
    }

    public void UpdateWobble()
    {
        PerlinNoise wobbly = GetComponent<PerlinNoise>();
        // Ships without a PerlinNoise component skip the wobble toggle.
        if (wobbly != null)
            wobbly.Toggle(IsOwned);
    }

    public void UpdateThrustByPitch(float newpitchVal)
    {
        if (newpitchVal != lastPitch)
        {
            lastPitch = newpitchVal;
        }
    }
    
    public void ToggleModel(bool show)
    {
        gameObject.SetActive(show);
    }

    public void ToggleCrashMode(bool crashed)
    {
        // Crash mode and the shield share the same shipShield object, so either call can hide what
        // the other showed.
        if (shipShield != null)
            shipShield.SetActive(crashed);
    }

    public void ToggleShield(bool invincible)
    {
        if (shipShield != null)
            shipShield.SetActive(invincible);
    }

    public void ShatterGlass()
    {
        BreakGlass breakGlassObj = GetComponent<BreakGlass>();
        // Only ships carrying a BreakGlass component shatter.
        if (breakGlassObj)
        {
            breakGlassObj.SmashIt(3, false, 1);
        }
    }
    
    public void InMenuRotate()
    {
        // Scaled by frame time, so the spin rate is the same at any frame rate when called each
        // frame.
        transform.Rotate(inMenuSpeed * Time.deltaTime);
    }

    public void ApplyImpulsiveForceOnCrash(float force)
    {
        MeshRenderer[] meshes = GetComponentsInChildren<MeshRenderer>();
        foreach (MeshRenderer mesh in meshes)
        {
            Rigidbody rb = mesh.gameObject.GetComponent<Rigidbody>();
            if (rb != null)
            {
                // Each child part's Rigidbody is pushed from a random point in the unit cube at
                // the ship's position, with radius 10 and an upward modifier of 3 to 5, so crashes
                // scatter differently.
                rb.AddExplosionForce(force, transform.position + new Vector3(Random.Range(0f, 1f), Random.Range(0f, 1f), Random.Range(0f, 1f)), 10, Random.Range(3f,5f),ForceMode.Impulse);
            }
        }
    }
}
