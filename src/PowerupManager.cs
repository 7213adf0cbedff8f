using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Applies collected powerups and keeps those still running until they report completion, so a
/// finished run can cancel them.
/// </summary>
public static class PowerupManager
{
    private static List<Powerup> activePowerups = new List<Powerup>();

    public static void OnPowerupCollected(Powerup powerup)
    {
        // Kept before it applies, since most powerups report completion from ApplyPowerup itself.
        activePowerups.Add(powerup);

        if (powerup.collectedSfx != null)
            SoundManager.Instance.PlaySfx(powerup.collectedSfx);

        if (powerup.collectParticleEffect != null)
        {
            GameObject effect = Object.Instantiate<GameObject>(powerup.collectParticleEffect, powerup.transform.position, Quaternion.identity);
            Object.Destroy(effect, 1f);
        }

        if (!string.IsNullOrEmpty(powerup.infoText))
            GameManager.ShowInfo(powerup.infoText);

        powerup.ApplyPowerup();
    }

    public static void OnPowerupCompleted(Powerup powerup)
    {
        activePowerups.Remove(powerup);
    }

    public static void CancelAllPowerups()
    {
        // A copy, in case a Cancel reports completion.
        foreach (Powerup powerup in activePowerups.ToArray())
            powerup.Cancel();
        activePowerups.Clear();
    }
}
