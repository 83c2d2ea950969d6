/*
 * Shared contract for the controllers. Update receives whether input was already consumed and
 * returns whether this controller used it.
 */
using UnityEngine;


public abstract class ControllerBase {
	public abstract bool Update(bool inputConsumed);
}
