/*
 * A component whose Start is empty; it holds no state.
 */
using UnityEngine;
using Soomla.Store;

public class IAPManager : MonoBehaviour {

	void Start () {

	}
}
