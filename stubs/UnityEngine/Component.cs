// Stand-in for the Unity engine's Component and Behaviour: parts of a GameObject; a Behaviour can
// be switched on and off, which sends OnEnable and OnDisable while its object is active.
namespace UnityEngine
{
    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public Renderer renderer
        {
            get { return GetComponent<Renderer>(); }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T[] GetComponents<T>()
        {
            return gameObject.GetComponents<T>();
        }
    }

    public class Behaviour : Component
    {
        private bool isEnabled = true;

        // Lifecycle state kept by Engine: Awake sent, OnEnable sent (and no OnDisable since),
        // Start sent.
        internal bool awakened;
        internal bool live;
        internal bool started;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value)
                    return;
                isEnabled = value;
                Engine.Sync(this);
            }
        }
    }
}
