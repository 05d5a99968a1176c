// Stand-in for PathologicalGames PrefabPool: the instances of one prefab in a SpawnPool, spawned and
// despawned, with the preload, limit and culling options.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    public class PrefabPool
    {
        public Transform prefab;
        internal GameObject prefabGO;

        /// <summary>Instances made (and despawned) when the pool is created.</summary>
        public int preloadAmount = 1;

        /// <summary>With limitInstances, no more than limitAmount instances are made.</summary>
        public bool limitInstances = false;
        public int limitAmount = 100;

        /// <summary>With cullDespawned, despawned instances above cullAbove are destroyed, cullMaxPerPass
        /// every cullDelay seconds.</summary>
        public bool cullDespawned = false;
        public int cullAbove = 50;
        public int cullDelay = 60;
        public int cullMaxPerPass = 5;

        public SpawnPool spawnPool;

        internal readonly List<Transform> _spawned = new List<Transform>();
        internal readonly List<Transform> _despawned = new List<Transform>();
        bool cullingActive = false;

        public PrefabPool(Transform prefab)
        {
            this.prefab = prefab;
            prefabGO = prefab.gameObject;
        }

        public List<Transform> spawned { get { return new List<Transform>(_spawned); } }
        public List<Transform> despawned { get { return new List<Transform>(_despawned); } }
        public int totalCount { get { return _spawned.Count + _despawned.Count; } }

        internal void PreloadInstances()
        {
            if (limitInstances && preloadAmount > limitAmount) preloadAmount = limitAmount;
            while (totalCount < preloadAmount)
            {
                Transform inst = SpawnNew(Vector3.zero, Quaternion.identity);
                DespawnInstance(inst, false);
            }
        }

        /// <summary>The first despawned instance, placed and activated, or a new one.</summary>
        internal Transform SpawnInstance(Vector3 pos, Quaternion rot)
        {
            if (_despawned.Count == 0) return SpawnNew(pos, rot);
            Transform inst = _despawned[0];
            _despawned.RemoveAt(0);
            _spawned.Add(inst);
            inst.position = pos;
            inst.rotation = rot;
            inst.gameObject.SetActive(true);
            return inst;
        }

        /// <summary>A new instance, numbered after the pool's count; null at the limit.</summary>
        Transform SpawnNew(Vector3 pos, Quaternion rot)
        {
            // At the limit this stub always gives null; PoolManager's PrefabPool can instead reuse
            // its oldest spawned instance when its limitFIFO option is on.
            if (limitInstances && totalCount >= limitAmount) return null;
            if (pos == Vector3.zero) pos = spawnPool.group.position;
            if (rot == Quaternion.identity) rot = spawnPool.group.rotation;
            Transform inst = (Transform)Object.Instantiate(prefab, pos, rot);
            inst.name += (totalCount + 1).ToString("#000");
            if (!spawnPool.dontReparent) inst.parent = spawnPool.group;
            _spawned.Add(inst);
            return inst;
        }

        internal bool DespawnInstance(Transform xform, bool sendEventMessage)
        {
            _spawned.Remove(xform);
            _despawned.Add(xform);
            if (sendEventMessage)
                xform.gameObject.BroadcastMessage("OnDespawned", spawnPool, SendMessageOptions.DontRequireReceiver);
            if (!spawnPool.dontReparent) xform.parent = spawnPool.group;
            xform.gameObject.SetActive(false);
            if (!cullingActive && cullDespawned && totalCount > cullAbove)
            {
                cullingActive = true;
                spawnPool.StartCoroutine(CullDespawned());
            }
            return true;
        }

        IEnumerator CullDespawned()
        {
            yield return new WaitForSeconds(cullDelay);
            while (totalCount > cullAbove)
            {
                for (int i = 0; i < cullMaxPerPass; i++)
                {
                    if (totalCount <= cullAbove) break;
                    if (_despawned.Count > 0)
                    {
                        Transform inst = _despawned[0];
                        _despawned.RemoveAt(0);
                        Object.Destroy(inst.gameObject);
                    }
                }
                yield return new WaitForSeconds(cullDelay);
            }
            cullingActive = false;
        }
    }
}
