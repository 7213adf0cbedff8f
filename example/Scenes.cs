// The start's scenes, built in code as the engine would load them: scene 0 (here) holds the managers, the loader and
// the loading page; scene 1 is built by ScenesPlay.cs (gameplay) and ScenesMenus.cs (menus and popups).
using System.Linq;
using UnityEngine;

public static partial class Scenes {
    /// <summary>
    /// Only the builders are passed here; none runs yet. Index 1 builds the gameplay half first and
    /// then the menus.
    /// </summary>
    public static void Register() {
        Engine.RegisterScene(0, "Loading", BuildLoading);
        Engine.RegisterScene(1, "Game", () => { BuildPlay(); BuildMenus(); });
    }

    /// <summary>
    /// Makes one blank clip per name, in order, so each array index matches the name's position in
    /// the list.
    /// </summary>
    static AudioClip[] Clips(params string[] names) { return names.Select(Builder.Clip).ToArray(); }

    static void BuildLoading() {
        // The six managers are children of one Managers object. The sound manager and the three
        // filled objects below sit at the scene root.
        GameObject managers = Builder.Obj("Managers");
        Builder.Add<DBMgr>("DBMgr", managers.transform);
        Builder.Add<PFMgr>("PFMgr", managers.transform);
        Builder.Add<FBMgr>("FBMgr", managers.transform);
        Builder.Add<AdMgr>("AdMgr", managers.transform);
        Builder.Add<AnalyticsMgr>("AnalyticsMgr", managers.transform);
        Builder.Add<IAPMgr>("IAPMgr", managers.transform);

        SoundManager sound = Builder.Add<SoundManager>("SoundManager");
        sound.sfxSounds = Clips("Alarm_Loop_0", "Alarm_Loop_1", "ButtonPress", "Button_Click", "Click_Electronic_08",
            "Click_Electronic_16", "Explosion", "FullFuelBoost", "InvinsibleBoost", "Pause", "Slide_Soft_00", "SlowDown");
        sound.musicSounds = Clips("Call", "Drift", "Precipice", "Wormhole");
        sound.glassSounds = Clips("Glass_Crash_0", "Glass_Crash_1");
        sound.ambientSounds = Clips("Ambience_Space");
        sound.hitSounds = Clips("Hit_0", "Hit_1");
        // Range(2, 7) yields 2 through 8, which gives the seven clips Click_Electronic_02 to
        // Click_Electronic_08.
        sound.electronicClickDounds = Enumerable.Range(2, 7).Select(i => Builder.Clip("Click_Electronic_0" + i)).ToArray();
        sound.slideSounds = Clips("Slide_Electronic_00");
        sound.engineSounds = Clips("AlienHive_Simple");

        // Each of these three is filled right after it is added, so every null field gets a child
        // object before the scene runs.
        Builder.Fill(Builder.Add<InfoPopup>("InfoPopup"));
        Builder.Fill(Builder.Add<AsyncSceneLoader>("AsyncSceneLoader"));
        Builder.Fill(Builder.Add<LoadingPage>("LoadingPage"));
    }
}
