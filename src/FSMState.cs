/*
 * Base for a state of owner type T keyed by U: RegisterState stores the owner, subclasses must
 * override StateID, and by default a state never asks to run and may always be left.
 */
using System;
using UnityEngine;
[Serializable]
public class FSMState<T, U>
{
    [HideInInspector]
    protected T Entity;

    public void RegisterState(T entity)
    {
        Entity = entity;
    }

    public virtual U StateID
    {
        get { throw new ArgumentException("State ID not spicified in child class"); }
    }

    public virtual bool IsActive()
    {
        return false;
    }
    public virtual bool IsEnded()
    {
        return true;
    }
    public virtual void Enter()
    {
    }
    public virtual void Execute()
    {
    }

    public virtual void Exit()
    {
    }
}
