/*
 * Saves every dropped gun under this transform as its gun name, world position and Euler rotation,
 * kept in parallel lists in a JSON file in the current save slot. Load clears the existing
 * children and spawns one Gundrop prefab per saved entry. The spawned prefab gets the saved gun
 * name and is parented back under this transform. Every child needs a gunpickup component, because
 * Save reads its gun field. If no file exists, Load warns and leaves the current guns in place.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class GunSaveManager : MonoBehaviour
{
    [SerializeField] private GameObject Gundrop;

    private string savePath;

    void Awake()
    {
        // Each save slot has its own folder named by the "savename" preference; Save makes it.
        savePath = Path.Combine(Application.persistentDataPath, "Saves/" + PlayerPrefs.GetString("savename", "defaultsave") + "/gunSave.json");
    }

    public void Save()
    {
        gunSaveData data = new gunSaveData
        {
            gunnames = new List<string>(),

            posx = new List<float>(),
            posy = new List<float>(),
            posz = new List<float>(),

            rotx = new List<float>(),
            roty = new List<float>(),
            rotz = new List<float>()
        };
        foreach (Transform child in transform)
        {
            data.gunnames.Add(child.GetComponent<gunpickup>().gun);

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
                // Destroy is deferred to the end of the frame, so the old guns are still children
                // while the new ones are added below.
                Destroy(child.gameObject);
            }

            string json = File.ReadAllText(savePath);
            gunSaveData data = JsonUtility.FromJson<gunSaveData>(json);

            for (int i = 0; i < data.gunnames.Count; i++)
            {
                // Index i picks the same gun across all seven lists; eulerAngles gives values in 0
                // to 360, which Quaternion.Euler turns back into the same rotation.
                GameObject instantiatedPrefab = Instantiate(Gundrop, new Vector3(data.posx[i], data.posy[i], data.posz[i]), Quaternion.Euler(data.rotx[i], data.roty[i], data.rotz[i]));
                instantiatedPrefab.GetComponent<gunpickup>().gun = data.gunnames[i];
                instantiatedPrefab.transform.SetParent(transform);
            }
        }
        else
        {
            Debug.LogWarning("Save file not found.");
        }
    }
}
