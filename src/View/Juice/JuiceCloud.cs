using UnityEngine;

namespace GalraLio.MyGym.View.Juice
{
    /// <summary>
    /// The place over the juice bar where the cloud of ready juices stands (one per scene).
    /// </summary>
    public class JuiceCloud : MonoBehaviour
    {
        public static JuiceCloud instance { get; private set; }

        protected void Awake()
        {
            instance = this;
        }

        protected void OnDestroy()
        {
            if (instance == this)
                instance = null;
        }
    }
}
