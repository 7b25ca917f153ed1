/*
 * Declares an empty PropertyAttribute that can mark serialized fields.
 */
using UnityEngine;

public class ReadOnlyAttribute : PropertyAttribute
{

}
