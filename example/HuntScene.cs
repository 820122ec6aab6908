/*
 * Builds the hunt scene in code under one root that stays inactive until every object and field is
 * in place. Fields are set through UnityHost by their serialized names, assets and prefabs come
 * from UnityHost too, and the LocateContainer on the root is handed to GameController and
 * MainEntry and returned to the caller, whose Screen reads the texts back from it.
 */
using System.Linq;
using Assets.Script.Game.Character;
using FrameworkEngine.Locate;
using FrameworkEngine.Signal;
using GameEngine;
using GameEngine.Main;
using TMPro;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// Unity's part: the game's scene, built in code as the editor would hold it. Its objects are
    /// made inactive, their fields set as the inspector would, then activated.
    /// </summary>
    public static class HuntScene
    {
        public const float PlayerSpeed = 2f;

        public static LocateContainer Build()
        {
            var scene = new GameObject("Scene");
            scene.SetActive(false);
            var container = scene.AddComponent<LocateContainer>();
            var blank = new Sprite {name = "Blank"};
            // The bus is a loaded asset, not a scene object; its logger is given as an anonymous
            // object, which UnityHost builds into the field's own type by matching property names
            // to field names.
            var bus = UnityHost.Load<GameControllerEventBus>(("m_Logger", new {m_Category = "GameControllerEventBus"}));

            var input = Child("KeyboardInput", scene);
            var command = Add<SignalPipeCommand>(input, ("m_SignalPipe", bus), ("m_Signal", GameController.Signals.UseCharacterAction));
            Add<KeyboardInput>(input, ("m_KeyCode", KeyCode.Space), ("m_Signal", command));

            var controller = Add<GameController>(Child("GameController", scene), ("m_EventBus", bus), ("m_Container", container),
                                                 ("m_DeerSlowTime", 1f), ("m_SpawnDelay", 1f),
                                                 ("m_DeadBuckFrame", new Sprite {name = "DeadBuck"}));
            Add<MainEntry>(Child("MainEntry", scene), ("m_Container", container));

            var player = Child("Player", scene, 0, 1);
            var preview = Child("PreviewPath", player).AddComponent<LineRenderer>();
            // The projectile is a prefab kept out of the scene, so only the clones the thrower
            // instantiates fly; the thrower's m_Projectile points at the prefab's Projectile
            // component.
            var projectile = UnityHost.Prefab("Projectile");
            projectile.AddComponent<SpriteRenderer>().sprite = blank;
            Add<EntityMover>(player, ("m_Speed", PlayerSpeed));
            Add<ProjectileThrower>(player, ("m_Projectile", projectile.AddComponent<Projectile>()), ("m_PreviewPath", preview));
            // A deer already in the scene, 8 units ahead of the player's x and moving at the
            // player's speed, as every deer built by Deer does.
            Deer(Child("StartDeer", scene, 8), blank);

            var ui = Child("UI", scene);
            Add<TextMeshProUGUI>(Child("TapToShoot", ui)).text = "Tap to shoot";
            var gameOver = Child("GameOver", ui);
            Add<TextMeshProUGUI>(gameOver).text = "Game over";
            UnityHost.Set(controller, ("m_KillText", Add<TextMeshProUGUI>(Child("Kills", ui))),
                ("m_GameOverKillText", Add<TextMeshProUGUI>(Child("Kills this run", gameOver))),
                ("m_HighScoreText", Add<TextMeshProUGUI>(Child("Best", gameOver))));

            // The variation reads the mover's speed at Start, which is PlayerSpeed 2, so the buck
            // swings between 1.6 and 2.4 every 2 seconds and the wild buck between 0.8 and 3.2
            // every second.
            var buck = Deer(UnityHost.Prefab("Buck"), blank);
            Add<EntityMovementVariation>(buck.gameObject, ("m_Variation", 0.2f));
            var wildBuck = Deer(UnityHost.Prefab("WildBuck"), blank);
            Add<EntityMovementVariation>(wildBuck.gameObject, ("m_Variation", 0.6f), ("m_Period", 1f));
            // The spawns are children of the player, so they stay 12 units behind and ahead of it
            // and 1 below it, at ground level; the progression lists which buck goes with which
            // kill range, as anonymous objects that Set converts into the field's element type.
            UnityHost.Set(controller, ("m_LeftSpawn", Child("LeftSpawn", player, -12, -1).transform),
                ("m_RightSpawn", Child("RightSpawn", player, 12, -1).transform),
                ("m_BuckDifficultyProgression", new object[]
                                                {
                                                        new {MinKills = 0, MaxKills = 3, Mover = buck},
                                                        new {MinKills = 3, MaxKills = int.MaxValue, Mover = wildBuck}
                                                }));

            // A wide collider 1 unit high centred at y -0.5, so its top is at y 0; a projectile
            // that meets it, lacking a ProjectileTarget, raises OnGroundHit.
            Add<BoxCollider2D>(Child("Ground", scene, 0, -0.5f), ("m_Size", new Vector2(100000, 1)));

            var camera = Child("Camera", scene);
            camera.AddComponent<Camera>();
            camera.AddComponent<CameraAspect>();
            Add<CameraFollowBehaviour>(camera, ("m_Target", player.transform), ("m_SmoothTime", 0.3f), ("m_DepthSmoothTime", 0.6f),
                                       ("m_TargetDistance", -10f), ("m_Height", 3f), ("m_HeightWeight", 0.5f));
            // Two hill strips 20 units apart, each given the camera to wrap around and a Pines and
            // a Rocks child to choose from.
            for (var i = 0; i < 2; i++)
            {
                var hills = Child("Hills", scene, i * 20);
                Add<WrapBehaviour>(hills, ("m_Transform", camera.transform), ("m_WrapDistance", 20f));
                Add<RandomObject>(hills, ("m_Prefab", new[] {"Pines", "Rocks"}.Select(n => Sprited(Child(n, hills), blank)).ToArray()));
            }

            scene.SetActive(true);
            return container;
        }

        /// <summary>
        /// What the screen shows: the texts that are active.
        /// </summary>
        public static string Screen(LocateContainer container)
        {
            // Each text becomes its object's name, a colon and its text, joined by " | ", as in
            // "TapToShoot: Tap to shoot"; Program prints this line only when it changes.
            return string.Join(" | ", container.GetComponentsInChildren<TextMeshProUGUI>()
                                               .Select(t => $"{t.gameObject.name}: {t.text}"));
        }

        /// <summary>
        /// A deer: its root moves; its children hold the sprite with its animator and the hit box.
        /// </summary>
        private static EntityMover Deer(GameObject deer, Sprite sprite)
        {
            var body = Sprited(Child("Body", deer), sprite);
            body.AddComponent<Animator>();
            // The hit box sits 1 above the deer's root with a 2 by 2 collider, so for a deer on
            // the ground it spans y 0 to 2; the ProjectileTarget beside the collider is what
            // Projectile looks for on a hit.
            var hitBox = Child("HitBox", deer, 0, 1);
            Add<BoxCollider2D>(hitBox, ("m_Size", new Vector2(2, 2)));
            hitBox.AddComponent<ProjectileTarget>();
            return Add<EntityMover>(deer, ("m_Speed", PlayerSpeed));
        }

        private static GameObject Sprited(GameObject gameObject, Sprite sprite)
        {
            gameObject.AddComponent<SpriteRenderer>().sprite = sprite;
            return gameObject;
        }

        private static GameObject Child(string name, GameObject parent, float x = 0, float y = 0)
        {
            var child = new GameObject(name);
            child.transform.parent = parent.transform;
            child.transform.localPosition = new Vector2(x, y);
            return child;
        }

        /// <summary>
        /// Adds the component, then sets its fields by name through UnityHost.Set, which throws
        /// when a name is not one of the component's serialized fields.
        /// </summary>
        private static T Add<T>(GameObject gameObject, params (string, object)[] fields) where T : Component
        {
            return UnityHost.Set(gameObject.AddComponent<T>(), fields);
        }
    }
}
