using UnityEngine;

namespace Tutorial
{
    /// <summary>
    /// Holds the navigation arrow that the driving missions switch on and off.
    /// </summary>
    public class ArrowNavigationParent : MonoBehaviour
    {
        public static ArrowNavigationParent instance;
        public GameObject Arrow;

        void Awake()
        {
            instance = this;
        }
    }
}
