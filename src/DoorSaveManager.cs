/*
 * Writes the open flag of every child door to a JSON file in the current save slot, and reads that
 * file back into the same children. The flags are matched to doors only by child index, so the
 * number and order of children must be the same at save and load time. Every child needs a door
 * component. If the file is missing, Load only logs a warning and the doors keep their state.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class DoorSaveManager : MonoBehaviour
{
    private string savePath;

    void Awake()
    {
        // Each save slot has its own folder named by the "savename" preference; Save makes it.
        savePath = Path.Combine(Application.persistentDataPath, "Saves/" + PlayerPrefs.GetString("savename", "defaultsave") + "/doorSave.json");
    }

    public void Save()
    {
        DoorSaveData data = new DoorSaveData
        {
            open = new List<bool>()
        };
        foreach (Transform child in transform)
        {
            data.open.Add(child.GetComponent<door>().open);
        }

        string json = JsonUtility.ToJson(data);
        Directory.CreateDirectory(Path.GetDirectoryName(savePath));
        File.WriteAllText(savePath, json);
    }

    public void Load()
    {
        if (File.Exists(savePath))
        {
            string json = File.ReadAllText(savePath);
            DoorSaveData data = JsonUtility.FromJson<DoorSaveData>(json);

            for (int i = 0; i < data.open.Count; i++)
            {
                // Only the stored flag changes here; door.Update copies it into the Animator's
                // "open" bool on its next frame.
                transform.GetChild(i).GetComponent<door>().open = data.open[i];
            }
        }
        else
        {
            Debug.LogWarning("Save file not found.");
        }
    }
}
