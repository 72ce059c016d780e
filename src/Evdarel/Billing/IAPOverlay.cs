/*
 * Empty Unity component that declares no members of its own.
 */
using Evdarel.Billing.StoreAdapters;
using UnityEngine;
using UnityEngine.UI;

namespace Evdarel.Billing {
	public class IAPOverlay : MonoBehaviour {
	}
}
