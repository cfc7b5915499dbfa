// Replaces GDGeek's hierarchical state machine: FSM, State and StateWithEventMap.
using System;
using System.Collections.Generic;

namespace GDGeek
{
    public class State
    {
        internal string FatherName;

        internal virtual void Start()
        {
        }

        internal virtual void Over()
        {
        }

        // The state to switch to on the event, or null when this state does not map it.
        internal virtual string Next(string evt)
        {
            return null;
        }
    }

    public class StateWithEventMap : State
    {
        private readonly Dictionary<string, string> _events = new Dictionary<string, string>();

        public event Action onStart;
        public event Action onOver;

        public void addEvent(string evt, string nextState)
        {
            _events.Add(evt, nextState);
        }

        internal override void Start()
        {
            if (onStart != null)
            {
                onStart();
            }
        }

        internal override void Over()
        {
            if (onOver != null)
            {
                onOver();
            }
        }

        internal override string Next(string evt)
        {
            string next;
            return _events.TryGetValue(evt, out next) ? next : null;
        }
    }

    // The active states run from the root to the current leaf; a father stays active under its child.
    public class FSM
    {
        private readonly Dictionary<string, State> _states = new Dictionary<string, State>();
        private List<State> _active = new List<State>();

        public void addState(string name, State state)
        {
            addState(name, state, null);
        }

        public void addState(string name, State state, string fatherName)
        {
            state.FatherName = fatherName;
            _states.Add(name, state);
        }

        public void init(string stateName)
        {
            Translate(stateName);
        }

        // The first active state, from the root down, that maps the message decides the switch.
        public void post(string msg)
        {
            foreach (State state in _active)
            {
                string next = state.Next(msg);
                if (next != null)
                {
                    Translate(next);
                    return;
                }
            }
        }

        // Leaves the active states below the target's father (leaf first), then enters down to the target.
        private void Translate(string name)
        {
            List<State> chain = new List<State>();
            for (State state = _states[name]; state != null; state = state.FatherName == null ? null : _states[state.FatherName])
            {
                chain.Insert(0, state);
            }
            int keep = 0;
            while (keep < chain.Count - 1 && keep < _active.Count && _active[keep] == chain[keep])
            {
                keep++;
            }
            List<State> old = _active;
            _active = chain;
            for (int i = old.Count - 1; i >= keep; i--)
            {
                old[i].Over();
            }
            for (int i = keep; i < chain.Count; i++)
            {
                chain[i].Start();
            }
        }
    }
}
