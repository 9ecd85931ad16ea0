/*
 * Concrete environment that adds nothing to AbstractGameEnvironment's spawn point.
 */
using UnityEngine;

public class SimpleGameEnvironment : AbstractGameEnvironment
{
}
