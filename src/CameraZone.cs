/*
 * Trigger volume that, while the character is inside, makes the camera glide to its preview camera
 * through CameraMovement's zone list. The preview camera is switched off in Awake, so only its
 * transform is used; gizmos draw the volume and a line to the preview.
 */
using UnityEngine;

public class CameraZone : MonoBehaviour
{
    public Camera preview;

    void Awake()
    {
        preview.gameObject.SetActive(false);
    }

    void Activate()
    {
        CameraMovement.EnterCameraZone(this);
    }

    void Deactivate()
    {
        CameraMovement.ExitCameraZone(this);
    }

    void OnTriggerEnter(Collider c)
    {
        if (c.gameObject == Character.Instance.gameObject)
            Activate();
    }

    void OnTriggerExit(Collider c)
    {
        if (c.gameObject == Character.Instance.gameObject)
            Deactivate();
    }

    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.cyan;
        Gizmos.DrawLine(transform.position, preview.transform.position);
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.cyan;
        Gizmos.DrawWireCube(transform.position, transform.localScale);
    }
}
