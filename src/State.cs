using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Base of the states that a StateManager runs. Every member has a plain default, so a state overrides
/// only what it needs: one with nothing to wait for has exited as soon as Exit is called, and one whose
/// Update returns null asks for no other state.
/// </summary>
[System.Serializable]
public abstract class State
{
	public StateEvents events = new StateEvents { onEnterState = new UnityEvent(), onExitState = new UnityEvent() };

	public virtual void Enter()
	{
		events.onEnterState.Invoke();
	}

	public virtual void Exit()
	{
		events.onExitState.Invoke();
	}

	public virtual bool Exited()
	{
		return true;
	}

	public virtual State Update()
	{
		return null;
	}

	public virtual void FixedUpdate() { }

	public virtual void LateUpdate() { }

	// --------- Triggers ---------

	public virtual void OnTriggerEnter(Collider other) { }
	public virtual void OnTriggerExit(Collider other) { }
	public virtual void OnTriggerStay(Collider other) { }
	public virtual void OnTriggerEnter2D(Collider2D collision) { }
	public virtual void OnTriggerExit2D(Collider2D collision) { }
	public virtual void OnTriggerStay2D(Collider2D collision) { }

	// --------- Collisions ---------

	public virtual void OnCollisionEnter(Collision collision) { }
	public virtual void OnCollisionStay(Collision collision) { }
	public virtual void OnCollisionExit(Collision collision) { }
	public virtual void OnCollisionEnter2D(Collision2D collision) { }
	public virtual void OnCollisionStay2D(Collision2D collision) { }
	public virtual void OnCollisionExit2D(Collision2D collision) { }
}
