/// <summary>
/// Raises OnMotionsEnd once every motion added to it has run its time.
/// </summary>
public class MotionsCollection
{
    public delegate void MotionsEventHandler();
    public event MotionsEventHandler OnMotionsEnd;

    private int runningMotions;

    public void AddMotion(Motion motion)
    {
        runningMotions++;

        motion.OnMotionEnd += delegate
        {
            runningMotions--;

            if (runningMotions == 0 && OnMotionsEnd != null)
            {
                OnMotionsEnd();
            }
        };
    }
}
