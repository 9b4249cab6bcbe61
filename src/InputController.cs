using UnityEngine;

/// <summary>
/// Tells the menus whether the current touch has been taken as a swipe.
/// </summary>
public class InputController : MonoBehaviour
{
    /// <summary>
    /// Distance, in pixels, past which a moving touch is a swipe.
    /// </summary>
    private const float SwipeDistance = 20;

    public static InputController Instance { get; private set; }

    /// <summary>
    /// True from the moment the current touch moved past SwipeDistance; false again from a new touch.
    /// </summary>
    public bool IsTouchHandled { get; private set; }

    private Vector2 touchStartPosition;

    private void Awake()
    {
        Instance = this;
    }

    private void Update()
    {
        if (Input.touchCount == 0)
        {
            return;
        }

        Touch touch = Input.touches[0];

        if (touch.phase == TouchPhase.Began)
        {
            IsTouchHandled = false;
            touchStartPosition = touch.position;
        }
        else if ((touch.position - touchStartPosition).magnitude > SwipeDistance)
        {
            IsTouchHandled = true;
        }
    }
}
