/*
 * Tests drive single game parts on their own: a state machine, a name-based locator, layer mask
 * values and a projectile. Each test builds its own objects on UnityHost, which the constructor
 * resets, and advances time with RunFrame in steps of 0.02 s. TestMachine writes every enter, exit
 * and handled signal into one shared list, so the state test checks their order with one
 * assertion.
 */
using System.Collections.Generic;
using Assets.Script.Game.Character;
using FrameworkEngine.Locate;
using FrameworkEngine.StateMachine;
using GameEngine.Shared;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class TestMachine : StateBehaviour<TestMachine, TestSignal, TestBus>
    {
        public readonly List<string> Log = new List<string>();

        public class Logging : State<TestMachine, TestSignal>
        {
            public string Name;

            protected override void OnEnter() => Context.Log.Add("enter " + Name);

            protected override void OnExit() => Context.Log.Add("exit " + Name);

            protected override bool HandleSignal(TestSignal signal, object args)
            {
                Context.Log.Add(Name + " " + signal);
                // Switching inside the handler means a Pong in state a logs exit a and then enter
                // b, and the Ping sent after it is handled by b.
                if (signal == TestSignal.Pong) Machine.SetState("b");
                return true;
            }
        }
    }

    public class GamePartTests
    {
        public GamePartTests()
        {
            UnityHost.Reset();
        }

        [Fact]
        public void StateMachine_ExitsBeforeEnteringAndSignalsReachOnlyTheCurrentState()
        {
            var bus = ScriptableObject.CreateInstance<TestBus>();
            var go = new GameObject("Machine");
            // The component is added while the object is inactive, so UnityHost.Set has filled
            // m_EventBus before the object becomes active.
            go.SetActive(false);
            var machine = UnityHost.Set(go.AddComponent<TestMachine>(), ("m_EventBus", bus));
            go.SetActive(true);
            machine.Machine.RegisterState("a", new TestMachine.Logging {Name = "a"});
            machine.Machine.RegisterState("b", new TestMachine.Logging {Name = "b"});

            // Sent while no state is set; the expected log has no entry for it.
            bus.Send(TestSignal.Ping);
            UnityHost.RunFrame(0.02f);
            machine.SetState("a");
            bus.Send(TestSignal.Pong);
            bus.Send(TestSignal.Ping);
            UnityHost.RunFrame(0.02f);

            Assert.Equal(new[] {"enter a", "a Pong", "exit a", "enter b", "b Ping"}, machine.Log);
        }

        [Fact]
        public void Locate_ByNameFindsAnInactiveChild()
        {
            var root = new GameObject("Root");
            var container = root.AddComponent<LocateContainer>();
            foreach (var name in new[] {"First", "Hidden"})
            {
                var child = new GameObject(name);
                child.transform.parent = root.transform;
                child.AddComponent<EntityMover>();
            }

            container.Locate(out EntityMover hidden, "Hidden");
            // Deactivating after the first lookup checks that a search by name still finds the
            // object while it is inactive.
            hidden.gameObject.SetActive(false);
            container.Locate(out EntityMover again, "Hidden");

            Assert.Same(hidden, again);
            Assert.Equal("First", container.Locate<EntityMover>().gameObject.name);
        }

        [Fact]
        public void LayerMasks_SelectTheirOwnLayer()
        {
            Assert.Equal(new[] {1, 2, 4, 16, 32},
                         new int[] {LayerMasks.Default, LayerMasks.TransparentFx, LayerMasks.IgnoreRaycast, LayerMasks.Water, LayerMasks.UI});
        }

        [Fact]
        public void Projectile_RaisesTargetOrGroundHitAtTheCrossingPoint()
        {
            // The ground is 100 by 1 and centred at y = -0.5, so its top face lies at y = 0.
            var ground = UnityHost.Set(new GameObject("Ground").AddComponent<BoxCollider2D>(), ("m_Size", new Vector2(100, 1)));
            ground.transform.position = new Vector2(0, -0.5f);
            var box = new GameObject("HitBox");
            box.transform.position = new Vector2(3, 1);
            // The hit box is 1 by 2 and centred at (3, 1), so it spans x 2.5 to 3.5 and y 0 to 2.
            UnityHost.Set(box.AddComponent<BoxCollider2D>(), ("m_Size", new Vector2(1, 2)));
            var target = box.AddComponent<ProjectileTarget>();
            var hits = new List<string>();

            // Both launches start at (0, 1): the right one meets the box's left face, and the left
            // one falls to the ground.
            foreach (var velocity in new[] {new Vector2(10, 0), new Vector2(-10, 0)})
            {
                var projectile = new GameObject("Projectile").AddComponent<Projectile>();
                projectile.transform.position = new Vector2(0, 1);
                projectile.Launch(velocity);
                projectile.OnProjectileTargetHit += (p, hit, t) => hits.Add($"target {hit.point.x:F1} {t == target}");
                projectile.OnGroundHit += (p, hit) =>
                {
                    hits.Add($"ground {hit.point.y:F1}");
                    p.enabled = false;
                };
                var count = hits.Count;
                // Runs at most 50 frames, 1 s, and stops as soon as a new hit entry appears.
                for (var i = 0; i < 50 && hits.Count == count; i++) UnityHost.RunFrame(0.02f);
                // Without this the first projectile would keep moving during the second launch's
                // frames.
                projectile.enabled = false;
                hits.Add($"at {projectile.transform.position}");
            }

            // At 10 units/s the box face is reached after 0.25 s, and 1 - 9.81 · 0.25² / 2 ≈ 0.69
            // gives the logged height.
            Assert.Equal(new[] {"target 2.5 True", "at (2.50, 0.69, 0.00)", "ground 0.0", "at (-4.51, 0.00, 0.00)"}, hits);
        }
    }
}
