/*
 * Routes named events between game parts by keeping, for each event name, three delegate slots
 * indexed by argument count (zero, one or two values). Accept combines a handler into its slot,
 * Ignore removes one handler or clears every slot, and Send reads the slot and invokes whatever
 * delegate is stored there. All of these go through GetDelegate and SetDelegate, which create an
 * empty slot array the first time a name is used. Print walks the same dictionary to report every
 * live listener and logs a warning for listeners whose object is gone. Casting failures and null
 * failures in the slot handling are rethrown as a plain Exception that wraps the original.
 */
using System;
using System.Collections.Generic;
using System.Text;

using UnityEngine;

using LanleVan.Framework.Extensions;
using Log = LanleVan.Framework.Log;

namespace LanleVan.Framework.Messenger
{
	/// <summary>
	///  Delegate based messaging system.
	/// </summary>
	public static class Messenger
	{
		#region Fields

		// Constants
		private const int NoArguments = 0;
		private const int OneArgument = 1;
		private const int TwoArguments = 2;
		/// <summary>
		/// Number of slots per event; slot index 0, 1 and 2 equals the argument count, so one name
		/// can carry a zero-, one- and two-argument listener set side by side.
		/// </summary>
		private const int CallbackTypeSize = 3;

		// Log
		private static Log.Notify Log;

		// Instance
		private static Dictionary<string, Delegate[]> _eventDictionary;

		#endregion

		#region Construction

		static Messenger()
		{
			// The static constructor runs before any member is used, so the log and dictionary
			// exist before the first Accept, Ignore, Send or Print.
			Log = LanleVan.Framework.Log.Notify.GetInstance(typeof(Messenger));
			// Shared by every method; keys are event names and values are the three-slot arrays,
			// and keys are only ever added, never removed.
			_eventDictionary = new Dictionary<string, Delegate[]>();
		}

		#endregion

		#region Accept Methods

		/// <summary>
		/// Register an observer with no arguments
		/// </summary>
		/// <param name="eventStr">The signal name to listen for</param>
		/// <param name="handler">The callback</param>
		public static void Accept(string eventStr, Action handler)
		{
			try
			{
				Delegate d;
				// If the name has never been used, this creates its slot array, so d is null for a
				// first registration.
				GetDelegate(eventStr, NoArguments, out d);

				// Delegate.Combine with a null d returns the handler itself. Registering the same
				// handler twice adds it twice, so it runs twice per Send.
				SetDelegate(eventStr, NoArguments, (Action)Delegate.Combine((Action)d, handler));
			}
			catch (InvalidCastException exception)
			{
				var message = "Make sure your messenger accepts, sends and callback methods have matching argument types:";
				throw new Exception(message, exception);
			}
			catch (NullReferenceException exception)
			{
				var message = "There's a null delegate in messenger:";
				throw new Exception(message, exception);
			}
		}

		/// <summary>
		/// Register an observer with one argument
		/// </summary>
		/// <param name="eventStr">The signal name to listen for</param>
		/// <param name="handler">The callback</param>
		public static void Accept<T>(string eventStr, Action<T> handler)
		{
			try
			{
				Delegate d;
				GetDelegate(eventStr, OneArgument, out d);

				// The slot holds an Action<T>, so T must match earlier registrations. For example,
				// Accept<int>("Score", ...) followed by Accept<string>("Score", ...) fails this
				// cast and surfaces as the wrapped InvalidCastException.
				SetDelegate(eventStr, OneArgument, (Action<T>)Delegate.Combine((Action<T>)d, handler));
			}
			catch (InvalidCastException exception)
			{
				var message = "Make sure your messenger accepts, sends and callback methods have matching argument types:";
				throw new Exception(message, exception);
			}
			catch (NullReferenceException exception)
			{
				var message = "There's a null delegate in messenger:";
				throw new Exception(message, exception);
			}
		}

		/// <summary>
		/// Register an observer with two arguments
		/// </summary>
		/// <param name="eventStr">The signal name to listen for</param>
		/// <param name="handler">The callback</param>
		public static void Accept<T, U>(string eventStr, Action<T, U> handler)
		{
			try
			{
				Delegate d;
				GetDelegate(eventStr, TwoArguments, out d);

				// Same combine rule as the one-argument case; both T and U must match what is
				// already stored in slot 2.
				SetDelegate(eventStr, TwoArguments, (Action<T, U>)Delegate.Combine((Action<T, U>)d, handler));
			}
			catch (InvalidCastException exception)
			{
				var message = "Make sure your messenger accepts, sends and callback methods have matching argument types:";
				throw new Exception(message, exception);
			}
			catch (NullReferenceException exception)
			{
				var message = "There's a null delegate in messenger:";
				throw new Exception(message, exception);
			}
		}

		#endregion

		#region Ignore Methods

		/// <summary>
		/// Unregister an observer with no arguments
		/// </summary>
		/// <param name="eventStr">The signal name</param>
		/// <param name="handler">The callback to remove</param>
		public static void Ignore(string eventStr, Action handler)
		{
			try
			{
				Delegate d;
				GetDelegate(eventStr, NoArguments, out d);

				// Nothing is registered, so there is nothing to remove. Delegate.Remove takes out
				// one occurrence of the handler and returns null after the last one, which puts
				// the slot back to empty; a handler that was never added leaves the slot
				// unchanged.
				if (d != null)
					SetDelegate(eventStr, NoArguments, (Action)Delegate.Remove((Action)d, handler));
			}
			catch (InvalidCastException exception)
			{
				var message = "Make sure your messenger accepts, sends and callback methods have matching argument types:";
				throw new Exception(message, exception);
			}
			catch (NullReferenceException exception)
			{
				var message = "There's a null delegate in messenger:";
				throw new Exception(message, exception);
			}
		}

		/// <summary>
		/// Unregister an observer with one argument
		/// </summary>
		/// <param name="eventStr">The signal name</param>
		/// <param name="handler">The callback to remove</param>
		public static void Ignore<T>(string eventStr, Action<T> handler)
		{
			try
			{
				Delegate d;
				GetDelegate(eventStr, OneArgument, out d);

				// Removing with a different T than was registered fails the cast below and is
				// reported as the wrapped InvalidCastException.
				if (d != null)
					SetDelegate(eventStr, OneArgument, (Action<T>)Delegate.Remove((Action<T>)d, handler));

			}
			catch (InvalidCastException exception)
			{
				var message = "Make sure your messenger accepts, sends and callback methods have matching argument types:";
				throw new Exception(message, exception);
			}
			catch (NullReferenceException exception)
			{
				var message = "There's a null delegate in messenger:";
				throw new Exception(message, exception);
			}
		}

		/// <summary>
		/// Unregister an observer with two arguments
		/// </summary>
		/// <param name="eventStr">The signal name</param>
		/// <param name="handler">The callback to remove</param>
		public static void Ignore<T, U>(string eventStr, Action<T, U> handler)
		{
			try
			{
				Delegate d;
				GetDelegate(eventStr, TwoArguments, out d);

				if (d != null)
					SetDelegate(eventStr, TwoArguments, (Action<T, U>)Delegate.Remove((Action<T, U>)d, handler));

			}
			catch (InvalidCastException exception)
			{
				var message = "Make sure your messenger accepts, sends and callback methods have matching argument types:";
				throw new Exception(message, exception);
			}
			catch (NullReferenceException exception)
			{
				var message = "There's a null delegate in messenger:";
				throw new Exception(message, exception);
			}
		}

		/// <summary>
		/// Unregister all observers of a signal
		/// </summary>
		/// <param name="eventStr">The signal name</param>
		public static void Ignore(string eventStr)
		{
			try
			{
				// Clears slots 0 to 2 but keeps the name's array in the dictionary. Print skips
				// null slots, so the cleared event no longer appears.
				for (var i = 0; i < CallbackTypeSize; i++)
				{
					SetDelegate(eventStr, i, null);
				}
			}
			catch (InvalidCastException exception)
			{
				var message = "Make sure your messenger accepts, sends and callback methods have matching argument types:";
				throw new Exception(message, exception);
			}
			catch (NullReferenceException exception)
			{
				var message = "There's a null delegate in messenger:";
				throw new Exception(message, exception);
			}
		}

		public static void IgnoreAll()
		{
			// Only array elements are overwritten inside Ignore, never dictionary entries, so
			// walking the dictionary while clearing is fine.
			foreach (var key in _eventDictionary)
			{
				Ignore(key.Key);
			}
		}

		#endregion

		#region Send Methods

		/// <summary>
		/// Send signal to all observers with no arguments
		/// </summary>
		/// <param name="eventStr">The signal name to be sent</param>
		public static void Send(string eventStr)
		{
			Action myEvent = null;

			try
			{
				Delegate d;
				// Sending an unknown name still creates an empty entry for it through GetDelegate,
				// and the send then does nothing.
				GetDelegate(eventStr, NoArguments, out d);

				myEvent = (Action)d;
			}
			catch (InvalidCastException exception)
			{
				var message = "Make sure your messenger accepts, sends and callback methods have matching argument types:";
				throw new Exception(message, exception);
			}
			catch (NullReferenceException exception)
			{
				var message = "There's a null delegate in messenger:";
				throw new Exception(message, exception);
			}

			// The call sits outside the try, so an exception thrown by a handler reaches the
			// caller unwrapped. Delegates are immutable, so an Accept or Ignore made during this
			// call takes effect only from the next Send.
			if (myEvent != null)
				myEvent();
		}

		/// <summary>
		/// Send signal to all observers with one argument
		/// </summary>
		/// <param name="eventStr">The signal name to be sent</param>
		/// <param name="arg1">The argument</param>
		public static void Send<T>(string eventStr, T arg1)
		{
			Action<T> myEvent = null;
			try
			{
				Delegate d;
				GetDelegate(eventStr, OneArgument, out d);

				// The cast needs the same T that Accept used. Send<int> on an event registered
				// with Accept<string> throws here instead of calling any handler.
				myEvent = (Action<T>)d;
			}
			catch (InvalidCastException exception)
			{
				var message = "Make sure your messenger accepts, sends and callback methods have matching argument types:";
				throw new Exception(message, exception);
			}
			catch (NullReferenceException exception)
			{
				var message = "There's a null delegate in messenger:";
				throw new Exception(message, exception);
			}

			if (myEvent != null)
			{
				myEvent(arg1);
			}
		}

		/// <summary>
		/// Send signal to all observers with two arguments
		/// </summary>
		/// <param name="eventStr">The signal name to be sent</param>
		/// <param name="arg1">The first argument</param>
		/// <param name="arg2">The second argument</param>
		public static void Send<T, U>(string eventStr, T arg1, U arg2)
		{
			Action<T, U> myEvent = null;
			try
			{
				Delegate d;
				GetDelegate(eventStr, TwoArguments, out d);

				// A null slot casts to a null Action<T, U>, which the check below turns into a
				// no-op.
				myEvent = (Action<T, U>)d;
			}
			catch (InvalidCastException exception)
			{
				var message = "Make sure your messenger accepts, sends and callback methods have matching argument types:";
				throw new Exception(message, exception);
			}
			catch (NullReferenceException exception)
			{
				var message = "There's a null delegate in messenger:";
				throw new Exception(message, exception);
			}

			if (myEvent != null)
				myEvent(arg1, arg2);
		}
		#endregion

		#region Messenger Event Reports

		/// <summary>
		/// Prints all the observers to know what's happening.
		/// </summary>
		public static string Print() {
			// Builds the report as text and returns it; the method only reads the table, apart
			// from the warnings it logs.
			var sb = new StringBuilder();

			sb.AppendLine(string.Empty);
			sb.AppendLine("------------------------------------------------------------------------------------------------------------------");
			sb.AppendLine("Messenger listener table");
			sb.AppendLine("------------------------------------------------------------------------------------------------------------------");

			// Stays true only if every slot of every event is null, which covers both a never-used
			// table and one fully cleared by Ignore.
			var isEmpty = true;

			foreach (var ed in _eventDictionary)
			{
				var eventDelegates = ed.Value;

				// The loop index doubles as the argument count shown as "Args" in the report.
				for (var i = 0; i < eventDelegates.Length; i++)
				{
					var del = eventDelegates[i];
					if (del != null)
					{
						isEmpty = false;

						// Every stored value comes from Combine or Remove over Action types, so
						// the multicast cast gives access to each individual listener.
						var d = (MulticastDelegate)del;
						var invocationList = d.GetInvocationList();
						var targetObjectList = "";

						foreach (var dd in invocationList)
						{
							try
							{
								var isStatic  = dd.Method.IsStatic;
								// For a static method Target is null and the cast of null
								// succeeds, so the static branch below never touches gameObject. A
								// non-MonoBehaviour target makes this cast throw, and that
								// listener is printed without a GO part.
								var targetObj = (MonoBehaviour)dd.Target;

								// Reading gameObject on a destroyed MonoBehaviour throws Unity's
								// MissingReferenceException, which the first catch turns into "GO:
								// NULL" plus a warning.
								targetObjectList += string.Format(
									"\n   - {0}.{1}(), GO: {2}", 
									isStatic ? "static" : dd.Target.GetType().Name,
									dd.Method.Name,
									isStatic ? "null" : targetObj.gameObject.GetNodePath()
								);
							}
							catch (MissingReferenceException) 
							{
								// Handles a delegate whose object has been destroyed.
								targetObjectList += string.Format(
									"\n   - {0}.{1}(), GO: NULL",
									dd.Target.GetType().Name,
									dd.Method.Name
								);

								// Log warning about listener
								Log.Warning(null, string.Format(
									"{0}.{1}() is still listening for the {2} event and it's been destroyed.",
									dd.Target.GetType().Name,
									dd.Method.Name,
									ed.Key
								));
							}
							catch (InvalidCastException) 
							{
								// Handles a delegate with an unreferenced target.
								targetObjectList += string.Format(
									"\n   - {0}.{1}()",
									dd.Target.GetType().Name,
									dd.Method.Name
								);
							}
							catch (NullReferenceException) 
							{
								// Handles a delegate that's NULL
								targetObjectList += string.Format(
									"\n   - {0}.{1}(), GO: NULL",
									dd.Target == null ? "null" : dd.Target.GetType().Name,
									dd.Method       == null ? "null" : dd.Method.Name
								);

								// Log warning about listener
								Log.Warning(null, string.Format(
									"{0}.{1}() is still listening for the {2} event and it's now null.",
									dd.Target == null ? "null" : dd.Target.GetType().Name,
									dd.Method == null ? "null" : dd.Method.Name,
									ed.Key
								));
							}
						}

						// For example, event "Hit" with two one-argument listeners prints "Hit
						// (Args: 1, Listeners:2)" followed by one indented line per listener.
						var output = string.Format(
							"{0} (Args: {1}, Listeners:{2}){3}  ",
							ed.Key,
							i,
							invocationList.Length,
							targetObjectList
						);
						sb.AppendLine(output);
					}
				}
			}

			// Marks a table with no live slots at all, rather than leaving only the two border
			// lines.
			if (isEmpty)
				sb.AppendLine("   - Empty");

			sb.AppendLine("------------------------------------------------------------------------------------------------------------------");

			return sb.ToString();
		}

		/// <summary>
		/// Retrieves a single delegate from the collection of delegates registered to an event.
		/// </summary>
		/// <param name="eventStr">Event to look through.</param>
		/// <param name="argumentIndex">Which delegate to grab from the collection, 0 = No Args, 1 = One Arg, 2 = Two Args.</param>
		/// <param name="d">Where to put the result. It will be null if there is no match.</param>
		private static void GetDelegate(string eventStr, int argumentIndex, out Delegate d)
		{
			// Lazily creates the entry, which is why Send and Ignore on unknown names never fail
			// the lookup.
			if (!_eventDictionary.ContainsKey(eventStr))
				GenerateDelegateArray(eventStr);

			// argumentIndex must be 0 to 2; anything else throws IndexOutOfRangeException, which
			// none of the callers catch.
			d = _eventDictionary[eventStr][argumentIndex];
		}

		/// <summary>
		/// Explicit method to generate a delegate array for an event.
		/// </summary>
		/// <param name="eventStr">Event to create the delegate array in.</param>
		private static void GenerateDelegateArray(string eventStr)
		{
			var newDelegates = new Delegate[CallbackTypeSize];

			for(var i = 0; i < newDelegates.Length; i++)
				newDelegates[i] = null;

			// Indexer assignment adds the key; callers check ContainsKey first, so an existing
			// array is never replaced.
			_eventDictionary[eventStr] = newDelegates;
		}

		/// <summary>
		/// Explicit method to set a value in a delegate array.
		/// </summary>
		/// <param name="eventStr">Event to find the delegate array.</param>
		/// <param name="argumentIndex">Which delegate to change. 0 = No Args, 1 = One Arg, 2 = Two Args.</param>
		/// <param name="d">The new value of the delegate.</param>
		private static void SetDelegate(string eventStr, int argumentIndex, Delegate d)
		{
			if (!_eventDictionary.ContainsKey(eventStr))
				GenerateDelegateArray(eventStr);

			// Overwrites the slot outright. Accept and Ignore pass the combined or reduced
			// delegate, and Ignore(string) passes null.
			_eventDictionary[eventStr][argumentIndex] = d;
		}
		#endregion
	}
}
