/*
 * Saves and restores the zombies parented under this object as JSON, in a folder chosen by the
 * "savename" PlayerPrefs key. Save goes through each child and records a prefab index taken from
 * its name, its timeseeplayer, its position, its Euler rotation and each part's hp. Load destroys
 * the current children and instantiates the recorded prefabs under this transform. It restores
 * their values with the NavMeshAgent off and turns the agents back on 0.1 seconds later through
 * reenablenavmesh. Awake sets savePath, so it must run before Save or Load.
 */
using UnityEngine;
using UnityEngine.AI;
using System.Collections.Generic;
using System.IO;

public class ZombieSaveManager : MonoBehaviour
{
    private string savePath;
    [SerializeField]
    private GameObject[] zombieprefabs;

    void Awake()
    {
        // With no "savename" key this is persistentDataPath/Saves/defaultsave/zombieSave.json.
        savePath = Path.Combine(Application.persistentDataPath, "Saves/" + PlayerPrefs.GetString("savename", "defaultsave") + "/zombieSave.json");
    }

    public void Save()
    {
        ZombieSaveData saveData = new ZombieSaveData();
        saveData.zombieData = new List<ZombieData>();
        foreach (Transform Zombie in this.transform)
        {
            ZombieData currentZombieData = new ZombieData();
            // The first character of the child's name must be a digit or int.Parse throws; a child
            // named "3..." gets zombieCode 2, the zero-based index Load uses into zombieprefabs.
            string identifier = $"{Zombie.transform.name[0]}";
            currentZombieData.zombieCode = int.Parse(identifier) - 1;
            currentZombieData.timesee = Zombie.GetComponent<zombiescript>().timeseeplayer;
            Vector3 zombieposition = Zombie.transform.position;
            currentZombieData.position = new float[] { zombieposition.x, zombieposition.y, zombieposition.z };
            Vector3 zombierotation = Zombie.transform.eulerAngles;
            currentZombieData.rotation = new float[] { zombierotation.x, zombierotation.y, zombierotation.z };
            healthparts partlist = Zombie.GetComponent<healthparts>();
            currentZombieData.healths = new List<float>();
            // Healths are stored in parts-list order, and Load writes them back by the same index.
            foreach (healthpart part in partlist.parts)
            {
                float currentHealth = part.transform.GetComponent<Health>().hp;
                currentZombieData.healths.Add(currentHealth);
            }
            saveData.zombieData.Add(currentZombieData);
        }

        string json = JsonUtility.ToJson(saveData);
        // Creates the Saves/<name> folder if it is missing, so the first save does not fail.
        Directory.CreateDirectory(Path.GetDirectoryName(savePath));
        File.WriteAllText(savePath, json);
    }

    public void Load()
    {
        if (File.Exists(savePath))
        {
            string json = File.ReadAllText(savePath);
            ZombieSaveData saveData = JsonUtility.FromJson<ZombieSaveData>(json);
            
            foreach (Transform item in this.transform)
            {
                // Destroy takes effect at the end of the frame, so the old children remain under
                // this transform until then.
                Destroy(item.gameObject);
            }
            
            foreach (ZombieData zombieData in saveData.zombieData){
                GameObject zombie = Instantiate(zombieprefabs[zombieData.zombieCode],this.transform);
                // The agent is off while the transform is placed, so it does not hold the zombie
                // to its own position.
                zombie.GetComponent<NavMeshAgent>().enabled = false;
                zombie.transform.position = Vector3.zero;
                zombie.transform.rotation = Quaternion.identity;

                // Set zombie data
                zombie.GetComponent<zombiescript>().timeseeplayer = zombieData.timesee;
                float[] zombieposition = zombieData.position;
                zombie.transform.position = new Vector3(zombieposition[0],zombieposition[1],zombieposition[2]);
                float[] zombierotation = zombieData.rotation;
                zombie.transform.eulerAngles = new Vector3(zombierotation[0],zombierotation[1],zombierotation[2]);
                healthparts partlist = zombie.GetComponent<healthparts>();
                // The prefab's parts list needs at least as many entries as were saved.
                for (int index = 0; index < zombieData.healths.Count; index++) {
                    partlist.parts[index].GetComponent<Health>().hp = zombieData.healths[index];
                    
                }
                
                

                
            }
            
                
            // The delay lets the destroyed children leave the hierarchy before every remaining
            // child's agent is re-enabled.
            Invoke("reenablenavmesh",0.1f);
            
        }
        else
        {
            // With no file, the existing zombies are left as they are.
            Debug.LogWarning("Save file not found.");
        }
    }
    //too lazy to fix order of execution
    private void reenablenavmesh()
    {
        foreach(Transform Zombie in this.transform){
            Zombie.GetComponent<NavMeshAgent>().enabled = true;
        }
    }
    

}

/// <summary>
/// JsonUtility needs an object at the root of the JSON, so the list is wrapped in this class.
/// </summary>
[System.Serializable]
public class ZombieSaveData
{
    public List<ZombieData> zombieData;
}
[System.Serializable]
public class ZombieData
{
    public int zombieCode;
    public float timesee;
    public float[] position;
    public float[] rotation;
    public List<float> healths;
}
