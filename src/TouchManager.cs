/*
 * _pressed and _holding follow one press of mouse button 0 from its down frame to its up frame.
 * Once a press lasts _holdTime seconds it becomes a hold: OnTapAndHoldStart fires once,
 * OnTapAndHold fires on every held frame, and the release goes to HoldEnd instead of Tap. Tap and
 * HoldEnd both walk HitsUnder nearest first and stop at the first hit that is not a trigger.
 * FindInParents lets a child collider reach a component on any ancestor. ScreenToWorld and
 * HitsUnder both use Camera.main.
 */
using UnityEngine;
using System.Linq;

/// <summary>
/// Turns the finger (mouse) into taps and holds. A tap is offered to the soft back button, then to
/// the object under it (touchables, menu buttons, the rope); what nobody takes raises OnTap. All
/// events carry the world point at z = 0 under the finger.
/// </summary>
public class TouchManager : MonoBehaviour
{
    public static SoftBackButton softBackButton;

    [SerializeField] private float _holdTime = 0.2f;

    public event System.Action<Vector3> OnTap;
    public event System.Action<Vector3> OnTapAndHoldStart;
    public event System.Action<Vector3> OnTapAndHold;
    public event System.Action<Vector3> OnTapAndHoldEnd;

    private bool _pressed;
    private bool _holding;
    private float _pressStartTime;

    private static TouchManager _instance;
    public static TouchManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(TouchManager)) as TouchManager;
            }
            return _instance;
        }
    }

    public static Vector3 ScreenToWorld(Vector3 screenPosition)
    {
        Ray ray = Camera.main.ScreenPointToRay(screenPosition);
        // Moves along the ray to the plane z = 0: with origin z = -10 and direction z = 1 the
        // point is origin + 10 * direction; Z(0) then sets z to exactly 0.
        return (ray.origin - ray.direction * (ray.origin.z / ray.direction.z)).Z(0);
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            _pressed = true;
            _holding = false;
            _pressStartTime = Time.time;
        }

        // A press only begins on a down frame; until then Update does nothing.
        if (!_pressed)
        {
            return;
        }

        Vector3 screenPosition = Input.mousePosition;
        Vector3 worldPosition = ScreenToWorld(screenPosition);

        // Release is checked before the hold test, so a press released on the very frame it
        // reaches _holdTime still counts as a tap.
        if (Input.GetMouseButtonUp(0))
        {
            _pressed = false;
            if (_holding)
            {
                HoldEnd(screenPosition, worldPosition);
            }
            else
            {
                Tap(screenPosition, worldPosition);
            }
        }
        else if (Input.GetMouseButton(0) && Time.time - _pressStartTime >= _holdTime)
        {
            if (!_holding)
            {
                _holding = true;
                if (OnTapAndHoldStart != null) OnTapAndHoldStart(worldPosition);
            }
            if (OnTapAndHold != null) OnTapAndHold(worldPosition);
        }
    }

    private void Tap(Vector3 screenPosition, Vector3 worldPosition)
    {
        // The back button is tested in screen coordinates before any raycast, so it wins over
        // whatever lies under it.
        if (softBackButton != null && softBackButton.screenBounds.Contains(screenPosition))
        {
            softBackButton.Click();
            return;
        }

        // Triggers don't stop the tap: it goes on to the first solid object behind them.
        foreach (RaycastHit hit in HitsUnder(screenPosition))
        {
            if (TapObject(hit, worldPosition))
            {
                return;
            }
            if (!hit.collider.isTrigger)
            {
                break;
            }
        }

        if (OnTap != null) OnTap(worldPosition);
    }

    /// <summary>
    /// Returns true when something used the tap, trying in order a Touchable that accepts it, any
    /// TouchableEvents (which always takes it), then, for solid hits only and while a Character
    /// exists, releasing the rope from this object, then preparing a rope shot unless the object
    /// has a NonStickableSurface.
    /// </summary>
    private bool TapObject(RaycastHit hit, Vector3 worldPosition)
    {
        GameObject hitObject = hit.collider.gameObject;

        Touchable touchable = FindInParents<Touchable>(hitObject.transform);
        if (touchable != null && touchable.OnTap(worldPosition))
        {
            return true;
        }

        TouchableEvents touchableEvents = FindInParents<TouchableEvents>(hitObject.transform);
        if (touchableEvents != null)
        {
            touchableEvents.RaiseTap();
            return true;
        }

        if (hit.collider.isTrigger || Character.Instance == null)
        {
            return false;
        }

        if (Character.Instance.Rope.TryReleaseRopeOnTap(hitObject))
        {
            return true;
        }

        return hitObject.GetComponent<NonStickableSurface>() == null && Character.Instance.Rope.PrepareShot(hitObject, hit.point);
    }

    private void HoldEnd(Vector3 screenPosition, Vector3 worldPosition)
    {
        foreach (RaycastHit hit in HitsUnder(screenPosition))
        {
            // A hold end reaches only TouchableEvents; OnTapAndHoldEnd below fires whether a
            // button got it or not.
            TouchableEvents touchableEvents = FindInParents<TouchableEvents>(hit.collider.transform);
            if (touchableEvents != null)
            {
                touchableEvents.RaiseTapAndHoldEnd();
                break;
            }
            if (!hit.collider.isTrigger)
            {
                break;
            }
        }

        if (OnTapAndHoldEnd != null) OnTapAndHoldEnd(worldPosition);
    }

    /// <summary>
    /// Nearest first, without the boy and his rope, so a tap on him doesn't shoot at himself.
    /// </summary>
    private RaycastHit[] HitsUnder(Vector3 screenPosition)
    {
        Ray ray = Camera.main.ScreenPointToRay(screenPosition);
        // RaycastAll gives its hits in no set order, hence the sort; the filter drops colliders
        // carrying a RopeCollider and those with a Character on them or on an ancestor.
        return Physics.RaycastAll(ray.origin, ray.direction, Mathf.Infinity)
            .Where(hit => hit.collider.GetComponent<RopeCollider>() == null && FindInParents<Character>(hit.collider.transform) == null)
            .OrderBy(hit => hit.distance)
            .ToArray();
    }

    /// <summary>
    /// Checks t, then each parent up to the root, and returns the first match or null.
    /// </summary>
    private static T FindInParents<T>(Transform t) where T : Component
    {
        while (t != null)
        {
            T component = t.GetComponent<T>();
            if (component != null)
            {
                return component;
            }
            t = t.parent;
        }
        return null;
    }
}
