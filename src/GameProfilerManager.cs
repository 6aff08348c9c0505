/*
 * On low-performance devices, Awake switches every material in matList to the Mobile/Diffuse
 * shader. The list is filled in the editor through the Read Material menu, from the Materials/RGB
 * resources folder.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameProfilerManager : BaseBehaviour
{
    public List<Material> matList;

    [ContextMenu("Read Material")]
    void ReadMaterials()
    {
        matList = new List<Material>();
        SetMaterial("Materials/RGB", matList);
    }

    void Awake()
    {
        CheckMaterials();
    }

    void SetMaterial(string path, List<Material> lt)
    {
        Object[] objs = ResourcesManager.singleton.LoadAll(path);
        for(int i = 0;i<objs.Length;i++)
        {
            // Assets in the folder that are not materials are left out.
            if (objs[i] is Material) lt.Add(objs[i] as Material);
        }
    }

    void CheckMaterials()
    {
        if(Utils.IsLowProfilerHeavy())
        {
            Shader sha = Shader.Find("Mobile/Diffuse");
            for(int i = 0;i<matList.Count;i++)
            {
                // Setting the shader changes the material itself, so every renderer that uses it
                // is affected.
                matList[i].shader = sha;
            }
        }
    }
}
