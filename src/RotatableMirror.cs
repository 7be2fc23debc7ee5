/*
 * A PlayerInteractionDistance for mirrors that adds no members of its own.
 */
using UnityEngine;

public class RotatableMirror : PlayerInteractionDistance
{
}
