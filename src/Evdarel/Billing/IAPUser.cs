/*
 * Empty Unity component that declares no members of its own.
 */
using Evdarel.Billing;
using UnityEngine;

namespace Evdarel.Billing {

	public class IAPUser : MonoBehaviour {
	}

}
