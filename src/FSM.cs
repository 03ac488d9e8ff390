/// <summary>
/// FSM.
/// </summary>
public class FSM {
	/// <summary>
	/// FSMs state function declare
	/// </summary>
	public delegate void stateFct();

	/// <summary>
	/// activeState is the active state of the FSM.
	/// </summary>
	public FSM.stateFct activeState;
	
	/// <summary>
	/// basic contructor for FSM.
	/// </summary>
	public FSM() {
		// While there is no state, update does nothing.
		activeState = null;
	}
	/// <summary>
	/// set the active state of the FSM.
	/// </summary>
	public void setState(FSM.stateFct state) {
		// The new state takes effect on the next update; passing null pauses the machine.
		activeState = state;
	}

	/// <summary>
	/// activate the active state.
	/// </summary>
	public void update() {
		if (activeState != null){
			activeState();
		}
	}
}
