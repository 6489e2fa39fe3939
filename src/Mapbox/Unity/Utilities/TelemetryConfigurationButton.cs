/*
 * Button that, when clicked, sets location collection to the inspector-chosen value through the
 * shared map access object, then writes player preferences to disk.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Mapbox.Unity.Utilities
{
	using Mapbox.Unity;
	using Mapbox.Unity.Utilities;
	[RequireComponent(typeof(Button))]
	public class TelemetryConfigurationButton : MonoBehaviour
	{
        [SerializeField]
        private bool _booleanValue;

        void Awake()
        {
            GetComponent<Button>().onClick.AddListener(SetPlayerPref);
        }

        private void SetPlayerPref()
        {
            MapboxAccess.Instance.SetLocationCollectionState(_booleanValue);
            PlayerPrefs.Save();
        }
    }
}
