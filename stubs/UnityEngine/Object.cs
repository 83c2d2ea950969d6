// Stand-in for the engine's UnityEngine.Object, Component, Behaviour, GameObject, Transform (skeleton: signatures only).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum HideFlags { None = 0, HideAndDontSave = 61 }

	public class Object
	{
		public virtual string name { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
		public HideFlags hideFlags { get; set; }
		public static void Destroy(Object obj) { throw new NotImplementedException(); }
		public static void Destroy(Object obj, float t) { throw new NotImplementedException(); }
		public static void DestroyImmediate(Object obj) { throw new NotImplementedException(); }
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) { throw new NotImplementedException(); }
		public static void DontDestroyOnLoad(Object target) { throw new NotImplementedException(); }
		public static Object FindObjectOfType(Type type) { throw new NotImplementedException(); }
		public static T FindObjectOfType<T>() where T : Object { throw new NotImplementedException(); }
		public static Object Instantiate(Object original) { throw new NotImplementedException(); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { throw new NotImplementedException(); }
		public static T Instantiate<T>(T original) where T : Object { throw new NotImplementedException(); }
		public static bool operator ==(Object a, Object b) { throw new NotImplementedException(); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { throw new NotImplementedException(); }
		public override bool Equals(object other) { throw new NotImplementedException(); }
		public override int GetHashCode() { return base.GetHashCode(); }
	}

	public class Component : Object
	{
		public Transform transform { get { throw new NotImplementedException(); } }
		public GameObject gameObject { get { throw new NotImplementedException(); } }
		public string tag { get; set; }
		public T GetComponent<T>() { throw new NotImplementedException(); }
		public Component GetComponent(Type type) { throw new NotImplementedException(); }
		public Component GetComponent(string type) { throw new NotImplementedException(); }
		public T GetComponentInChildren<T>() { throw new NotImplementedException(); }
		public T GetComponentInChildren<T>(bool includeInactive) { throw new NotImplementedException(); }
		public T GetComponentInParent<T>() { throw new NotImplementedException(); }
		public T[] GetComponents<T>() { throw new NotImplementedException(); }
		public T[] GetComponentsInChildren<T>() { throw new NotImplementedException(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { throw new NotImplementedException(); }
		public void SendMessage(string methodName) { throw new NotImplementedException(); }
	}

	public class Behaviour : Component
	{
		public bool enabled { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
		public bool isActiveAndEnabled { get { throw new NotImplementedException(); } }
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine) { throw new NotImplementedException(); }
		public Coroutine StartCoroutine(string methodName) { throw new NotImplementedException(); }
		public Coroutine StartCoroutine(string methodName, object value) { throw new NotImplementedException(); }
		public void StopCoroutine(IEnumerator routine) { throw new NotImplementedException(); }
		public void StopCoroutine(Coroutine routine) { throw new NotImplementedException(); }
		public void StopCoroutine(string methodName) { throw new NotImplementedException(); }
		public void StopAllCoroutines() { throw new NotImplementedException(); }
		public void Invoke(string methodName, float time) { throw new NotImplementedException(); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { throw new NotImplementedException(); }
		public void CancelInvoke() { throw new NotImplementedException(); }
		public void CancelInvoke(string methodName) { throw new NotImplementedException(); }
		public bool IsInvoking(string methodName) { throw new NotImplementedException(); }
		public static void print(object message) { throw new NotImplementedException(); }
	}

	public sealed class GameObject : Object
	{
		public GameObject() { throw new NotImplementedException(); }
		public GameObject(string name) { throw new NotImplementedException(); }
		public GameObject(string name, params Type[] components) { throw new NotImplementedException(); }
		public T AddComponent<T>() where T : Component { throw new NotImplementedException(); }
		public Component AddComponent(Type componentType) { throw new NotImplementedException(); }
		public T GetComponent<T>() { throw new NotImplementedException(); }
		public Component GetComponent(Type type) { throw new NotImplementedException(); }
		public Component GetComponent(string type) { throw new NotImplementedException(); }
		public T GetComponentInChildren<T>() { throw new NotImplementedException(); }
		public T GetComponentInChildren<T>(bool includeInactive) { throw new NotImplementedException(); }
		public T[] GetComponents<T>() { throw new NotImplementedException(); }
		public T[] GetComponentsInChildren<T>() { throw new NotImplementedException(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { throw new NotImplementedException(); }
		public void SetActive(bool value) { throw new NotImplementedException(); }
		public bool activeSelf { get { throw new NotImplementedException(); } }
		public bool activeInHierarchy { get { throw new NotImplementedException(); } }
		public int layer { get; set; }
		public string tag { get; set; }
		public Transform transform { get { throw new NotImplementedException(); } }
		public GameObject gameObject { get { return this; } }
		public static GameObject Find(string name) { throw new NotImplementedException(); }
		public void SendMessage(string methodName) { throw new NotImplementedException(); }
	}

	public class Transform : Component, IEnumerable
	{
		public Vector3 position { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
		public Vector3 localPosition { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
		public Quaternion rotation { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
		public Quaternion localRotation { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
		public Vector3 eulerAngles { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
		public Vector3 localEulerAngles { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
		public Vector3 localScale { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
		public Vector3 forward { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
		public Vector3 right { get { throw new NotImplementedException(); } }
		public Vector3 up { get { throw new NotImplementedException(); } }
		public Vector3 lossyScale { get { throw new NotImplementedException(); } }
		public Transform root { get { throw new NotImplementedException(); } }
		public int childCount { get { throw new NotImplementedException(); } }
		public Transform parent { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
		public Matrix4x4 localToWorldMatrix { get { throw new NotImplementedException(); } }
		public Matrix4x4 worldToLocalMatrix { get { throw new NotImplementedException(); } }
		public Transform Find(string name) { throw new NotImplementedException(); }
		public Transform FindChild(string name) { throw new NotImplementedException(); }
		public Transform GetChild(int index) { throw new NotImplementedException(); }
		public void SetParent(Transform parent) { throw new NotImplementedException(); }
		public void SetParent(Transform parent, bool worldPositionStays) { throw new NotImplementedException(); }
		public Vector3 TransformPoint(Vector3 position) { throw new NotImplementedException(); }
		public Vector3 InverseTransformPoint(Vector3 position) { throw new NotImplementedException(); }
		public Vector3 TransformDirection(Vector3 direction) { throw new NotImplementedException(); }
		public Vector3 InverseTransformDirection(Vector3 direction) { throw new NotImplementedException(); }
		public void LookAt(Vector3 worldPosition) { throw new NotImplementedException(); }
		public void LookAt(Transform target) { throw new NotImplementedException(); }
		public void RotateAround(Vector3 point, Vector3 axis, float angle) { throw new NotImplementedException(); }
		public IEnumerator GetEnumerator() { throw new NotImplementedException(); }
	}

	public class RectTransform : Transform { }

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject { throw new NotImplementedException(); }
	}

	public class YieldInstruction { }
	public sealed class Coroutine : YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction { public WaitForSeconds(float seconds) { } }
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get { throw new NotImplementedException(); } }
		public float progress { get { throw new NotImplementedException(); } }
		public bool allowSceneActivation { get; set; }
	}
}
