/*
 * A shop pilot figure: Start hides its shield and caches its Animator, OnGameStart scales it to
 * the current level's pilot scale, UpdateSmashing drives the Animator's Smashing flag, and a crash
 * flings it with a random explosion impulse.
 */
using UnityEngine;

public class PilotModel : ShopItem
{
    private float nextFire;
    private Animator anim;

    private float tilt;
    bool smashingAnim = false;
    float smashingAnimTime;

    void Start()
    {
        ToggleShield(false);
        anim = GetComponent<Animator>();
    }

    //===============================================
    // BEHAVIORS
    //===============================================
    public void OnGameStart()
    {
        float pilotScale = LevelManager.Instance.CurrentLevel.PilotScale;
        transform.localScale = new Vector3(pilotScale, pilotScale, pilotScale);
    }

    public void UpdateSmashing(bool isSmashing)
    {
        // Skipped while the figure is inactive; anim is set in Start, so this must not run before
        // Start.
        if (!gameObject.activeSelf)
            return;

        smashingAnim = isSmashing;
        anim.SetBool("Smashing", smashingAnim);
    }

    public void ToggleShield(bool show)
    {
    }

    public void AnimateWithTilt()
    {       
    }

    
    public void ToggleModel(bool show)
    {
        gameObject.SetActive(show);
    }

    public void ApplyExplosiveForce(float force)
    {
        Debug.Log("PILOT >> Applying Explosive Force >> 1");
        Rigidbody rb = gameObject.GetComponent<Rigidbody>();
        if (rb != null)
        {
            Debug.Log("Applying Explosive Force >> 2");
            // An impulse changes velocity by force over mass, so this mass of 100 damps the throw.
            rb.mass = 100;
            // The explosion centre is a random point in the unit cube at the pilot, with radius 10,
            // so each crash throws the pilot a little differently.
            rb.AddExplosionForce(force, transform.position + new Vector3(Random.Range(0f, 1f), Random.Range(0f, 1f), Random.Range(0f, 1f)), 10, Random.Range(3f, 5f), ForceMode.Impulse);
        }
    }


}
