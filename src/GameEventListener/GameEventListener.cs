/*
 * Lets one component listen to several GameEvent assets at once. Each Listener pairs an event with
 * a UnityEvent response. OnEnable registers every pair that has an event assigned, and OnDisable
 * unregisters them.
 */
using UnityEngine;
using UnityEngine.Events;

namespace GameEventListener
{
    [System.Serializable]
    public struct Listener
    {
        // Evento do SO a ser escutado.
        public GameEvent Event;
        
        // Resposta a ser invocada no OnEventRised()
        public UnityEvent Response;

        private Listener(GameEvent gameEvent, UnityEvent unityEvent)
        {
            Event = gameEvent;
            Response = unityEvent;
        }

        /// <summary>
        /// Runs every handler wired to Response in the inspector or added at runtime.
        /// </summary>
        public void OnEventRised()
        {
            Response.Invoke();
        }
    }

    [System.Serializable]
    public class GameEventListener : MonoBehaviour {
        
        // array de listeners para suportar mais do que um evento. 
        [SerializeField] private Listener[] listeners;
        
        void OnEnable () {
            for(var i = 0; i < listeners.Length; i++) {
                // Entries with no event assigned are skipped here and in OnDisable, so both loops
                // handle the same set.
                if(listeners[i].Event != null) {
                    listeners[i].Event.RegisterListener(listeners[i]);
                }
            }
        }
        
        void OnDisable() {
            for(var i = 0; i < listeners.Length; i++) {
                if(listeners[i].Event != null) {
                    listeners[i].Event.UnregisterListener(listeners[i]);
                }
            }
        }
    }
}
