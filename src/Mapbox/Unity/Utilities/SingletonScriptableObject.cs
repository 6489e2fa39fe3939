/*
 * Returns the first loaded asset of type T, searching again whenever the cached one is missing or
 * destroyed, so the result can be null.
 */
using System.Linq;
using UnityEngine;

namespace Mapbox.Unity.Utilities
{
	public abstract class SingletonScriptableObject<T> : ScriptableObject where T : ScriptableObject
	{
		static T _instance;

		public static T Instance
		{
			get
			{
				if (!_instance)
				{
					_instance = Resources.FindObjectsOfTypeAll<T>().FirstOrDefault();
				}
				return _instance;
			}
		}
	}
}
