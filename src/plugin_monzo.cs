/*
 * A MonoBehaviour with nothing but an empty public constructor, adding no behaviour.
 */
using UnityEngine;

public class plugin_monzo : MonoBehaviour {

	public plugin_monzo(){}

}
