// Stand-in for the Chartboost plug-in's ShowChartbooost script: empty; GameController only holds a
// field of this type.
using UnityEngine;

public class ShowChartbooost : MonoBehaviour
{
}
