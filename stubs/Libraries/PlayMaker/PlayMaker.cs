// Stands in for PlayMaker (HutongGames.PlayMaker and the global PlayMakerFSM component). The state
// graphs live in assets that are not here, so nothing runs a graph: variables hold their values and
// are found by name (one is made on first lookup when the graph would have declared it), events
// sent to an FSM are recorded in Fsm.SentEvents, and an action is driven by whoever enters it
// (its OnEnter/OnUpdate/OnExit; Finish marks it finished).
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace HutongGames.PlayMaker
{
    public class FsmEvent
    {
        public FsmEvent(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }

    public abstract class NamedVariable
    {
        protected NamedVariable()
        {
        }

        protected NamedVariable(string name)
        {
            Name = name;
            UseVariable = !string.IsNullOrEmpty(name);
        }

        public string Name { get; set; }

        /// <summary>True when the field refers to an FSM variable rather than holding a value.</summary>
        public bool UseVariable { get; set; }

        /// <summary>True when the field was left at "None" in the editor.</summary>
        public bool IsNone
        {
            get { return UseVariable && string.IsNullOrEmpty(Name); }
        }
    }

    public class FsmFloat : NamedVariable
    {
        public FsmFloat()
        {
        }

        public FsmFloat(string name) : base(name)
        {
        }

        public float Value { get; set; }
    }

    public class FsmInt : NamedVariable
    {
        public FsmInt()
        {
        }

        public FsmInt(string name) : base(name)
        {
        }

        public int Value { get; set; }
    }

    public class FsmGameObject : NamedVariable
    {
        public FsmGameObject()
        {
        }

        public FsmGameObject(string name) : base(name)
        {
        }

        public GameObject Value { get; set; }
    }

    public class FsmArray : NamedVariable
    {
        private object[] values = new object[0];

        public FsmArray()
        {
        }

        public FsmArray(string name) : base(name)
        {
        }

        public object[] Values
        {
            get { return values; }
            set { values = value ?? new object[0]; }
        }
    }

    /// <summary>An FSM's variables by name; a name looked up for the first time gets a new variable.</summary>
    public class FsmVariables
    {
        private readonly Dictionary<string, NamedVariable> variables = new Dictionary<string, NamedVariable>();

        public FsmInt GetFsmInt(string name)
        {
            return Get(name, n => new FsmInt(n));
        }

        public FsmArray GetFsmArray(string name)
        {
            return Get(name, n => new FsmArray(n));
        }

        private T Get<T>(string name, Func<string, T> make) where T : NamedVariable
        {
            NamedVariable variable;
            if (variables.TryGetValue(name, out variable) && variable is T)
            {
                return (T)variable;
            }

            T made = make(name);
            variables[name] = made;
            return made;
        }
    }

    public class Fsm
    {
        private readonly List<string> sentEvents = new List<string>();

        public Fsm()
        {
            Variables = new FsmVariables();
        }

        /// <summary>The object the FSM's component sits on.</summary>
        public GameObject GameObject { get; set; }

        public FsmVariables Variables { get; private set; }

        /// <summary>The names of the events sent to this FSM, oldest first (a stand-in addition).</summary>
        public IList<string> SentEvents
        {
            get { return sentEvents; }
        }

        public void Event(FsmEvent fsmEvent)
        {
            if (fsmEvent != null)
            {
                sentEvents.Add(fsmEvent.Name);
            }
        }

        internal void Event(string eventName)
        {
            if (!string.IsNullOrEmpty(eventName))
            {
                sentEvents.Add(eventName);
            }
        }
    }

    public abstract class FsmStateAction
    {
        /// <summary>
        /// Variable fields the editor would have filled are left at "None", so an action made in code
        /// reads IsNone rather than failing on a null field.
        /// </summary>
        protected FsmStateAction()
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public;
            foreach (FieldInfo field in GetType().GetFields(flags))
            {
                if (typeof(NamedVariable).IsAssignableFrom(field.FieldType) && !field.FieldType.IsAbstract
                    && field.GetValue(this) == null)
                {
                    var variable = (NamedVariable)Activator.CreateInstance(field.FieldType);
                    variable.UseVariable = true;
                    field.SetValue(this, variable);
                }
            }
        }

        /// <summary>The FSM running this action.</summary>
        public Fsm Fsm { get; set; }

        /// <summary>The object the FSM sits on.</summary>
        public GameObject Owner { get; set; }

        public bool Finished { get; private set; }

        public virtual void OnEnter()
        {
        }

        public virtual void OnUpdate()
        {
        }

        public virtual void OnExit()
        {
        }

        public void Finish()
        {
            Finished = true;
        }
    }
}

/// <summary>The component that holds an FSM on a GameObject.</summary>
public class PlayMakerFSM : MonoBehaviour
{
    private HutongGames.PlayMaker.Fsm fsm;

    public HutongGames.PlayMaker.Fsm Fsm
    {
        get
        {
            if (fsm == null)
            {
                fsm = new HutongGames.PlayMaker.Fsm { GameObject = gameObject };
            }

            return fsm;
        }
    }

    public HutongGames.PlayMaker.FsmVariables FsmVariables
    {
        get { return Fsm.Variables; }
    }

    public void SendEvent(string eventName)
    {
        Fsm.Event(eventName);
    }
}
