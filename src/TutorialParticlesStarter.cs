/*
 * Plays a set of particle objects for a limited time. PlayEffect activates them all and starts a
 * timer; after AutoStopTime seconds, emission is turned off on each object's ParticleSystem when
 * needStop is set, and onStopEmission is called either way.
 */
using System;
using System.Collections;
using UnityEngine;

public class TutorialParticlesStarter : MonoBehaviour
{
	public void PlayEffect()
    {
        StartCoroutine(AutoStop());

        foreach (GameObject sys in particleSystems)
            sys.SetActive(true);
    }

    public GameObject[] particleSystems;
    public float AutoStopTime = 1;
    public Action onStopEmission;
    public bool needStop = true;

    IEnumerator AutoStop()
    {
        yield return new WaitForSeconds(AutoStopTime);
        if (needStop)
        {
            foreach (GameObject sys in particleSystems)
            {
                ParticleSystem part = sys.GetComponent<ParticleSystem>();
                var main = part.emission;
                main.enabled = false;
            }
        }

        if (onStopEmission != null)
            onStopEmission();
    }
}
