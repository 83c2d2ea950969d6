/*
 * Sets the global shader float _RealTime to real time since startup in OnPreRender.
 */
using UnityEngine;

public class ShaderGlobalsUpdater : MonoBehaviour {

	void OnEnable()
	{
	}

	void LateUpdate()
	{
		
	}
	
	void OnPreRender()
	{
		Shader.SetGlobalFloat("_RealTime", Time.realtimeSinceStartup);
	}
}
