/*
 * Empty marker attribute for serialized fields; it carries no data or logic.
 */
using UnityEngine;

namespace Mapbox.Unity.Utilities
{
	public class GeocodeAttribute : PropertyAttribute
	{
	}
}
