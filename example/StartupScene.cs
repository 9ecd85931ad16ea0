/*
 * Builds the Startup scene. It adds manager components to one Managers object and fills their
 * serialized fields through Make.Set, using the prefabs that Scenes.Register creates before it
 * registers this builder. It then adds the loading bar, the loading screen and the ad controller
 * as separate objects.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Audio;

/// <summary>
/// The Startup scene: the Managers object (made first, so its Awake runs before the scripts that
/// read the managers) with every manager, the loading bar, the loading screen and the interstitials.
/// </summary>
public static class StartupScene
{
    public static void Build()
    {
        var managers = Make.Add<Managers>("Managers");
        var go = managers.gameObject;

        // The scene list starts with "Hangar", followed by the five map names in Scenes.Maps
        // order, for six entries; Startup and Dev are not in it.
        Make.Set(go.AddComponent<GameScenesManager>(), "_availableScenes", new List<string> { "Hangar" }.Concat(Scenes.Maps).ToList());
        Make.Set(go.AddComponent<GameplayManager>(), "gameModes", GamePrefabs.gameModes);

        var instances = go.AddComponent<GameInstancesManager>();
        Make.Set(instances, "cameraPrefab", FlightPrefabs.camera);
        Make.Set(instances, "destroyCollider", FlightPrefabs.destroyCollider);
        Make.Set(instances, "machineGun", FlightPrefabs.machineGun);
        Make.Set(instances, "flaresCollider", FlightPrefabs.flaresCollider);
        // Each key/value pair of FlightPrefabs.jets becomes one PlayerJetPrefab, pairing the jet
        // with its prefab.
        Make.Set(instances, "playersJetsPrefabs", FlightPrefabs.jets
            .Select(j => new GameInstancesManager.PlayerJetPrefab { jet = j.Key, prefab = j.Value }).ToList());

        var audio = go.AddComponent<AudioManager>();
        Make.Set(audio, "masterMixer", new AudioMixer());
        Make.Set(audio, "maxSoundsDb", 0f);
        foreach (var clip in new[] { "clickSound", "startSound", "upgradeSoundHammer", "upgradeSoundDrill1", "upgradeSoundDrill2", "buyJetSound" })
        {
            // Each clip is a one-sample mono clip at 44100 Hz, named after the field it fills.
            Make.Set(audio, clip, AudioClip.Create(clip, 1, 1, 44100, false));
        }

        // One price per jet; the F_16 costs 0, and the others cost 50000, 100000 and 200000 in
        // order.
        Make.Set(go.AddComponent<PurchasesManager>(), "jetPrices", new List<PurchasesManager.JetPrice>
        {
            new PurchasesManager.JetPrice { jet = Jets.F_16, price = 0 },
            new PurchasesManager.JetPrice { jet = Jets.MiG_29, price = 50000 },
            new PurchasesManager.JetPrice { jet = Jets.Su_27, price = 100000 },
            new PurchasesManager.JetPrice { jet = Jets.F_22, price = 200000 },
        });

        go.AddComponent<SettingsManager>();
        go.AddComponent<PlayerManager>();
        go.AddComponent<AchievementsManager>();
        go.AddComponent<AdvManager>();
        go.AddComponent<InAppManager>();
        go.AddComponent<InputManager>();
        go.AddComponent<LocalizationManager>();

        var loadingBar = Make.Add<StartLoadingBar>("startLoadingBar");
        // The bar gets a slider as its child and a reference to the managers it reports on.
        Make.Set(loadingBar, "slider", Make.Slider("slider", loadingBar.transform));
        Make.Set(loadingBar, "managers", managers);

        var loadingScreen = Make.Add<LoadingScreen>("loadingScreen");
        // The text under the loading screen is looked up by the key "Loading...".
        Make.Set(Make.Add<LocalizedText>("loadingText", loadingScreen.transform), "key", "Loading...");

        Make.Add<AdMobController>("AdMobController");
    }
}
