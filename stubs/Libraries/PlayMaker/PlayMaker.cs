// Stands in for PlayMaker (HutongGames.PlayMaker and the global PlayMakerFSM component). The state
// graphs live in assets that are not here; an FSM made in code holds its graph as its actions in order
// (Fsm.Actions, a stand-in addition: one state per action, each state's one transition leading to the
// next, the last one's to the first when Fsm.Loops is set). It runs them as PlayMaker runs states: when
// the component starts, the first action's OnEnter; when the action sends an event (Fsm.Event), or has
// finished (Finish) by the end of its OnEnter or of a frame's OnUpdate, its OnExit and the next one's
// OnEnter. Variables hold their values and are found by name (one is made on first lookup when the
// graph would have declared it), and the events sent to an FSM are recorded in Fsm.SentEvents. The
// serialized fields are copied by Instantiate, as Unity does.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace HutongGames.PlayMaker
{
    [Serializable]
    public class FsmEvent
    {
        public FsmEvent(string name)
        {
            Name = name;
        }

        [field: SerializeField]
        public string Name { get; private set; }
    }

    [Serializable]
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

        [field: SerializeField]
        public string Name { get; set; }

        /// <summary>True when the field refers to an FSM variable rather than holding a value.</summary>
        [field: SerializeField]
        public bool UseVariable { get; set; }

        /// <summary>True when the field was left at "None" in the editor.</summary>
        public bool IsNone
        {
            get { return UseVariable && string.IsNullOrEmpty(Name); }
        }
    }

    [Serializable]
    public class FsmFloat : NamedVariable
    {
        public FsmFloat()
        {
        }

        [field: SerializeField]
        public float Value { get; set; }
    }

    [Serializable]
    public class FsmInt : NamedVariable
    {
        public FsmInt()
        {
        }

        public FsmInt(string name) : base(name)
        {
        }

        [field: SerializeField]
        public int Value { get; set; }
    }

    [Serializable]
    public class FsmGameObject : NamedVariable
    {
        public FsmGameObject()
        {
        }

        [field: SerializeField]
        public GameObject Value { get; set; }
    }

    [Serializable]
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

    [Serializable]
    public class Fsm
    {
        private readonly List<string> sentEvents = new List<string>();

        /// <summary>The graph's states in order, one action each (a stand-in addition).</summary>
        public FsmStateAction[] Actions = new FsmStateAction[0];

        /// <summary>The last state leads back to the first (a stand-in addition).</summary>
        public bool Loops;

        private int activeIndex = -1;
        private bool eventSent;
        private bool running;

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

        /// <summary>The action of the state the FSM is in; null before it starts and after its last state.</summary>
        public FsmStateAction ActiveAction
        {
            get { return activeIndex >= 0 && activeIndex < Actions.Length ? Actions[activeIndex] : null; }
        }

        public void Event(FsmEvent fsmEvent)
        {
            if (fsmEvent != null)
            {
                Event(fsmEvent.Name);
            }
        }

        internal void Event(string eventName)
        {
            if (!string.IsNullOrEmpty(eventName))
            {
                sentEvents.Add(eventName);
                eventSent = true;
                Run();
            }
        }

        /// <summary>Enters the first state.</summary>
        internal void Start()
        {
            if (Actions.Length == 0)
            {
                return;
            }

            activeIndex = 0;
            Enter(Actions[0]);
            Run();
        }

        /// <summary>A frame: the active action's OnUpdate, then the state changes it led to.</summary>
        internal void Update()
        {
            FsmStateAction action = ActiveAction;
            if (action != null && !action.Finished)
            {
                action.OnUpdate();
            }

            Run();
        }

        // Leaves each state whose action has finished or sent an event for the next one.
        private void Run()
        {
            if (running)
            {
                return;
            }

            running = true;
            while (ActiveAction != null && (ActiveAction.Finished || eventSent))
            {
                ActiveAction.OnExit();
                activeIndex = Loops ? (activeIndex + 1) % Actions.Length : activeIndex + 1;
                if (ActiveAction != null)
                {
                    Enter(ActiveAction);
                }
            }

            running = false;
        }

        private void Enter(FsmStateAction action)
        {
            eventSent = false;
            action.Fsm = this;
            action.Owner = GameObject;
            action.ClearFinished();
            action.OnEnter();
        }
    }

    [Serializable]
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

        internal void ClearFinished()
        {
            Finished = false;
        }
    }
}

/// <summary>The component that holds an FSM on a GameObject.</summary>
public class PlayMakerFSM : MonoBehaviour
{
    [SerializeField]
    private HutongGames.PlayMaker.Fsm fsm;

    public HutongGames.PlayMaker.Fsm Fsm
    {
        get
        {
            if (fsm == null)
            {
                fsm = new HutongGames.PlayMaker.Fsm();
            }

            fsm.GameObject = gameObject;
            return fsm;
        }
    }

    private void Start()
    {
        Fsm.Start();
    }

    private void Update()
    {
        Fsm.Update();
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
