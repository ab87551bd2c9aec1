/*
 * Declares an empty component type that LookyLoo looks up on its GameObject.
 */
using UnityEngine;

public class LookyTurn : MonoBehaviour
{
}
