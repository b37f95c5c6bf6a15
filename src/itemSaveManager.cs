/*
 * Saves every item pickup under this transform as its itemname, world position and Euler rotation,
 * kept in parallel lists in a JSON file in the current save slot. Load first destroys the existing
 * children. It then rebuilds each entry from the first prefab in itemprefabs whose itempickup has
 * the same itemname. Entries with no matching prefab are skipped with a warning, so only known
 * items come back. Every child needs an itempickup component for Save. If no file exists, Load
 * warns and leaves the current items untouched.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class ItemSaveManager : MonoBehaviour
{
    [SerializeField] private GameObject[] itemprefabs;

    private string savePath;

    void Awake()
    {
        // Each save slot has its own folder named by the "savename" preference; Save makes it.
        savePath = Path.Combine(Application.persistentDataPath, "Saves/" + PlayerPrefs.GetString("savename", "defaultsave") + "/itemSave.json");
    }

    public void Save()
    {
        ItemSaveData data = new ItemSaveData
        {
            itemnames = new List<string>(),

            posx = new List<float>(),
            posy = new List<float>(),
            posz = new List<float>(),

            rotx = new List<float>(),
            roty = new List<float>(),
            rotz = new List<float> ()
        };
        foreach (Transform child in transform)
        {
            Debug.Log(child.GetComponent<itempickup>().itemname);
            data.itemnames.Add(child.GetComponent<itempickup>().itemname);

            data.posx.Add(child.position.x);
            data.posy.Add(child.position.y);
            data.posz.Add(child.position.z);

            data.rotx.Add(child.eulerAngles.x);
            data.roty.Add(child.eulerAngles.y);
            data.rotz.Add(child.eulerAngles.z);
        }

        string json = JsonUtility.ToJson(data);
        Directory.CreateDirectory(Path.GetDirectoryName(savePath));
        File.WriteAllText(savePath, json);
    }

    public void Load()
    {
        if (File.Exists(savePath))
        {
            foreach (Transform child in transform)
            {
                // Destroy takes effect at the end of the frame, so the old items sit beside the
                // new ones until then.
                Destroy(child.gameObject);
            }

            string json = File.ReadAllText(savePath);
            ItemSaveData data = JsonUtility.FromJson<ItemSaveData>(json);

            for (int i = 0; i < data.itemnames.Count; i++)
            {
                string itemName = data.itemnames[i];

                GameObject prefab = FindPrefabByName(itemName);

                if (prefab != null)
                {
                    // Index i selects the same item across every list, so all seven lists must
                    // stay equal in length.
                    GameObject instantiatedPrefab = Instantiate(prefab, new Vector3(data.posx[i], data.posy[i], data.posz[i]), Quaternion.Euler(data.rotx[i], data.roty[i], data.rotz[i]));
                    instantiatedPrefab.transform.SetParent(transform);
                }
                else
                {
                    Debug.LogWarning("Prefab not found for item name: " + itemName);
                }
            }
        }
        else
        {
            Debug.LogWarning("Save file not found.");
        }
    }
    /// <summary>
    /// Prefabs without an itempickup are passed over; duplicate names resolve to the earliest
    /// prefab in the array, and no match returns null.
    /// </summary>
    GameObject FindPrefabByName(string itemName)
    {
        foreach (GameObject prefab in itemprefabs)
        {
            itempickup itempick = prefab.GetComponent<itempickup>();
            if (itempick != null && itempick.itemname == itemName)
            {
                return prefab;
            }
        }
        return null;
    }
}
