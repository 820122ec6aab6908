/*
 * Base for the states a StateMachine runs: RegisterState sets Machine, SetState calls OnExit on
 * the old state and OnEnter on the new, and Update hands queued signals to HandleSignal.
 */
namespace FrameworkEngine.StateMachine
{
    public abstract class State<TContext, TSignal>
    {
        public StateMachine<TContext, TSignal> Machine { get; internal set; }

        /// <summary>
        /// Reads through Machine, so it throws until RegisterState has set Machine.
        /// </summary>
        public TContext Context => Machine.Context;

        protected internal virtual void OnEnter()
        {
        }

        protected internal virtual void OnExit()
        {
        }

        /// <summary>
        /// Called for each signal while this state is current.
        /// </summary>
        protected internal abstract bool HandleSignal(TSignal signal,
                                                      object args);
    }
}
