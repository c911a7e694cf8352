/*
 * Lists spawned components in spawn order; Spawn always creates a new instance, and DespawnAll
 * just empties the list.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BeastBreaker
{
    public class PrefabPool : MonoBehaviour
    {
        public List<MonoBehaviour> active = new List<MonoBehaviour>();

        public T Spawn<T>() where T : MonoBehaviour, new()
        {
            T instance = new T();
            active.Add(instance);
            return instance;
        }

        public void DespawnAll()
        {
            active.Clear();
        }
    }
}
