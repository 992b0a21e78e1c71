/*
 * Extension methods that move a Transform onto a target's pose or onto a given point. MissionAI
 * uses the world version to place the car at its start and the excavator at its dig spot.
 */
using UnityEngine;

public static class Reposition
{
   public static void RepositionAndRotateWorld(this Transform currentTransform,Transform Target)
    {
        // Copies the world position and rotation, so the result does not depend on either object's
        // parent.
        currentTransform.position = Target.position;
        currentTransform.rotation = Target.rotation;
    }
    public static void RepositionAndRotateLocal(this Transform currentTransform, Transform Target)
    {
        currentTransform.localPosition = Target.position;
        currentTransform.localRotation = Target.rotation;
    }
    public static void RepositionWorld(this Transform currentTransform, Vector3  position)
    {
        currentTransform.position = position;
    }
    public static void RepositionLocal(this Transform currentTransform, Vector3 position)
    {
        currentTransform.localPosition = position;
    }
}
