/*
 * Unity component that clears its container's registrations when its GameObject is destroyed.
 */
using UnityEngine;

namespace dependency
{
    public class DependencyUnloader : MonoBehaviour
    {
        public DependencyInjection toUnload;

        private void OnDestroy()
        {
            if (toUnload != null) 
                toUnload.Clear();
        }
    }
}
