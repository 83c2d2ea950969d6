/*
 * Base for camera modes: optional lifecycle hooks plus two required transform queries.
 */
using UnityEngine;

public abstract class CameraMode
{
	protected CameraMode()
	{
	}
	
	public virtual void Activate()
	{
	}
	
	public virtual void Deactivate()
	{
	}	
	
	public virtual void Destroy()
	{
	}
	
	public abstract Transform GetDefaultWorldTransform();
	
	public abstract Transform GetWorldTransform();
}
