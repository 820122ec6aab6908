using System.Collections.Generic;

namespace FrameworkEngine.StateMachine
{
    /// <summary>
    /// Holds named states and the signals pushed for the current one.
    /// </summary>
    public class StateMachine<TContext, TSignal>
    {
        private readonly Dictionary<string, State<TContext, TSignal>> _states = new Dictionary<string, State<TContext, TSignal>>();
        private readonly Queue<KeyValuePair<TSignal, object>> _signals = new Queue<KeyValuePair<TSignal, object>>();
        private State<TContext, TSignal> _current;

        public TContext Context { get; }

        public StateMachine(TContext context)
        {
            Context = context;
        }

        public void RegisterState(string name,
                                  State<TContext, TSignal> state)
        {
            state.Machine = this;
            _states.Add(key: name,
                        value: state);
        }

        /// <summary>
        /// Exits the current state, then enters the named one.
        /// </summary>
        public void SetState(string name)
        {
            _current?.OnExit();
            _current = _states[name];
            _current.OnEnter();
        }

        public void PushSignal(TSignal signal,
                               object args = null)
        {
            _signals.Enqueue(new KeyValuePair<TSignal, object>(signal, args));
        }

        /// <summary>
        /// Hands the signals pushed before this call, in order, to the state that is current as each
        /// is handled; with no state they are dropped. Signals pushed meanwhile wait for the next call.
        /// </summary>
        internal void Update()
        {
            for (var count = _signals.Count; count > 0; count--)
            {
                var signal = _signals.Dequeue();
                _current?.HandleSignal(signal: signal.Key,
                                       args: signal.Value);
            }
        }
    }
}
