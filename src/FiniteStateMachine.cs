using System;
using System.Collections.Generic;

/// <summary>
/// States of one entity keyed by their StateID, kept in registration order. ChangeState exits the current state
/// and enters the new one; Update runs the current state's Execute.
/// </summary>
public class FiniteStateMachine<TEntity, TId>
{
    private readonly TEntity _entity;
    private readonly Dictionary<TId, FSMState<TEntity, TId>> _states = new Dictionary<TId, FSMState<TEntity, TId>>();
    private readonly List<TId> _keys = new List<TId>();

    public FiniteStateMachine(TEntity entity)
    {
        _entity = entity;
    }

    public FSMState<TEntity, TId> CurrentState { get; private set; }

    public List<TId> Keys => _keys;

    public int Length => _keys.Count;

    /// <summary>
    /// The registered state with that id; an unknown id throws.
    /// </summary>
    public FSMState<TEntity, TId> this[TId id]
    {
        get
        {
            FSMState<TEntity, TId> state;
            if (!_states.TryGetValue(id, out state)) throw new KeyNotFoundException("State " + id + " is not registered");
            return state;
        }
    }

    public void RegisterState(FSMState<TEntity, TId> state)
    {
        state.RegisterState(_entity);
        if (!_states.ContainsKey(state.StateID)) _keys.Add(state.StateID);
        _states[state.StateID] = state;
    }

    public TId GetCurrentState() => CurrentState != null ? CurrentState.StateID : default(TId);

    public void ChangeState(TId id)
    {
        var next = this[id];
        if (CurrentState != null) CurrentState.Exit();
        CurrentState = next;
        CurrentState.Enter();
    }

    public void Update()
    {
        if (CurrentState != null) CurrentState.Execute();
    }
}
