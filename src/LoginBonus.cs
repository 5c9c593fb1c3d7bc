/*
 * A component with no fields or methods.
 */
using UnityEngine;

public class LoginBonus : MonoBehaviour {

}
