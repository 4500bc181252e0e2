/*
 * Every frame, including in edit mode, sets the particle start size to the length of the object's
 * world scale vector; for example, a scale of (1,1,1) gives about 1.73.
 */
using UnityEngine;

[ExecuteInEditMode]
public class PaticleSystemScaler : MonoBehaviour
{

    void Update()
    {
        this.GetComponent<ParticleSystem>().startSize = this.transform.lossyScale.magnitude;
    }
}
