// Stand-in for the Unity player's own part, which the scripts don't call: Awake on creation, Start before the first Update,
// Update once a frame, the invoked methods at their game times, clicks; what these throw is logged and the game goes on.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.UI;

namespace UnityEngine
{
	public static class Engine
	{
		internal class Invocation
		{
			public MonoBehaviour target;
			public string method;
			public float next;
			public float rate;
		}

		internal static List<Invocation> invocations = new List<Invocation> ();

		public static void Frame (float deltaTime)
		{
			Time.deltaTime = deltaTime;
			Time.time += deltaTime;

			MonoBehaviour[] behaviours = Object.FindObjectsOfType<MonoBehaviour> ();
			foreach (MonoBehaviour b in behaviours)
				if (!b.started) {
					b.started = true;
					Call (b, "Start");
				}
			foreach (MonoBehaviour b in behaviours)
				Call (b, "Update");

			foreach (Invocation i in invocations.ToArray ())
				while (i.next <= Time.time && invocations.Contains (i)) {
					i.next += i.rate;
					Call (i.target, i.method);
				}
		}

		// A click on the object: a button that can be used runs its onClick, and each script gets OnMouseDown.
		public static void Click (GameObject clicked)
		{
			Button button = clicked.GetComponent<Button> ();
			if (button != null && button.interactable)
				Run (button.onClick);
			foreach (Component c in clicked.components.ToArray ())
				Call (c, "OnMouseDown");
		}

		internal static void Call (Component target, string method)
		{
			MethodInfo m = target.GetType ().GetMethod (method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (m != null)
				Run (() => m.Invoke (target, null));
		}

		static void Run (Action action)
		{
			try {
				action ();
			} catch (Exception e) {
				Debug.LogError (e is TargetInvocationException ? e.InnerException : e);
			}
		}
	}
}
