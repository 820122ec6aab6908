/*
 * Runs a hunting round as a state machine with three states: "Start", Playing and GameOver. Update
 * pushes an Update signal every frame, and a UseCharacterAction signal throws a projectile or
 * restarts. Construct must run first: it locates the scene objects, hides the prompts and
 * registers the states, and MainEntry then selects "Start". Each thrown projectile is wired to
 * TargetHit and OnGroundHit. A hit counts a kill, slows and freezes the deer, and schedules a new
 * deer picked by kill count from a random side. The nested states share _kills, _buck,
 * _startedLeft and the power fields. Playing switches to GameOver once the current deer passes the
 * opposite spawn point.
 */
using Assets.Script.Game.Character;
using Framework.Utility;
using FrameworkEngine.Extensions;
using FrameworkEngine.Initialize;
using FrameworkEngine.Locate;
using FrameworkEngine.Signal;
using FrameworkEngine.StateMachine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using Random = UnityEngine.Random;

namespace GameEngine.Main
{
	public class GameController : StateBehaviour<GameController, GameController.Signals, GameControllerEventBus>,
		ILocateBehaviour, IConstructBehaviour
	{
		/// <summary>
		/// Update arrives once per frame from Update below. UseCharacterAction throws in Start and
		/// Playing, and restarts the round from GameOver.
		/// </summary>
		public enum Signals
		{
            Update,
			UseCharacterAction
		}

		[SerializeField] private LocateContainer m_Container;

		[SerializeField] private Material m_Material;
		[SerializeField] private int m_RenderQueue;

		/// <summary>
		/// Seconds for the power meter to sweep from 0 to 1; a full up-and-down cycle takes twice
		/// this. Power is divided by this value, so it must be nonzero.
		/// </summary>
		[SerializeField] private float m_PowerBarTime = 0.5f;

        [Range(0f, 1f)]
		[SerializeField]
		private float m_StartPowerNormalized = 0.6f;

		/// <summary>
		/// Seconds a hit deer takes to slow from its speed to 0. A value of 0 or less stops it at
		/// once.
		/// </summary>
		[SerializeField] private float m_DeerSlowTime;
		/// <summary>
		/// Added to a left-spawned deer's speed and subtracted from a right-spawned one.
		/// </summary>
		[SerializeField] private float m_SpeedModifier = 3f;

		[SerializeField] private Sprite m_DeadBuckFrame;
		[SerializeField] private Transform m_LeftSpawn;
		[SerializeField] private Transform m_RightSpawn;
		/// <summary>
		/// An entry qualifies when MinKills &lt;= kills &lt; MaxKills.
		/// </summary>
		[SerializeField] private DiffcultyMover[] m_BuckDifficultyProgression;
		[SerializeField] private float m_SpawnDelay;

        [SerializeField] private TextMeshProUGUI m_KillText;
        [SerializeField] private TextMeshProUGUI m_GameOverKillText;
        [SerializeField] private TextMeshProUGUI m_HighScoreText;

        /// <summary>
        /// Deer whose escape ends the round. SpawnNextBuck leaves the new deer as its only entry,
        /// and it is empty until the first spawn, so Playing cannot end before that.
        /// </summary>
        List<EntityMover> _buck;
		/// <summary>
		/// Side of the latest spawn. It decides which spawn point counts as the escape line.
		/// </summary>
		bool _startedLeft;
		int _kills;

        EntityMover _playerMover;
		EntityMover _startDeerMover;

		Transform _tapToShoot;
		ProjectileThrower _projectileThrower;

		/// <summary>
		/// Looks up the player, start deer, prompts and thrower by name or type. The states
		/// dereference these fields without null checks, so this must run before any signal.
		/// </summary>
		public void Construct()
		{
            m_Container.Locate(out _playerMover, "Player");
			m_Container.Locate(out _startDeerMover, "StartDeer");
			m_Container.Locate(out _tapToShoot, "TapToShoot");
			m_Container.Locate(out _gameOver, "GameOver");
			m_Container.Locate(out _projectileThrower);

            _tapToShoot.gameObject.SetActive(false);
			_gameOver.gameObject.SetActive(false);

			m_KillText.gameObject.SetActive(false);

			_buck = new List<EntityMover>();

			// These names must match every SetState string, including "Start" passed by MainEntry.
			this.Machine.RegisterState("Start", new StartState());
			this.Machine.RegisterState(nameof(Playing), new Playing());
			this.Machine.RegisterState(nameof(GameOver), new GameOver());
		}

		protected override void Update()
		{
			base.Update();

			// Dispatches one Update signal to whichever state is active, once per frame.
			this.Machine.PushSignal(Signals.Update);
		}

        #region States

        private class StartState : State<GameController, Signals>
        {
			protected override void OnEnter()
            {
				this.Context._playerMover.SetDistance(0);
				this.Context._startDeerMover.SetDistance(this.Context._startDeerMover.transform.position.x);
				// Example: 0.6 × 0.5 = 0.3, and PingPong(0.3, 0.5) / 0.5 gives a power of 0.6.
				this.Context._powerTime = this.Context.m_StartPowerNormalized *  this.Context.m_PowerBarTime;
				this.Context._normalizedPower = Mathf.PingPong(this.Context._powerTime, this.Context.m_PowerBarTime) / this.Context.m_PowerBarTime;

				this.Context._tapToShoot.gameObject.SetActive(true);

				base.OnEnter();
			}

			protected override void OnExit()
            {
				this.Context._tapToShoot.gameObject.SetActive(false);

                base.OnEnter();
            }

			protected override bool HandleSignal(Signals signal, object args)
            {
				switch (signal)
				{
					case Signals.Update:
                        // Recomputing from the start value each frame holds power constant in
                        // Start, while the preview path still follows the player's current speed.
                        this.Context._powerTime = this.Context.m_StartPowerNormalized * this.Context.m_PowerBarTime;
                        this.Context._normalizedPower = Mathf.PingPong(this.Context._powerTime, this.Context.m_PowerBarTime) / this.Context.m_PowerBarTime;

                        this.Context._projectileThrower.SetPreviewPath(
							this.Context._playerMover.Speed,
							this.Context._normalizedPower
							);
                        break;
					case Signals.UseCharacterAction:
                        var projectile = this.Context._projectileThrower.ThrowProjectile(
							this.Context._playerMover.Speed,
							this.Context._normalizedPower);

						// The handlers stay attached after the state change below, so this
						// projectile's hit is still handled once Playing is active.
						projectile.OnGroundHit += this.Context.OnGroundHit;
						projectile.OnProjectileTargetHit += this.Context.TargetHit;

                        this.Machine.SetState(nameof(Playing));
						break;
					default:
						break;
				}

                return true;
            }
        }

		#endregion

		/// <summary>
		/// Pins the projectile to the target, turns off its hit box so the kill counts once, and
		/// freezes the deer's sprite and animation. It also counts the kill and schedules the next
		/// deer after m_SpawnDelay.
		/// </summary>
		private void TargetHit(Projectile projectile, RaycastHit2D collision, ProjectileTarget target)
		{
            Debug.Log ("HIT TARGET");
            // Removing both handlers means only a projectile's first contact, target or ground, is
            // handled.
            projectile.OnGroundHit -= OnGroundHit;
            projectile.OnProjectileTargetHit -= TargetHit;

			// Disabling the component stops its Unity update callbacks, leaving the projectile
			// where it struck.
			projectile.enabled = false;

            // Parenting to the target makes the projectile move with the deer. It is then set to
            // local y of -1 in the target's space.
            projectile.transform.parent = target.transform;
			target.GetComponent<Collider2D>().enabled = false;

			var collisionPoint = projectile.transform.localPosition;
			collisionPoint.y = -1;
			projectile.transform.localPosition = collisionPoint;

			// Set Sprite
			target.transform.parent.GetComponentInChildren<SpriteRenderer>().sprite = m_DeadBuckFrame;
			target.transform.parent.GetComponentInChildren<Animator>().enabled = false;

			// Slowing acts on the EntityMover found above the target, not on the target object
			// itself.
			StartCoroutine(SlowDeerRoutine(target.GetComponentInParent<EntityMover>()));

			// Incremented before the delayed spawn, so GetBuckForProgress sees the new total.
			_kills++;

			Destroy(target.transform.parent.gameObject, 6f);

            // Invoke looks the method up by name, so renaming SpawnNextBuck silently stops
            // spawning. Ground hits never reach this point, so only kills spawn deer.
            Invoke("SpawnNextBuck", m_SpawnDelay);
		}

		private void SpawnNextBuck()
		{
			_buck.Clear();
			CollectionUtlity.ResetList(ref _buck, 4);

			EntityMover nextBuck = Instantiate(GetBuckForProgress());
			// The integer overload excludes the max, giving 0 or 1 with equal odds.
			_startedLeft = Random.Range(0, 2) == 0;

			if (_startedLeft)
			{
                // Example: with Speed 5 and modifier 3, a left spawn gets 8 and a right spawn gets
                // 2.
                nextBuck.Speed += GetSpeedModifier();
                nextBuck.SetDistance(m_LeftSpawn.position.x);
            } else
			{
                nextBuck.Speed -= GetSpeedModifier();
                nextBuck.SetDistance(m_RightSpawn.position.x);
            }

            _buck.Add(nextBuck);
		}

		private float GetSpeedModifier()
		{
			return m_SpeedModifier;
		}

		private EntityMover GetBuckForProgress()
		{
			// Example: entries {0,5} and {5,10} at 5 kills select only the second entry.
			DiffcultyMover[] candidates = m_BuckDifficultyProgression.Where(d => _kills >= d.MinKills && _kills < d.MaxKills).ToArray();
            if (candidates.Length == 0) {
                // When no range covers the kill count, the whole table is the pool.
                return m_BuckDifficultyProgression.Random().Mover;
            }

            return candidates.Random().Mover;
		}

		private IEnumerator SlowDeerRoutine(EntityMover mover)
		{
			var variation = mover.GetComponent<EntityMovementVariation>();
			if (variation != null)
			{
				variation.enabled = false;
			}

			// Sampled once, so the ramp always runs from the speed at the moment of the hit.
			float startSpeed = mover.Speed;

			float time = 0;
			while (time < m_DeerSlowTime)
			{
				// Example: startSpeed 4 with m_DeerSlowTime 2 gives speed 2 at one second.
				mover.Speed = Mathf.Lerp(startSpeed, 0, time / m_DeerSlowTime);
				time += Time.deltaTime;
				yield return null;
			}

			// Sets exactly 0, since the last lerp step stops short of it.
			mover.Speed = 0;
		}

		/// <summary>
		/// A miss pins the projectile at the ray's hit point. It adds no kill and spawns no deer.
		/// </summary>
		private void OnGroundHit(Projectile projectile, RaycastHit2D collision)
        {
			Debug.Log("HIT GROUND");
            projectile.OnGroundHit -= OnGroundHit;
            projectile.OnProjectileTargetHit -= TargetHit;

            projectile.enabled = false;
            projectile.transform.position = collision.point;
        }

		#region GameOver

		private Transform _gameOver;

        private class GameOver : State<GameController, Signals>
        {
            /// <summary>
            /// Time.time on entry, used to hold off restart input briefly.
            /// </summary>
            private float _enterTime;

            protected override void OnEnter()
            {
                _enterTime = Time.time;

                // The best score is kept in PlayerPrefs under "user_score", defaulting to 0, and
                // is rewritten only when beaten.
                int highScore = PlayerPrefs.GetInt("user_score", 0);
                if (this.Context._kills > highScore) {
                    highScore = this.Context._kills;
                    PlayerPrefs.SetInt("user_score", highScore);
                }

                this.Context.m_GameOverKillText.text = this.Context._kills.ToString();
                this.Context.m_HighScoreText.text = highScore.ToString();

                this.Context._gameOver.gameObject.SetActive(true);
                this.Context._projectileThrower.EmptyPreviewPath();

                base.OnEnter();
            }

            protected override void OnExit()
            {
                this.Context._gameOver.gameObject.SetActive(false);

                base.OnEnter();
            }

            protected override bool HandleSignal(Signals signal, object args)
            {
                switch (signal)
                {
                    case Signals.UseCharacterAction:
                        // Taps within 0.2 seconds of entering GameOver are ignored.
                        if (_enterTime < Time.time - 0.2f) {
                            // The deer is spawned before entering Playing so that the
                            // out-of-bounds check has a target. The escaped deer is removed, and
                            // the kills are reset first so the new deer is picked for 0 kills.
                            this.Context._buck.ForEach(buck => Destroy(buck.gameObject));
                            this.Context._kills = 0;
                            this.Context.SpawnNextBuck();
                            this.Machine.SetState(nameof(Playing));
                        }

                        break;
                    default:
                        break;
                }

                return true;
            }
        }
        #endregion

        #region Playing

        private class Playing : State<GameController, Signals>
        {
            protected override void OnEnter()
            {
                base.OnEnter();

                // Clears kills on every entry, both from Start and from a restart.
                this.Context._kills = 0;

                this.Context.m_KillText.gameObject.SetActive(true);
            }

            protected override void OnExit()
            {
                this.Context.m_KillText.gameObject.SetActive(false);

                base.OnExit();
            }

            protected override bool HandleSignal(Signals signal, object args)
            {
                switch (signal)
                {
                    case Signals.Update:
                        
                        this.Context.m_KillText.text = this.Context._kills.ToString();
                        
                        // A left-spawned deer escapes past m_RightSpawn's x, and a right-spawned
                        // one past m_LeftSpawn's x.
                        if (this.Context._startedLeft) {
                            if (this.Context._buck.Any(b => b.transform.position.x > this.Context.m_RightSpawn.position.x)) {

                                this.Machine.SetState(nameof(GameOver));
                                return true;
                            }
                        } else if (this.Context._buck.Any(b => b.transform.position.x < this.Context.m_LeftSpawn.position.x)) {

                            this.Machine.SetState(nameof(GameOver));
                            return true;
                        }

                        this.Context._powerTime += Time.deltaTime;
                        // Example: with _powerTime 0.7 and a bar time of 0.5, PingPong gives 0.3,
                        // so power is 0.6.
                        this.Context._normalizedPower = Mathf.PingPong(this.Context._powerTime, this.Context.m_PowerBarTime) / this.Context.m_PowerBarTime;

                        this.Context._projectileThrower.SetPreviewPath(
							this.Context._playerMover.Speed,
							this.Context._normalizedPower
							);
                        break;
					case Signals.UseCharacterAction:
                        // Throws are not limited, so several projectiles can be in flight, each
                        // with its own handler subscriptions.
                        var projectile = this.Context._projectileThrower.ThrowProjectile(
							this.Context._playerMover.Speed,
							this.Context._normalizedPower);

						projectile.OnGroundHit += this.Context.OnGroundHit;
						projectile.OnProjectileTargetHit += this.Context.TargetHit;

						break;
					default:
						break;
				}

                return true;
            }
        }

        #endregion

        #region Test

        /// <summary>
        /// Seconds accumulated while in Playing. Only its PingPong position within m_PowerBarTime
        /// matters.
        /// </summary>
        float _powerTime;
        /// <summary>
        /// Power in the range 0 to 1, shared by the preview path and every throw.
        /// </summary>
        float _normalizedPower;

        #endregion

		#region Serilization types

		/// <summary>
		/// One row of the difficulty table: a prefab used while the kill count lies in [MinKills,
		/// MaxKills).
		/// </summary>
		[System.Serializable]
		private struct DiffcultyMover
		{
			public int MaxKills;
			public int MinKills;
			public EntityMover Mover;
		}

		#endregion
    }

	#region EventBus

    public class GameControllerEventBus : EventBus<GameController.Signals>
	{
	}
	#endregion
}
