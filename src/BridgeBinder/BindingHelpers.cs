using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using JetBrains.Annotations;
using GalraLio;

namespace BridgeBinder
{
	/// <summary>
	/// This class implements a bridge to bind methods in one type to public C# event handlers in another type.
	/// 
	/// Suppose there is Type1 and Type2:
	/// Type1 and Type2 both know nothing about each other's, have no references.
	/// You can bind Type1's method to Type2's event handler using the code below.
	/// 
	/// \code{.cs}
	/// public class Type1 {
	///		Type1() {
	///			BindHelper.BindEvents(this, type2Instance);
	///		}
	///	
	///		[BridgeBinder.BindBridgeEvent("OnStartEvent1")]
	///		private void IReceiveCall() {
	///			Debug.Log("Type1");
	///		}
	///	}
	///	
	///	public class Type2 {
	///		public event Action OnStartEvent1; //! Calls Type1.IReceiveCall().
	///	}
	/// \endcode
	///
	/// </summary>
	[AttributeUsage(AttributeTargets.Method,
		Inherited = true,
		AllowMultiple = false)
	]
	[MeansImplicitUse]
	public class BindBridgeEventAttribute : Attribute
	{
		/// <summary>
		/// Use this attribite to bind private method to C# event handler in other object.
		/// Use BridgeBinder.BindHelper.BindEvents after object is created, and 
		/// BridgeBinder.BindHelper.UnbindEvents before deleting it.
		/// 
		/// Example of usage is in class comments for BridgeBinder.BindBridgeEventAttribute.
		/// </summary>
		/// <param name="eventName">Name of the handler in another component.</param>
		public BindBridgeEventAttribute(string eventName)
		{
			this.eventName = eventName;
		}

		/// <summary>
		/// The C# event handler's name in another component.
		/// </summary>
		public string EventName
		{
			get
			{
				return eventName;
			}
		}

		string eventName;
	}

    public class BindHelper
    {
        /// <summary>
        /// Events are searched across the whole hierarchy, but methods are taken one declared level
        /// at a time, and IterateMethodInfoToBase walks the base types itself.
        /// </summary>
        private static readonly BindingFlags eventBindingFlags = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;
		private static readonly BindingFlags methodBindingFlags = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;

        #region Bind Bridge Events
        /// <summary>
        /// This is the method to bind methods in \c component to events in bindToComponent.
		/// If you forgot to call this or UnbindEvents, then you'll get crashes after objects are destroyed
		/// or get leaks if the objects are not destroyed. 
		/// 
		/// Sample where public C# event in Type2 binds to the private method in Type1.
		/// 
		/// \code{.cs}
		/// public class Type1 {
			/// Type1() {
			/// BindHelper.BindEvents(this, type2Instance);
			/// }
		/// 
			/// [BridgeBinder.BindBridgeEvent("OnStartEvent1")]
			/// private void IReceiveCall() {
				/// Debug.Log("Type1");
				/// }
			/// }
		/// 
		/// public class Type2 {
			/// public event Action OnStartEvent1; //! Calls Type1.IReceiveCall().
			/// }
		/// \endcode
        /// </summary>
        /// <param name="component">The component to call.</param>
        /// <param name="bindToComponent">The component with event.</param>
        /// <returns>true if components is bont, false otherwise.</returns>
        public static bool BindEvents(object component, object bindToComponent)
		{
			// A null argument throws here, unlike UnbindEvents, which returns quietly on null.
			Type componentType = component.GetType();
			Type bindComponentType = bindToComponent.GetType();
			IEnumerable<MethodInfo> componentMethods = IterateMethodInfoToBase(componentType, methodBindingFlags);
			// Binding stops at the first failure. Methods already hooked before it stay hooked, so
			// the caller should still call UnbindEvents.
			foreach (MethodInfo componentMethod in componentMethods)
			{
				BindBridgeEventAttribute attribute = (BindBridgeEventAttribute)Attribute.GetCustomAttribute(componentMethod, typeof(BindBridgeEventAttribute), true);
				// Methods without the attribute, or with a null or empty event name, are skipped.
				if (attribute != null && attribute.EventName != null && attribute.EventName != String.Empty)
				{
					EventInfo bindComponentEvent = bindComponentType.GetEvent(attribute.EventName, eventBindingFlags);
					if (bindComponentEvent == null)
					{
						Debug.LogError(
							String.Format("BindBridge.BindEvents: Cannot find event \"{0}\" in object \"{1}\" ", attribute.EventName, bindToComponent) +
							String.Format("({0}) to bind method \"{1}\" in object \"{2}\" ({3}),", bindComponentType.Name, componentMethod.Name, component, componentType.Name) +
							" probably wrong event name in attribute [BindBridgeEvent].");
						return false;
					}

					Delegate eventDelegate = null;
					try
					{
						// CreateDelegate throws when the method signature does not fit the event
						// type. That is caught here, and the error is reported through the null
						// check below.
						eventDelegate = Delegate.CreateDelegate(bindComponentEvent.EventHandlerType, component, componentMethod);
					}
					catch (Exception)
					{
					}

					if (eventDelegate == null)
					{
						Debug.LogError(
							String.Format("BindBridge.BindEvents: Failed to create delegate to bind method \"{0}\" ", componentMethod.Name) +
							String.Format("in object \"{0}\" ({1}) to event \"{2}\" ", component, componentType.Name, attribute.EventName) +
							String.Format("in object \"{0}\" ({1}),", bindToComponent, bindComponentType.Name) +
							" probably incompatible types or wrong event name in attribute [BindBridgeEvent].");

						return false;
					}

					try
					{
						MethodInfo eventAddMethod = bindComponentEvent.GetAddMethod();
						// If the event has no public add accessor, the method is silently left
						// unbound and binding continues.
						if (eventAddMethod != null)
							eventAddMethod.Invoke(bindToComponent, new object[] { eventDelegate });
					}
					catch (Exception)
					{
						Debug.LogError(
							String.Format("BindBridge.BindEvents: Failed to add event handler delegate to bind method \"{0}\" ", componentMethod.Name) +
							String.Format("in object \"{0}\" ({1}) to event \"{2}\" in object \"{3}\" ", component, componentType.Name, attribute.EventName, bindToComponent) +
							String.Format("({0}), probably incompatible types or wrong event name in attribute [BindBridgeEvent].", bindComponentType.Name));
						return false;
					}
				}
			}

			// Also returns true when no methods carry the attribute.
			return true;
		}

        /// <summary>
        /// This methods unbinds event handlers in \c component to events in object \c bindToComponent.
        /// 
        /// If you were using BindEvents, don't forget to call this in OnDestroy method
        /// or you'll get leaks.
        /// </summary>
        /// <param name="component">The component to call.</param>
        /// <param name="bindToComponent">The component with event.</param>
        public static void UnbindEvents(object component, object bindToComponent)
        {
			if (component == null || bindToComponent == null)
				return;

            Type componentType = component.GetType();
            Type bindComponentType = bindToComponent.GetType();
			IEnumerable<MethodInfo> componentMethods = IterateMethodInfoToBase(componentType, methodBindingFlags);
			foreach (MethodInfo componentMethod in componentMethods)
            {
                BindBridgeEventAttribute attribute =
                    (BindBridgeEventAttribute)Attribute.GetCustomAttribute(componentMethod,
                        typeof(BindBridgeEventAttribute), true);
                if (attribute != null && attribute.EventName != null && attribute.EventName != String.Empty)
                {
                    EventInfo bindComponentEvent = bindComponentType.GetEvent(attribute.EventName, eventBindingFlags);
                    if (bindComponentEvent == null)
                        continue;

                    Delegate eventDelegate = null;
                    try
                    {
                        // A fresh delegate is built for removal. Removal matches delegates by
                        // target and method, so it still removes the handler added in BindEvents.
                        eventDelegate = Delegate.CreateDelegate(bindComponentEvent.EventHandlerType, component, componentMethod);
                    }
                    catch (Exception)
                    {
                    }

                    // Unbinding is best effort: anything that cannot be matched or removed is
                    // skipped without logging.
                    if (eventDelegate == null)
                        continue;

                    try
                    {
                        MethodInfo eventRemoveMethod = bindComponentEvent.GetRemoveMethod();
                        if (eventRemoveMethod != null)
                            eventRemoveMethod.Invoke(bindToComponent, new object[] { eventDelegate });
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

		private static IEnumerable<MethodInfo> IterateMethodInfoToBase(Type type, BindingFlags bindingFlags, params Type[] stopBaseTypes)
		{
			// An empty or null stop list walks all the way up to System.Object.
			while (type != null && (stopBaseTypes == null || stopBaseTypes.Length == 0 || !stopBaseTypes.Contains(type)))
			{
				MethodInfo[] componentTypeMethods = type.GetMethods(bindingFlags);
				if (componentTypeMethods != null)
					foreach (MethodInfo componentMethod in componentTypeMethods)
						yield return componentMethod;

				type = type.BaseType;
			}
        }

        #endregion
    }
}
