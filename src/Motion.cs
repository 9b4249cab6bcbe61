using UnityEngine;

/// <summary>
/// A motion of the given kind that runs over a time, after a delay, then raises OnMotionEnd and
/// removes itself.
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

    private float time;
    private float delay;
    private float elapsed;

    public static Motion AddMotion(GameObject target, MotionType motionType, BehaviourType behaviourType, FunctionType functionType,
        float time, float delay, Vector3 from, Vector3 to)
    {
        Motion motion = target.AddComponent<Motion>();
        motion.time = time;
        motion.delay = delay;
        return motion;
    }

    private void Update()
    {
        elapsed += Time.deltaTime;

        if (elapsed >= delay + time)
        {
            if (OnMotionEnd != null)
            {
                OnMotionEnd(this);
            }

            Destroy(this);
        }
    }
}
