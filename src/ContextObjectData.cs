/*
 * Marks an object that takes part in context actions (a knife, a cutting board); the context
 * strategy controller picks the action from the two objects.
 */
using UnityEngine;

public class ContextObjectData : MonoBehaviour
{
}
