/*
 * Keeps per-level block counts, mapping a block id to how many are available. They are stored in a
 * "<levelName>.blocks" file under persistentDataPath, with one JSON object per line. Awake loads
 * the file. When nothing was loaded it seeds a default set and writes it back. When isLoad is set,
 * it spawns the blocks into UI slots.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class  Blocks_manager : MonoBehaviour
{
    [SerializeField] private class UIBlock
    {
        public int id;              
        public int count;
    }
    public Dictionary<int, int> blocks = new Dictionary<int, int>();
    public GameObject[] instBlocks;
    public GameObject[] slots;
    public bool isLoad;
    private void Awake() {
        Load();
        // With no file or an empty one, the default is three of id 1 and two of id 2.
        if(blocks.Keys.Count==0){
            blocks.Add(1,3);
            blocks.Add(2,2);
            Save();
        }
        if(isLoad){
            blockLoader();
        }
    }

    public void Load(){
            if(File.Exists(Application.persistentDataPath + "/" + SavingSandboxLevel.levelName +".blocks")){
                print("Level loaded on:"+Application.persistentDataPath + "/" + SavingSandboxLevel.levelName);
                string[] data = System.IO.File.ReadAllLines(Application.persistentDataPath + "/" + SavingSandboxLevel.levelName+".blocks");
                for(int i=0;i<data.Length;i++){
                    UIBlock nBlock = JsonUtility.FromJson<UIBlock>(data[i]);
                    // Dictionary.Add throws if the file holds the same id twice. Entries are added
                    // to whatever the dictionary already contains.
                    blocks.Add(nBlock.id,nBlock.count);            
                }
        }

    }  
    public void blockLoader(){
        int s=0;
        // Each id fills one slot with count clones of its prefab: for {1:3, 2:2}, slots[0] gets
        // three and slots[1] gets two. An id with count 0 uses no slot.
        foreach (KeyValuePair<int,int> block in blocks)
        {
            for(int i=0;i<block.Value;i++){
                Instantiate(instBlocks[PrefabIndex(block.Key)],slots[s].transform);
            }
            if(block.Value>0){
                s++;
            }
        }
    }
    private int PrefabIndex(int id){
         for(int i=0;i<instBlocks.Length;i++){
                if(instBlocks[i].GetComponent<Id>().id==id){
                   return i;
                }         
            }
            // Returned when no prefab's Id component matches the requested id.
            return -1;
    }
    public void Save(){
            if(!File.Exists(Application.persistentDataPath + "/" + SavingSandboxLevel.levelName+".blocks"))
            {
                File.Create(Application.persistentDataPath + "/" + SavingSandboxLevel.levelName+".blocks").Dispose();                
            }
            string[] lines = new string[blocks.Keys.Count];
            int k =0;
            foreach (KeyValuePair<int,int> block in blocks)
            {
                UIBlock nBlock = new UIBlock();
                nBlock.id =block.Key;
                nBlock.count = block.Value;
                // Lines follow dictionary enumeration order, and the whole file is overwritten.
                lines[k] = JsonUtility.ToJson(nBlock);
                k++;
            }
            File.WriteAllLines(Application.persistentDataPath + "/" + SavingSandboxLevel.levelName+".blocks", lines);
    }

}
