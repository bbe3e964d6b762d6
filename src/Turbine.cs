/*
 * An engine target that, when its own task is activated or deactivated, shows or hides a wind
 * object and starts or stops its 3D turbine audio.
 */
using UnityEngine;

public class Turbine : EngineTarget
{
    [SerializeField]
    private GameObject wind;
    [SerializeField]
    private AudioSource turbine3D;

    protected override void Start()
    {
        // Wind is hidden before the base Start runs, so the turbine begins in the off state.
        wind.SetActive(false);
        base.Start();
    }

    protected override void ActivateTask(GameObject obj, bool activate = true)
    {
        // Activations for other objects are ignored, so only this turbine's own task changes its
        // wind and sound.
        if (obj != gameObject)
            return;

        base.ActivateTask(obj, activate);

        wind.SetActive(activate);
        if (activate)
            turbine3D.Play();
        else
            turbine3D.Stop();
    }
}
