/*
 * Lazily creates one shared instance of T on first access. MonoBehaviour types live on a hidden,
 * unsaved GameObject named with an underscore plus the type name, reusing a component already
 * there; other types are built with their parameterless constructor. If no instance results, an
 * exception is thrown.
 */
using System;
using System.Reflection;
using UnityEngine;

namespace Mapbox.Unity.Utilities
{
	public class Singleton<T>
		where T : class
	{
		static Singleton()
		{
		}

		private static T sm_Instance;

		public static T Instance
		{
			get
			{
				if (Singleton<T>.sm_Instance == null)
				{
					Singleton<T>.CreateInstance();
				}
				return Singleton<T>.sm_Instance;
			}
		}

		private static void CreateInstance()
		{

			// Don't use `is`, it can't check sub type.
			if (typeof(MonoBehaviour).IsAssignableFrom(typeof(T)))
			{
				// For example, a type named Foo gives the object name _Foo.
				String name = "_" + typeof(T).Name;

				var go = GameObject.Find(name);
				if (go == null)
				{
					go = new GameObject(name);
				}
				go.hideFlags = HideFlags.HideAndDontSave;
				Singleton<T>.sm_Instance = go.GetComponent<T>();

				if (Singleton<T>.sm_Instance == null)
				{
					Singleton<T>.sm_Instance = go.AddComponent(typeof(T)) as T;
				}
			}
			else
			{
				Singleton<T>.sm_Instance = Activator.CreateInstance(typeof(T)) as T;
			}

			if (Singleton<T>.sm_Instance == null)
			{
				throw new Exception("Failed to create instance " + typeof(T).Name);
			}
		}
	}
}
