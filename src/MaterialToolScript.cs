/*
 * Coroutine helper, run through StartCoroutine, that waits the given seconds and then swaps the
 * object's renderer sharedMaterial.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MaterialToolScript
{
    public static IEnumerator FadeOutToAssignedMaterial(GameObject gameobject, Material material, float delay)
    {
        yield return new WaitForSeconds(delay);
        gameobject.GetComponent<Renderer>().sharedMaterial = material;
    }

}
