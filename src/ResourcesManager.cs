/*
 * Caches Resources.Load and Resources.LoadAll results by path until Release clears both caches.
 */
using UnityEngine;
using System.Collections.Generic;

public class ResourcesManager :TUSingleton<ResourcesManager>
{
	Dictionary<string, Object> prefabDic=new Dictionary<string, Object>();
	Dictionary<string, Object[]> prefabArrDic=new Dictionary<string, Object[]>();
	public ResourcesManager () {
	}

	public override void Awake(){
		base.Awake();
	}
	public T Load<T>(string path) where T:Object{
		if(prefabDic.ContainsKey(path)){
			return prefabDic[path] as T;
		}
		var go = Resources.Load(path, typeof(T)); 
		// The key is the path alone, and a null result is cached too, so a later call with another
		// T gets this object cast with as.
		prefabDic.Add(path, go);
		return go as T;
	}
	public Object[] LoadAll(string path){
		if(prefabArrDic.ContainsKey(path)){
			return prefabArrDic[path] ;
		}
		var gos = Resources.LoadAll(path); 
		prefabArrDic.Add(path, gos);
		return gos;
	}
	public void Release(){
		prefabDic.Clear();
		prefabArrDic.Clear();
	}
}
