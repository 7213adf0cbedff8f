// The start's scene 1, gameplay half: the game manager, camera, word checker, level with its sections and block prefabs,
// letter spawner, the player with the drones of the back end's catalog, and the pilot, wired as a scene file would.
using System;
using System.Collections.Generic;
using System.Reflection;
using PixelShip;
using UnityEngine;

public static partial class Scenes {
    /// <summary>
    /// Hands the work to PlayParts so its helper names stay apart from the menu half's.
    /// </summary>
    static void BuildPlay() { PlayParts.Build(); }

    // The gameplay half's own helpers, apart from those of the other halves.
    static class PlayParts {
        /// <summary>
        /// The drone at index 0 is the one owned by default, and its prices are both zero.
        /// </summary>
        static readonly string[] Drones = { "Scout", "Hornet", "Falcon", "Raptor", "Titan" };
        /// <summary>
        /// Each row holds the coin price and then the gem price for the drone at that index. Index
        /// 2, Falcon, costs 2000 coins or 20 gems.
        /// </summary>
        static readonly int[,] DronePrices = { { 0, 0 }, { 750, 8 }, { 2000, 20 }, { 5000, 50 }, { 10000, 100 } };

        public static void Build() {
            GameManager game = Builder.Add<GameManager>("GameManager");
            // Two broken-glass prefabs are built, with 4 and 6 shards.
            game.BrokenGlassGO = new List<GameObject> { BrokenGlass("BrokenGlass_A", 4), BrokenGlass("BrokenGlass_B", 6) };
            Builder.Fill(Builder.Add<GameCamera>("GameCamera"));

            WordChecker words = Builder.Fill(Builder.Add<WordChecker>("WordChecker"));
            words.gameObject.AddComponent<CanvasGroup>();
            // Fill made the text and its container as separate children of the WordChecker. Moving
            // the text under the container means hiding the container on the next line hides the
            // text too.
            words.wordPickInfoTxt.transform.SetParent(words.wordPickInfoCont, false);
            words.wordPickInfoCont.gameObject.SetActive(false);

            LevelManager levels = Builder.Add<LevelManager>("LevelManager");
            // The spawner sits on the LevelManager's own object, not on a child.
            levels.alphabetSpawner = levels.gameObject.AddComponent<AlphabetSpawner>();
            levels.alphabetSpawner.alphabetFrequency = 0.9f;
            Level level = levels.level = Builder.Add<Level>("Level_City", levels);
            level.itemID = "level_0";
            level.displayName = "City";
            level.ownByDefault = true;
            level.minDeltaX = -64;
            level.maxDeltaX = 64;
            level.alphabetCollectEffect = Effect("AlphabetCollectEffect");
            level.alphabets = new GlassAlphabet[26];
            // Indexes 0 to 25 give the letters A to Z.
            for (int i = 0; i < 26; i++) level.alphabets[i] = Letter(i);
            // The start section is 6 rows long and the other three are 5. Each section has its own
            // block prefab with its own pickups, and the three later sections also carry a message
            // component.
            Section(level, "Section_Start", 6, Block("Block_Start", typeof(CoinCredit)));
            GameObject refuel = Section(level, "Section_Refuel", 5,
                Block("Block_Refuel", typeof(FuelCredit), typeof(ShieldCredit), typeof(CoinCredit)));
            refuel.AddComponent<SectionMessage>().message = "Refuel Zone";
            GameObject speed = Section(level, "Section_Speed", 5,
                Block("Block_Speed", typeof(SlowMotion), typeof(ThrustCredit), typeof(BonusCredits)));
            speed.AddComponent<SectionMessage>().message = "Speed Up !";
            speed.AddComponent<SpeedIncreaser>();
            GameObject harder = Section(level, "Section_Harder", 5, Block("Block_Harder", typeof(InvinsibleCredit), typeof(CoinCredit)));
            harder.AddComponent<SectionMessage>().message = "Harder !";
            harder.AddComponent<IncreaseDifficulty>();

            PlayerController player = Builder.Add<PlayerController>("Player");
            player.allShips = new PlayerModel[Drones.Length];
            for (int i = 0; i < Drones.Length; i++) player.allShips[i] = Drone(i);
            // testDrone is a private field, set by Set, and it takes the first of the five drones.
            Set(player, "testDrone", player.allShips[0]);
            Set(player, "flyerParticle", Builder.Add<ParticleSystem>("FlyerParticle", player).gameObject);
            // The hidden-drone renderer starts inactive.
            GameObject hidden = Builder.Add<MeshRenderer>("HiddenDrone", player).gameObject;
            hidden.SetActive(false);
            Set(player, "hiddenDrone", hidden);
            Set(player, "blobShadow", Builder.Add<MeshRenderer>("BlobShadow", player).gameObject);
            player.playerLight = Builder.Add<Light>("PlayerLight", player);
            player.onCrashParticles = new[] { Effect("CrashExplosion"), Effect("CrashSmoke") };
            player.hitParticles = Effect("HitParticles");
            player.glassSmashParticles = Effect("GlassSmashParticles");
            player.shipChangeParticle = Effect("ShipChangeParticle");

            PilotController pilots = Builder.Add<PilotController>("PilotController");
            // The pilot holder is a child of the player. The pilot is a prefab outside the scene
            // and the only one there is.
            pilots.pilotHolder = Builder.Obj("PilotHolder", player);
            PilotModel pilot = Builder.Prefab<PilotModel>("Pilot");
            pilot.itemID = "pilot_0";
            pilot.displayName = "Pilot";
            pilot.ownByDefault = true;
            pilot.gameObject.AddComponent<Animator>();
            Builder.Add<MeshRenderer>("PilotBody", pilot);
            pilots.allPilots = new[] { pilot };
        }

        static void Set(object target, string field, object value) {
            // Only non-public instance fields are found. A public field or a wrong name makes
            // GetField return null, and SetValue then throws.
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
        }

        /// <summary>
        /// Makes a prefab holding a particle system and returns its object.
        /// </summary>
        static GameObject Effect(string name) { return Builder.Prefab<ParticleSystem>(name).gameObject; }

        // An object at a local position holding T and a box collider of the given size, with a mesh when it shows.
        static T Box<T>(string name, Component parent, Vector3 position, Vector3 size, bool mesh = true) where T : Component {
            T c = Builder.Add<T>(name, parent);
            c.transform.localPosition = position;
            if (mesh) c.gameObject.AddComponent<MeshRenderer>();
            // Every box gets a collider of the given size. The mesh flag controls only the
            // renderer.
            c.gameObject.AddComponent<BoxCollider>().size = size;
            return c;
        }

        // A shattered glass: shards with meshes and rigidbodies, which BreakGlass throws apart.
        static GameObject BrokenGlass(string name, int shards) {
            Transform glass = Builder.Prefab<Transform>(name);
            for (int i = 0; i < shards; i++) {
                Transform shard = Builder.Add<MeshRenderer>("Shard" + i, glass).transform;
                // Shards are laid out in rows of three, 0.4 apart. i = 0, 1, 2 go to x -0.4, 0,
                // 0.4 at y -0.2, and i = 3 starts the next row at (-0.4, 0.2).
                shard.localPosition = new Vector3((i % 3 - 1) * 0.4f, (i / 3) * 0.4f - 0.2f, 0);
                shard.gameObject.AddComponent<Rigidbody>();
            }
            return glass.gameObject;
        }

        static GlassAlphabet Letter(int index) {
            // For example, index 0 gives "A", so the prefab is Glass_A with alphaID 0.
            string id = ((char)('A' + index)).ToString();
            GlassAlphabet letter = Builder.Prefab<GlassAlphabet>("Glass_" + id);
            letter.alphabetID = id;
            letter.alphaID = index;
            letter.points = 10;
            letter.gameObject.AddComponent<MeshRenderer>();
            // The collider is 8 x 8 x 2, the same size as each letter spawn point's box in Block.
            // Gravity is off.
            letter.gameObject.AddComponent<BoxCollider>().size = new Vector3(8, 8, 2);
            letter.gameObject.AddComponent<Rigidbody>().useGravity = false;
            return letter;
        }

        static GameObject Section(Level level, string name, int rows, GameObject block) {
            ConstantSection section = Builder.Add<ConstantSection>(name, level);
            section.block = block;
            // The section's length is its row count: 6 for the start section and 5 for the rest.
            section.length = rows;
            return section.gameObject;
        }

        // A 64 x 64 block: floor, roof, a tower on the rotating pivot, a glass panel across the street, blocker pillars
        // in the side lanes, glass crates or coin piles, three letter spawn points and the section's pickups; only the
        // crates and coin piles are ever hidden (LevelManager shows one of the two).
        static GameObject Block(string name, params Type[] pickups) {
            BlockWithCieling block = Builder.Prefab<BlockWithCieling>(name);
            block.bottomBlock = Builder.Add<MeshRenderer>("Floor", block).gameObject;
            block.topBlock = Builder.Add<MeshRenderer>("Roof", block).gameObject;
            // The roof sits 24 above the floor. The tower is at (26, 12, 26) under the pivot.
            block.topBlock.transform.localPosition = new Vector3(0, 24, 0);
            block.rotatePivot = Builder.Obj("RotatePivot", block);
            Builder.Add<MeshRenderer>("Tower", block.rotatePivot.transform).transform.localPosition = new Vector3(26, 12, 26);
            GameObject effect = Effect(name + "_PickupEffect");

            // The panel is 56 wide and 20 high, centred at height 10, and each smash is worth 10.
            BreakGlass panel = Box<BreakGlass>("GlassPanel", block, new Vector3(0, 10, 0), new Vector3(56, 20, 2));
            panel.isGlassPanel = true;
            panel.smashScore = 10;
            panel.ShardMaterial = new Material { name = "Glass" };
            block.smashPiles = Builder.Obj("SmashPiles", block);
            block.coinPiles = Builder.Obj("CoinPiles", block);
            // i = -1, 0, 1 gives lanes at x -16, 0 and 16. In each lane a crate and a coin pile
            // share one spot at z -24, and a letter spawn point has no mesh at z -12. Blockers
            // stand only in the side lanes at z 22.
            for (int i = -1; i <= 1; i++) {
                var pile = new Vector3(i * 16, 1.5f, -24);
                // Every crate shares the panel's shard material.
                Box<BreakGlass>("GlassCrate", block.smashPiles.transform, pile, new Vector3(4, 3, 2)).ShardMaterial = panel.ShardMaterial;
                Pickup(block.coinPiles.transform, typeof(CoinCredit), pile, effect);
                Box<AlphabetSpawnPoint>("AlphabetSpawnPoint", block, new Vector3(i * 16, 4, -12), new Vector3(8, 8, 2), false);
                if (i != 0) Box<PlayerBlocker>("Blocker", block, new Vector3(i * 16, 12, 22), new Vector3(6, 24, 6)).applyLvlDifficulty = true;
            }
            // The first pickup in the middle lane, the next ones left and right of it.
            for (int i = 0; i < pickups.Length; i++)
                Pickup(block.transform, pickups[i], new Vector3((i % 2 == 0 ? 1 : -1) * ((i + 1) / 2) * 16, 2, 12), effect);
            // The pickup loop above places three pickups, as in Block_Refuel, at x 0, -16 and 16
            // at z 12. A fourth pickup would go to x -32.
            return block.gameObject;
        }

        static void Pickup(Transform parent, Type type, Vector3 position, GameObject effect) {
            // The collectable and its powerup share one object, named after the powerup type.
            PowerupCollectable pickup = Box<PowerupCollectable>(type.Name, parent, position, new Vector3(4, 4, 2));
            pickup.collectEffect = effect;
            var powerup = (Powerup)pickup.gameObject.AddComponent(type);
            powerup.collectedSfx = Builder.Clip(type.Name);
            powerup.collectParticleEffect = effect;
            // Coins in the coin piles give 5, and the block's own coin pickup gives 25. Which one
            // applies depends on the parent's name.
            if (powerup is CoinCredit coins) coins.numCoinsToReward = parent.name == "CoinPiles" ? 5 : 25;
            if (powerup is ThrustCredit thrust) thrust.thrustToReward = 20;
            // CoinCredit, and any type not listed here, gets null info text.
            powerup.infoText = powerup switch {
                FuelCredit _ => "Fuel Refilled", ShieldCredit _ => "Shield Up", InvinsibleCredit _ => "Invincible",
                BonusCredits _ => "Bonus", SlowMotion _ => "Slow Motion", ThrustCredit _ => "Thrust", _ => null
            };
        }

        static PlayerModel Drone(int index) {
            PlayerModel drone = Builder.Prefab<PlayerModel>("Drone_" + Drones[index]);
            // Index 0 gives drone_0, which is owned by default. Prices come from the row of
            // DronePrices for that index.
            drone.itemID = "drone_" + index;
            drone.displayName = Drones[index];
            drone.IndexID = index;
            drone.ownByDefault = index == 0;
            drone.buyCostInCoins = DronePrices[index, 0];
            drone.buyCostInGems = DronePrices[index, 1];
            drone.rotateAxis = Vector3.up;
            Builder.Add<MeshRenderer>("Body", drone);
            drone.droneRotors = new Transform[4];
            for (int i = 0; i < 4; i++) {
                drone.droneRotors[i] = Builder.Obj("Rotor" + i, drone).transform;
                // The four rotors sit at the corners. i = 0 is at (-0.8, 0.2, -0.8), i = 1 at
                // (0.8, 0.2, -0.8), i = 2 at (-0.8, 0.2, 0.8) and i = 3 at (0.8, 0.2, 0.8).
                drone.droneRotors[i].localPosition = new Vector3(i % 2 == 0 ? -0.8f : 0.8f, 0.2f, i < 2 ? -0.8f : 0.8f);
            }
            drone.shipShield = Builder.Obj("Shield", drone);
            // The shield starts inactive.
            drone.shipShield.SetActive(false);
            GameObject hull = Builder.Obj("Collider", drone);
            // The player tag and the 2 x 1 x 2 box sit on the child named Collider, not on the
            // drone's root.
            hull.tag = Constants.TAG_PLAYER;
            hull.AddComponent<BoxCollider>().size = new Vector3(2, 1, 2);
            // PlayerModel.ShatterGlass throws this glass's shards when the drone is hit.
            drone.gameObject.AddComponent<BreakGlass>().ShardMaterial = new Material { name = "DroneGlass" };
            drone.gameObject.AddComponent<PerlinNoise>();
            return drone;
        }
    }
}
