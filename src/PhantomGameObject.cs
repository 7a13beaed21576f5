/*
 * A PlayerGameObject subtype that adds no behaviour of its own.
 */
using UnityEngine;

public class PhantomGameObject : PlayerGameObject
{
}
