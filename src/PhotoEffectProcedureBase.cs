/*
 * Common base whose ProcessEffect each photo effect overrides to queue its render.
 */
using UnityEngine;

public abstract class PhotoEffectProcedureBase : MonoBehaviour
{
	//-----------------------------------
	public abstract void ProcessEffect() ;	
}
