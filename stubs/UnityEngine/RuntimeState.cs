// Engine stand-in helper: per-instance runtime state kept outside a component's fields.
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	/// <summary>
	/// State that belongs to one object instance only. Object.Instantiate copies fields, so what
	/// the engine does not copy (listeners added from code, animator parameters) lives here.
	/// </summary>
	internal static class RuntimeState<TOwner, TState> where TOwner : class where TState : class, new()
	{
		static readonly ConditionalWeakTable<TOwner, TState> s_States = new ConditionalWeakTable<TOwner, TState>();

		public static TState Of(TOwner owner)
		{
			return s_States.GetValue(owner, key => new TState());
		}
	}
}
