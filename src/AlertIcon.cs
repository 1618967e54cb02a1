/*
 * An empty marker component; the code that uses it shows or hides the alert's object.
 */
using UnityEngine;

public class AlertIcon : MonoBehaviour
{
}
