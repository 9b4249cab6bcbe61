using UnityEngine;

/// <summary>
/// A value that runs from one vector to another over a time, after a delay, then removes itself.
/// An Abstract motion moves nothing: its owner reads Value.
/// </summary>
public class Motion : MonoBehaviour
{
    public enum MotionType
    {
        Abstract
    }

    public enum BehaviourType
    {
        FromTo
    }

    public enum FunctionType
    {
        SquareRoot
    }

    public delegate void MotionEventHandler(Motion motion);
    public event MotionEventHandler OnMotionEnd;

    public Vector3 Value { get; private set; }

    private float time;
    private float delay;
    private float elapsed;
    private Vector3 from;
    private Vector3 to;

    public static Motion AddMotion(GameObject target, MotionType motionType, BehaviourType behaviourType, FunctionType functionType,
        float time, float delay, Vector3 from, Vector3 to)
    {
        Motion motion = target.AddComponent<Motion>();
        motion.time = time;
        motion.delay = delay;
        motion.from = from;
        motion.to = to;
        motion.Value = from;
        return motion;
    }

    private void Update()
    {
        elapsed += Time.deltaTime;

        // Progress runs from 0 to 1 over time after the delay; the square root starts fast and
        // slows down towards the end.
        float progress = Mathf.Clamp01((elapsed - delay) / time);
        Value = from + (to - from) * Mathf.Sqrt(progress);

        if (progress >= 1)
        {
            if (OnMotionEnd != null)
            {
                OnMotionEnd(this);
            }

            Destroy(this);
        }
    }
}
