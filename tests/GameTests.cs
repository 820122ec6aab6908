/*
 * End-to-end tests play the whole example game. The constructor resets UnityHost, seeds Unity's
 * Random with 3 so spawn choices repeat, builds the scene with HuntScene.Build and runs three
 * frames. Helpers find scene parts by name, read UI texts as null while hidden, press Space
 * followed by one frame, and measure the preview path. Tests then assert on texts, spawned deer,
 * projectile positions, the stored best score and the camera.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Script.Game.Character;
using Example;
using FrameworkEngine.Locate;
using GameEngine;
using TMPro;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

namespace Tests
{
    /// <summary>
    /// The game as the example runs it: its scene, MainEntry, frames of 0.02 s and Space presses.
    /// </summary>
    public class GameTests
    {
        private readonly LocateContainer _scene;

        public GameTests()
        {
            UnityHost.Reset();
            Random.InitState(3);
            _scene = HuntScene.Build();
            Frames(3);
        }

        private static void Frames(int count)
        {
            for (var i = 0; i < count; i++) UnityHost.RunFrame(0.02f);
        }

        private static void FramesUntil(Func<bool> done)
        {
            // Capped at 1000 frames, 20 s, so a condition that never holds ends the wait and the
            // test's assertions fail instead of hanging.
            for (var i = 0; i < 1000 && !done(); i++) Frames(1);
        }

        private static void Press()
        {
            UnityHost.PressKey(KeyCode.Space);
            Frames(1);
        }

        private T Part<T>(string name) where T : Component
        {
            _scene.Locate(out T part, name);
            return part;
        }

        private string Text(string name)
        {
            var text = Part<TextMeshProUGUI>(name);
            // Null stands for a label that is inactive or disabled, which tests check with
            // Assert.Null.
            return text.isActiveAndEnabled ? text.text : null;
        }

        private bool Shown(string name) => Part<Transform>(name).gameObject.activeInHierarchy;

        private LineRenderer Preview => Part<LineRenderer>("PreviewPath");

        private Vector3 Player => Part<Transform>("Player").position;

        /// <summary>Where the preview is 0.1 s per point after its start.</summary>
        private Vector2 Offset(int point)
        {
            // Points are 0.1 s apart, so Offset(5) is the travel after 0.5 s.
            Vector2 start = Preview.GetPosition(0), at = Preview.GetPosition(point);
            return at - start;
        }

        /// <summary>
        /// Spawned deer are clones whose names end in "(Clone)", so the scene's StartDeer is left
        /// out.
        /// </summary>
        private static List<EntityMover> Deer() => Object.FindObjectsOfType<EntityMover>().Where(d => d.gameObject.name.EndsWith("(Clone)")).ToList();

        [Fact]
        public void Start_ShowsTapToShootAndHoldsThePreviewAtTheStartPower()
        {
            Assert.True(Shown("TapToShoot"));
            Frames(30);
            Assert.True(Shown("TapToShoot"));
            Assert.Null(Text("Kills"));
            // 0.6 of (10, 10) plus the player's speed of 2, 0.5 s on.
            Assert.Equal(4f, Offset(5).x, 3);
            // Over 0.5 s, gravity takes 9.81 · 0.5² / 2 = 9.81 / 8 off the 3 units of climb.
            Assert.Equal(3f - 9.81f / 8f, Offset(5).y, 3);
        }

        [Fact]
        public void Throw_LaunchesWithThePlayersSpeedAndThePowerAndEntersPlaying()
        {
            Press();
            var projectile = Object.FindObjectsOfType<Projectile>().Single();
            // Read before the frames run: point 1 lies 0.1 s on, which the 5 frames cover, and
            // comparing strings compares to two decimals.
            Vector3 expected = Preview.GetPosition(1);
            Frames(5);

            Assert.Equal(expected.ToString(), projectile.transform.position.ToString());
            Assert.False(Shown("TapToShoot"));
            Assert.Equal("0", Text("Kills"));
        }

        [Fact]
        public void PowerBar_PingPongsOverThePowerBarTimeAndThePreviewFollows()
        {
            Press();
            Frames(1);
            // Offset(1).x is (power · 10 + 2) · 0.1, so 0.84 means power 0.64 and 0.56 means 0.36;
            // the value comes back after 50 frames, 1 s.
            Assert.Equal(0.84f, Offset(1).x, 3);
            Frames(25);
            Assert.Equal(0.56f, Offset(1).x, 3);
            Frames(25);
            Assert.Equal(0.84f, Offset(1).x, 3);
        }

        [Fact]
        public void Hit_PinsTheProjectileStopsAndCountsTheDeerThenBringsTheNext()
        {
            var deer = Part<EntityMover>("StartDeer");
            Press();
            var projectile = Object.FindObjectsOfType<Projectile>().Single();
            // Up to 100 frames, until the projectile is disabled by the hit.
            for (var i = 0; i < 100 && projectile.enabled; i++) Frames(1);

            Assert.Same(Part<Transform>("HitBox"), projectile.transform.parent);
            Assert.Equal(-1f, projectile.transform.localPosition.y);
            Assert.Equal("DeadBuck", deer.GetComponentInChildren<SpriteRenderer>().sprite.name);
            Assert.False(deer.GetComponentInChildren<Animator>().enabled);
            // After 49 more frames the kill is counted but no next deer exists yet; it appears
            // within 2 further frames, 12 units from the player in x.
            Frames(49);
            Assert.Equal("1", Text("Kills"));
            Assert.Empty(Deer());
            Frames(2);
            Assert.Equal(0f, deer.Speed);
            var next = Deer().Single();
            Assert.Equal("Buck(Clone)", next.gameObject.name);
            Assert.Equal(12f, Math.Abs(next.transform.position.x - Player.x), 0);
            Frames(250);
            // 250 frames, 5 s, later the killed StartDeer is no longer found in the scene.
            Assert.Null(Part<EntityMover>("StartDeer"));
        }

        [Fact]
        public void Hit_ADeadDeerIsNotCountedAgain()
        {
            var deer = Part<EntityMover>("StartDeer");
            Press();
            FramesUntil(() => Text("Kills") == "1");
            // The dead deer is placed under the player so the second throw reaches it; the count
            // must stay 1 and no second clone may spawn.
            deer.SetDistance(Player.x);
            Press();
            Frames(100);

            Assert.Equal("1", Text("Kills"));
            Assert.Single(Deer());
        }

        [Fact]
        public void Miss_TheProjectileStopsWhereItMeetsTheGround()
        {
            // Moved far out of reach, so the throw can only end on the ground.
            Part<EntityMover>("StartDeer").SetDistance(1000);
            Press();
            Frames(100);
            var projectile = Object.FindObjectsOfType<Projectile>().Single();
            var landed = projectile.transform.position;
            Frames(10);

            Assert.Equal(0f, landed.y, 4);
            Assert.Equal(landed.ToString(), projectile.transform.position.ToString());
            Assert.Equal("0", Text("Kills"));
        }

        [Fact]
        public void GameOver_ShowsKillsAndKeepsTheBestWhenADeerEscapesFromEitherSide()
        {
            Press();
            // With no further throw the next deer gets away, ending the run with one kill.
            FramesUntil(() => Shown("GameOver"));
            Assert.Equal(("1", "1", null), (Text("Kills this run"), Text("Best"), Text("Kills")));
            Assert.Equal(1, PlayerPrefs.GetInt("user_score", 0));
            Assert.Equal(0, Preview.positionCount);

            var sides = new HashSet<bool>();
            // Up to six runs, until a new deer has spawned on each side of the player; each run
            // ends with 0 kills while the best stays 1.
            for (var run = 0; run < 6 && sides.Count < 2; run++)
            {
                Frames(20);
                var before = Deer();
                Press();
                sides.Add(Deer().Except(before).Single().transform.position.x < Player.x);
                FramesUntil(() => Shown("GameOver"));
                Assert.Equal(("0", "1"), (Text("Kills this run"), Text("Best")));
            }

            Assert.Equal(2, sides.Count);
            Assert.Equal(1, PlayerPrefs.GetInt("user_score", 0));
        }

        [Fact]
        public void Restart_IgnoresAPressWithinAFifthOfASecondThenPlaysAgainFromZero()
        {
            Press();
            FramesUntil(() => Shown("GameOver"));
            // Pressed right after game over, within 0.2 s, so it is ignored.
            Press();
            Assert.True(Shown("GameOver"));
            Frames(10);
            var before = Deer();
            Press();
            Frames(1);

            Assert.False(Shown("GameOver"));
            Assert.Single(Deer().Except(before));
            Assert.Equal("0", Text("Kills"));
        }

        [Fact]
        public void Difficulty_TheNextDeerIsPickedByKills()
        {
            var spawned = new List<string>();
            var deer = Part<EntityMover>("StartDeer");
            for (var kills = 1; kills <= 3; kills++)
            {
                // Placing the current deer under the player makes each throw a kill, so kills
                // reach 1, 2 and 3 in turn.
                deer.SetDistance(Player.x);
                var before = Deer();
                Press();
                FramesUntil(() => Deer().Count > before.Count);
                deer = Deer().Except(before).Single();
                spawned.Add(deer.gameObject.name);
            }

            FramesUntil(() => Shown("GameOver"));
            Frames(20);
            var escaped = Deer();
            Press();
            spawned.Add(Deer().Except(escaped).Single().gameObject.name);

            // Kills 1 and 2 bring a Buck, kill 3 brings a WildBuck, and the restart at 0 kills
            // brings a Buck again.
            Assert.Equal(new[] {"Buck(Clone)", "Buck(Clone)", "WildBuck(Clone)", "Buck(Clone)"}, spawned);
        }

        [Fact]
        public void Camera_FollowsThePlayerSmoothlyAtSixteenByNine()
        {
            var camera = Part<Camera>("Camera");
            Assert.Equal(1080f / 607.5f, camera.aspect);
            Frames(200);
            var position = camera.transform.position;
            Assert.Equal(2f, position.y, 3);
            Assert.Equal(-10f, position.z, 3);
            // After 200 frames the camera sits at height 2 and depth -10, with the player 0.3 to
            // 0.9 units to its right.
            Assert.InRange(Player.x - position.x, 0.3f, 0.9f);

            // Setting z to 0 checks one smoothing step: the camera's z must match SmoothDamp from
            // 0 towards -10 with a smooth time of 0.6 s over 0.02 s.
            camera.transform.position = new Vector3(position.x, position.y, 0);
            Frames(1);
            var velocity = 0f;
            Assert.Equal(Mathf.SmoothDamp(0, -10, ref velocity, 0.6f, float.MaxValue, 0.02f), camera.transform.position.z, 4);
        }

        [Fact]
        public void Background_WrapsAroundTheCameraWithOneRandomVariantEach()
        {
            // After 1000 frames, 20 s, every wrapping piece must stay within 20 units of the
            // camera and show exactly one sprite.
            Frames(1000);
            var camera = Part<Camera>("Camera").transform.position.x;
            foreach (var piece in _scene.GetComponentsInChildren<WrapBehaviour>())
            {
                Assert.InRange(piece.transform.position.x - camera, -20f, 20f);
                Assert.Single(piece.GetComponentsInChildren<SpriteRenderer>());
            }
        }
    }
}
