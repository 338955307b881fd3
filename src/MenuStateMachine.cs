/*
 * Runs menu screens as named states, each owning a UIView. Init deactivates every registered view
 * and enters a start state. Goto moves only along the current state's transitions list, closing
 * the active views before entering the next one. States must be added before Init, and Goto and
 * IsInState need Init to have set a current state.
 */
using System.Collections.Generic;
using UnityEngine;

public class MenuStateMachine : MonoBehaviour
{
    MSMState currentState;
    Dictionary<string, MSMState> states = new Dictionary<string, MSMState>();
    public void AddState(MSMState state)
    {
        // Names are keys, so adding a second state with the same name throws.
        states.Add(state.name, state);
    }

    public void Init(string state)
    {
        if (currentState != null)
        {
            currentState.Exit();
        }

        foreach (MSMState s in states.Values)
        {
            s.Init();
        }

        // An unregistered start name throws here, unlike Goto, which only logs.
        currentState = states[state];
        currentState.Enter();
    }

    public void Goto(string target)
    {
        if (!states.ContainsKey(target))
        {
            Debug.LogError("This state machine doesn't contain state " + target);
            return;
        }
        //if target state is in transitions for the current state, close current views and move to the new state
        if (System.Array.IndexOf(currentState.transitions, target) != -1)
        {
            // Leaving the orcoLoading state does not close the active views.
            if (currentState.name != "orcoLoading")
            {
                currentState.Exit();
            }
            currentState = states[target];
            currentState.Enter();
            return;
        }

        Debug.LogError("State " + currentState.name + " can not go to State " + target);
    }

    public bool IsInState(string stateName)
    {
        return currentState.name == stateName;
    }
}

public class MSMState
{
    public string name;
    public string[] transitions;//possible transitions to other states
    public UIView view; //the displayed view for this state
    public MSMState(string name, string[] transitions, UIView view)
    {
        this.name = name;
        this.transitions = transitions;
        this.view = view;
    }

    public void Init()
    {
        view.gameObject.SetActive(false);
    }

    public void Enter()
    {
        view.EnterView();
    }

    //exit the active view
    public void Exit()
    {
        UIView.CloseActiveViews();
    }

}
