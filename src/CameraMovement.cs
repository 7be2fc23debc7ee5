/*
 * Moves the camera each frame, easing it toward the character or, while the character is inside a
 * camera zone, toward that zone's preview camera. Zones register through the static
 * EnterCameraZone and ExitCameraZone, which reach the instance stored in Awake, so that Awake must
 * run before any zone trigger fires. Start reads the Character and TheFear singletons and the
 * character's PlayerRope, then places the camera above the character at z -5 with the minimum
 * field of view. The coroutines ease the field of view or only the x position over time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CameraMovement : MonoBehaviour
{
    const float ZOOM_DIF = 0.001f;
    const float COROUTINE_RUN_TIME = 0.25f;

    [SerializeField] private float _maxFov = 80.0f;
    [SerializeField] private float _minFov = 60.0f;

    [SerializeField] private float _moveSpeed = 10.0f;
    [SerializeField] private float _swingSpeed = 1.0f;

    [SerializeField] private float _offsetYPosition = 3.0f;

    /// <summary>
    /// Zones the character is inside, in entry order; the last one added drives the camera, and
    /// EnterCameraZone keeps duplicates out.
    /// </summary>
    List<CameraZone> _cameraZones;

    Transform _character;
    Transform _theFear;

    PlayerRope _rope;

    /// <summary>
    /// Set in Awake; the static zone methods go through it, so zones reach whichever instance woke
    /// last.
    /// </summary>
    static CameraMovement _instance;

    float _distance;

    float _minX, _gotoX;
    float _gotoFov;
    void Awake()
    {
        _instance = this;

        _cameraZones = new List<CameraZone>();
    }

    void Start()
    {
        _character = Character.Instance.transform;
        _theFear = TheFear.Instance.transform;

        _rope = _character.GetComponent<PlayerRope>();

        transform.position = new Vector3(_character.position.x, _character.position.y + _offsetYPosition, -5.0f);
        camera.fieldOfView = _minFov;
    }

    void LateUpdate()
    {
        if(_cameraZones.Count > 0)
        {
            // Lerp factor is deltaTime times _moveSpeed: at 60 fps with speed 10 the camera covers
            // about a sixth of the remaining gap per frame.
            transform.position = Vector3.Lerp(transform.position, _cameraZones[_cameraZones.Count - 1].preview.transform.position, Time.deltaTime * _moveSpeed);
        }
        else
        {
            if(_rope.IsInUse)
            {
                // While swinging on the rope the camera follows with the slower _swingSpeed and a
                // fixed 3 unit height, keeping its own z.
                transform.position = Vector3.Lerp(transform.position, new Vector3(_character.position.x, _character.position.y + 3.0f, transform.position.z), Time.deltaTime * _swingSpeed);
            }
            else
            {
                transform.position = Vector3.Lerp(transform.position, new Vector3(_character.position.x, _character.position.y + _offsetYPosition, transform.position.z), Time.deltaTime * _moveSpeed);
            }
        }
    }

    public float Distance
    {
        get { return _distance; }
    }

    /// <summary>
    /// Eases the field of view toward fov by a deltaTime fraction per frame; it stops within
    /// ZOOM_DIF of the target or once it reaches either bound, where it is clamped, so a target
    /// outside 60..80 ends at the bound.
    /// </summary>
    IEnumerator ZoomCamera(float fov)
    {
        float dif = Mathf.Abs(camera.fieldOfView - fov);
        while (dif > ZOOM_DIF)
        {
            camera.fieldOfView = Mathf.Lerp(camera.fieldOfView, fov, Time.deltaTime);
            dif = Mathf.Abs(camera.fieldOfView - fov);

            if (camera.fieldOfView >= _maxFov)
            {
                camera.fieldOfView = _maxFov;
                dif = 0.0f;
            }
            else if (camera.fieldOfView <= _minFov)
            {
                camera.fieldOfView = _minFov;
                dif = 0.0f;
            }
                
            yield return null;
        }
    }

    /// <summary>
    /// For COROUTINE_RUN_TIME seconds (0.25) eases only the camera's x toward the character's x.
    /// </summary>
    IEnumerator MoveToPlayer()
    {
        float elapsedTime = 0.0f;
        while (elapsedTime < COROUTINE_RUN_TIME)
        {
            transform.position = Vector3.Lerp(transform.position, new Vector3(_character.transform.position.x, transform.position.y, transform.position.z), Time.deltaTime);
            elapsedTime += Time.deltaTime;
            yield return null;
        }
    }

    IEnumerator MoveToDistance()
    {
        float elapsedTime = 0.0f;
        Debug.Log("move to distance");
        while (elapsedTime < COROUTINE_RUN_TIME)
        {
            // Recomputed each frame as the leftmost of the character and TheFear, so the camera x
            // aims at that point plus _distance.
            _minX = Mathf.Min(_character.position.x, _theFear.position.x);
            transform.position = Vector3.Lerp(transform.position, new Vector3(_minX + _distance, transform.position.y, transform.position.z), Time.deltaTime);
            elapsedTime += Time.deltaTime;
            yield return null;
        }
    }

    public static void EnterCameraZone(CameraZone zone)
    {
        // A zone entered twice is listed once, so one exit removes it.
        if(!(_instance._cameraZones.Contains(zone)))
        {
            _instance._cameraZones.Add(zone);
        }
    }

    public static void ExitCameraZone(CameraZone zone)
    {
        if(_instance._cameraZones.Contains(zone))
        {
            // Removal works from any position, so the camera falls back to the previously entered
            // zone or to following the character.
            _instance._cameraZones.Remove(zone);
        }
    }
}
