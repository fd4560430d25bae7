/*
 * Pools instances of traffic sub-part prefabs, with one Pool per prototype found through
 * name2pool. GetInstance returns an entry right away but queues unloaded ones; each frame Update
 * loads up to loadPerFrame of them, lending the object of a free loaded entry from the same pool
 * when one exists and instantiating the prototype otherwise. Each Pool keeps its in-use entries
 * below index used and its free ones above it, swapping on release so both ranges stay contiguous.
 * Instance creates the singleton lazily, and Awake pre-warms the preCache counts.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class TrafficPool : MonoBehaviour {
	static TrafficPool instance;
	public bool disableFlares = false;
	public List<PreCache> preCache = new List<PreCache>();
	
	/// <summary>
	/// Static, so one limit covers every pool and every TrafficPool object.
	/// </summary>
	public static int loadPerFrame = 1;
	Queue<LoadInfo> toLoad = new Queue<LoadInfo>();

	List<Pool> pools = new List<Pool>();
	/// <summary>
	/// Maps each prototype to its pool's position in pools.
	/// </summary>
	Dictionary<TrafficAgentSubPart, int> name2pool = new Dictionary<TrafficAgentSubPart, int>();

	public static bool Exist { get { return instance != null;} }
	public static TrafficPool Instance		  { get {
		if (instance == null)
		{
			instance = new GameObject("__TrafficPool").AddComponent<TrafficPool>();
		}
		return instance;
		} }

	void OnDisable()
	{
		IsActive = false;
	}

	void OnDestroy()
	{
		Clear();
		if(instance == this)
			instance = null;
	}

	[Serializable]
	public class PreCache
	{
		public TrafficAgentSubPart subPart;
		public int instaciesNum = 0;
	}
		
	void Awake()
	{
		if(instance == null)
			instance = this;

		// Getting instaciesNum entries per sub-part grows each pool with entries that are all in
		// use. The loop below loads them all synchronously, and FreePrecache releases them at the
		// end of the frame so they remain as loaded free entries.
		List<Pool.Instance> temporalyCached = new List<Pool.Instance>();
		foreach(PreCache pre in preCache)
		{
			if(pre.subPart)
			{
				for(int i = 0; i < pre.instaciesNum; i++) {
					temporalyCached.Add(instance.GetInstance(pre.subPart));
				}
			}
		}

		while(instance.LoadOnce());

		if(temporalyCached.Count > 0) {
			StartCoroutine(FreePrecache(temporalyCached));
		}

		IsActive = true;
	}

	IEnumerator FreePrecache(List<Pool.Instance> items)
	{
		yield return new WaitForEndOfFrame();
		foreach(var it in items) {
			instance.ReleaseInstance(it);
		}		
	}

	/// <summary>
	/// Only an entry that has an object returns to the free range. Detach parents it under the pool
	/// object and deactivates it; an entry still waiting to load stays counted as in use.
	/// </summary>
	public void ReleaseInstance(Pool.Instance inst)
	{
		if(inst.Detach()) {			
			pools[inst.Type].OnFree(inst);
		}
	}

	/// <summary>
	/// An unknown prototype gets a new pool. A reused free entry is already loaded and is returned
	/// as is; a new entry is queued, and its object appears under the parent given to AttachTo once
	/// it loads.
	/// </summary>
	public Pool.Instance GetInstance(TrafficAgentSubPart subPart)
	{
		int poolIdx;
		if(!name2pool.TryGetValue(subPart, out poolIdx))
		{
			poolIdx = pools.Count;
			name2pool[subPart] = poolIdx;
			pools.Add(new Pool(poolIdx));
		}

		var inst = pools[poolIdx].Get();
		if(!inst.Loaded) {
			toLoad.Enqueue(new LoadInfo { inst = inst, instProto = subPart });
		}

		return inst;
	}

	void Update()
	{
		// Stops early when the queue empties.
		for(int i = loadPerFrame; i > 0 && LoadOnce(); --i) {}
	}


	/// <summary>
	/// Returns false only when the queue is empty. A queued entry first takes the object of a free
	/// entry in its pool; otherwise the prototype is instantiated, with
	/// PrefabLink.ForcedDisabledRefs set to disableFlares just for that call.
	/// </summary>
	public bool LoadOnce()
	{
		if(toLoad.Count == 0) {
			return false;
		}

		var loadInfo = toLoad.Dequeue();

		int poolIdx;
		if(name2pool.TryGetValue(loadInfo.instProto, out poolIdx))
		{
			if(pools[poolIdx].ReplaceAsFree(loadInfo.inst))
			{
				return true;
			}
		}

		var prototype = loadInfo.instProto;
		if(prototype != null) {
			PrefabLink.ForcedDisabledRefs = disableFlares;
			var newInst = GameObject.Instantiate(prototype.gameObject);
			PrefabLink.ForcedDisabledRefs = false;
			loadInfo.inst.LoadComplete(newInst);
		}

		return true;
	}

	void Clear()
	{
		foreach(var pool in pools)
			pool.Clear();
		pools.Clear();
	}

	public bool IsActive { get; private set; }

    public class Pool
	{
		int used = 0;
		List<Instance> instancies = new List<Instance>();
		int typeIdx;

		public Pool(int typeIdx) {
			this.typeIdx = typeIdx;
		}

		public void Clear()
		{
			instancies.Clear();
		}

		/// <summary>
		/// Reuses the first free entry at index used, or appends a new unloaded entry when none is
		/// free.
		/// </summary>
		public Instance Get()
		{
			if(used == instancies.Count) {
				instancies.Add(new Instance(typeIdx, used));
			}

			return instancies[used++];
		}

		public Instance GetFree()
		{
			if(used == instancies.Count) {
				return null;
			}
				
			return instancies[used++];
		}

		internal bool ReplaceAsFree(Instance inst)
		{
			// Works only while a free entry exists. inst then takes over the sub-part of the entry
			// at index used, and that entry is dropped.
			if(used == instancies.Count) {
				return false;
			}

			var old = instancies[used];
			// Moves the last entry, which is free, into the vacated slot and fixes its index. With
			// Count 5 and used 3, entry 4 moves to slot 3 and Count becomes 4.
			instancies[used] = instancies[instancies.Count-1];
			instancies[used].Item = used;
			instancies.RemoveAt(instancies.Count-1);

			inst.Data = old.Data;

			return true;
		}

		public void OnFree(Instance inst)
		{
			// An index at or above used is already free.
			if(inst.Item >= used)
			{
				Debug.LogError("OnFree called to free instance.");
				return;
			}

			var item = inst.Item;
			// Swaps the freed entry with the last in-use one. With used 4, freeing item 1 moves
			// entry 3 into slot 1 and inst into slot 3, and used becomes 3, so inst is the first
			// free entry.
			if(item != used-1)
			{
				instancies[item] = instancies[used-1];
				instancies[used-1] = inst;
				inst.Item = used - 1;
				instancies[item].Item = item;
			}

			used--;
		}

		public int Size { get{ return instancies.Count;} }
		
		public class Instance
		{
			int _typeIdx, _itemIdx;

			Transform _parent;
			TrafficAgentSubPart _sub;
			bool _loaded = false;

			public Instance(int typeIdx, int itemIdx)
			{
				_typeIdx = typeIdx;
				_itemIdx = itemIdx;
			}

			/// <summary>
			/// Stores the parent even before loading, so that UpdateSub can apply it later.
			/// </summary>
			public void AttachTo(Transform parent)
			{
				_parent = parent;
				if(_sub) {
					_sub.transform.parent = _parent;
					_sub.gameObject.SetActive(true);
					ResetLocalTransform(_sub.transform);
				}
			}

			public bool Detach(bool toNull = false)
			{
				if(!_sub) {
					return false;
				}

				_sub.transform.parent = toNull ? null : TrafficPool.Instance.gameObject.transform;
				_sub.gameObject.SetActive(false);

				return true;
			}

			void ResetLocalTransform(Transform transform)
			{
				transform.localRotation = Quaternion.identity;
				transform.localPosition = Vector3.zero;
				transform.localScale = Vector3.one;
			}

			/// <summary>
			/// Applies cubemaps on every MaterialSetuper in the new object, inactive children
			/// included, then parents or parks it.
			/// </summary>
			internal void LoadComplete(GameObject obj)
			{
				_loaded = true;
				_sub = obj.GetComponent<TrafficAgentSubPart>();

				var matSetter = _sub.GetComponentsInChildren<MaterialSetuper>(true);
				foreach(var setter in matSetter)
					setter.ApplyCubemapsForAllMaterials();

				UpdateSub();
			}

			void UpdateSub()
			{
				if(!_parent)
				{
					// Without a parent, the object is moved 1000 units down and deactivated.
					_sub.transform.position = Vector3.up * (-1000);
					_sub.gameObject.SetActive(false);
				}
				else {
					_sub.transform.parent = _parent;
					_sub.gameObject.SetActive(true);
					ResetLocalTransform(_sub.transform);
				}
			}

			public TrafficAgentSubPart Data {
				get {return _sub;}
				// Set by ReplaceAsFree when this entry takes a free entry's object; marks the
				// entry loaded and applies its parent.
				internal set {
					_sub = value;
					_loaded = true;
					UpdateSub();
				}
			}

			public bool Loaded { get{return _loaded;}}
			internal int Item { get {return _itemIdx;} set {_itemIdx = value;} }
			internal int Type { get { return _typeIdx;} }
		}
	}

	struct LoadInfo
	{
		internal Pool.Instance inst;
		internal TrafficAgentSubPart instProto;
	}

}
