// Stands in for the Unity engine's player loop, which these machines lack: the host calls Frame
// once for each frame, and Clear to empty the scene.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class PlayerLoop
	{
		internal static readonly List<(MonoBehaviour owner, IEnumerator routine)> coroutines = new List<(MonoBehaviour, IEnumerator)>();
		internal static readonly List<GameObject> toDestroy = new List<GameObject>();
		static GameObject pressed;

		public static void Clear()
		{
			GameObject.scene.Clear();
			coroutines.Clear();
			toDestroy.Clear();
			pressed = null;
			Time.time = 0;
			Input.touching = Input.wasTouching = false;
			Physics2D.Reset();
		}

		public static void Frame()
		{
			Time.deltaTime = 1 / 60f;
			Time.time += Time.deltaTime;
			Input.wentDown = Input.touching && !Input.wasTouching;
			Input.wentUp = !Input.touching && Input.wasTouching;
			Input.wasTouching = Input.touching;

			foreach (MonoBehaviour behaviour in Behaviours())
				if (!behaviour.started && Active(behaviour))
				{
					behaviour.started = true;
					Call(behaviour, "Start");
				}

			if (Input.wentDown)
			{
				pressed = Physics2D.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition).origin, Vector2.zero).collider?.gameObject;
				pressed?.SendMessage("OnMouseDown");
			}
			if (Input.wentUp && pressed)
				pressed.SendMessage("OnMouseUp");

			// FixedUpdate runs once every frame with the frame's delta here, whereas Unity runs it
			// on its own fixed timestep, zero or more times a frame.
			CallEach("FixedUpdate");
			Physics2D.Step(Time.deltaTime);
			CallEach("Update");

			foreach (var coroutine in coroutines.ToList())
			{
				bool goesOn = false;
				try
				{
					goesOn = coroutine.owner && coroutine.routine.MoveNext();
				}
				catch (Exception e)
				{
					Console.WriteLine(e);
				}
				if (!goesOn)
					coroutines.Remove(coroutine);
			}

			foreach (GameObject gameObject in toDestroy)
			{
				gameObject.transform.parent = null;
				Remove(gameObject);
			}
			toDestroy.Clear();
		}

		static List<MonoBehaviour> Behaviours() => GameObject.scene.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();

		static bool Active(MonoBehaviour behaviour) => behaviour.enabled && behaviour.gameObject.activeInHierarchy;

		static void CallEach(string methodName)
		{
			foreach (MonoBehaviour behaviour in Behaviours())
				if (behaviour.started && Active(behaviour))
					Call(behaviour, methodName);
		}

		static void Remove(GameObject gameObject)
		{
			GameObject.scene.Remove(gameObject);
			gameObject.destroyed = true;
			gameObject.components.ForEach(c => c.destroyed = true);
			foreach (Transform child in gameObject.transform)
				Remove(child.gameObject);
		}

		/// <summary>
		/// Calls the method, public or private, with the value when it takes one; an exception it
		/// throws is written to standard output, as Unity logs it.
		/// </summary>
		internal static object Call(MonoBehaviour behaviour, string methodName, object value = null)
		{
			MethodInfo method = behaviour.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			try
			{
				// A missing method simply does nothing here, whereas Unity's SendMessage logs an
				// error by default when no receiver has the method.
				return method?.Invoke(behaviour, method.GetParameters().Length == 0 ? null : new[] { value });
			}
			catch (TargetInvocationException e)
			{
				Console.WriteLine(e.InnerException);
				return null;
			}
		}
	}
}
