using UnityEngine;

public class StateManager : MonoBehaviour
{
	protected State lastState;
	protected State activeState;
	protected State newState;
	protected State initialState;

	public State ActiveState()
	{
		return activeState;
	}

	public State LastState()
	{
		return lastState;
	}

	public void SetState(State state, bool waitActiveStateExit)
	{
		if (state == null)
		{
			Debug.LogError("[en-US] - No state to set.");
			return;
		}

		// A pending newState makes Update stop calling the active state's Update until the switch
		// completes.
		newState = state;

		// Exit the currently active state
		if (activeState != null)
		{
			activeState.Exit();
		}

		// ...enter the new state right away (if not waiting), otherwise Update will do it once the active state exited...
		if (!waitActiveStateExit)
		{ 
			// When not waiting, the switch ignores whether Exit finished; with waiting, Update
			// completes it later.
			lastState = activeState; 
			newState.Enter();
			activeState = newState;
			newState = null;
		}
	}


	#region MonoBehaviour Behaviour

	protected virtual void OnEnable()
	{
		// Re-enabling resets to initialState, which subclasses must assign before this runs, or
		// Update logs an error each frame.
		activeState = initialState;
	}

	protected virtual void OnDisable() { }

	protected void Awake() {}

	protected void Start() {}
	
	protected void Update ()
	{
		if (activeState == null)
		{
			Debug.LogError("[en-US] - No active state. Did you set it?");
			return;
		}

		if (newState == null)
		{
			// If there is no new state, update the current state...
			newState = activeState.Update();

			// ...check if the active state asked for a new state...
			if (newState != null)
			{
				activeState.Exit();

				// Exit() was just called; if the state finishes leaving at once, the switch
				// happens this same frame, otherwise newState stays set and the else branch below
				// retries every frame.
				if (activeState.Exited())
				{
					lastState = activeState;
					newState.Enter();
					activeState = newState;
					newState = null;
				}
			}
		}
		else
		{
			// If there is a new state, make sure the active state has exited...
			if (activeState.Exited())
			{
				lastState = activeState;
				newState.Enter();
				activeState = newState;
				newState = null;
			}
		}
	}

	protected void FixedUpdate()
	{
		// No null check here, unlike Update: physics and contact callbacks assume an active state
		// always exists.
		activeState.FixedUpdate();
	}

	protected void LateUpdate()
	{
		activeState.LateUpdate();
	}

	protected void OnBecameVisible() { }

	protected void OnBecameInvisible() { }

	// --------- Triggers ---------

	private void OnTriggerEnter(Collider other)
	{
		activeState.OnTriggerEnter(other);
	}

	private void OnTriggerExit(Collider other)
	{
		activeState.OnTriggerExit(other);
	}

	private void OnTriggerStay(Collider other)
	{
		activeState.OnTriggerStay(other);
	}

	private void OnTriggerEnter2D(Collider2D collision)
	{
		activeState.OnTriggerEnter2D(collision);
	}

	private void OnTriggerExit2D(Collider2D collision)
	{
		activeState.OnTriggerExit2D(collision);
	}

	private void OnTriggerStay2D(Collider2D collision)
	{
		activeState.OnTriggerStay2D(collision);
	}

	// --------- Collisions ---------

	private void OnCollisionEnter(Collision collision)
	{
		activeState.OnCollisionEnter(collision);
	}

	private void OnCollisionStay(Collision collision)
	{
		activeState.OnCollisionStay(collision);
	}

	private void OnCollisionExit(Collision collision)
	{
		activeState.OnCollisionExit(collision);
	}

	private void OnCollisionEnter2D(Collision2D collision)
	{
		activeState.OnCollisionEnter2D(collision);
	}

	private void OnCollisionStay2D(Collision2D collision)
	{
		activeState.OnCollisionStay2D(collision);
	}

	private void OnCollisionExit2D(Collision2D collision)
	{
		activeState.OnCollisionExit2D(collision);
	}
	#endregion
}
