/*
 * Assembles the whole scene in code before the first frame. Objects made with Engine.Prefab stay
 * out of the scene as templates, and Place puts copies of them under the gundrop, item and zombie
 * save managers. Make creates a named object at a local position and yaw. Add attaches a component
 * and fills its fields from name/value pairs by reflection. The player's inventory, movement,
 * hands, holster and two guns are wired to one another, and the pickups and the doors use the same
 * resource indices as the inventory.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Animations.Rigging;
using UnityEngine.UI;

/// <summary>
/// Builds in code the scene that the scripts expect, as a scene file would hold it, with every
/// field that they read set as the Inspector would. Art and sounds are named empty objects.
/// </summary>
public static class Scene
{
    /// <summary>
    /// Searches depth-first through every object in the scene, inactive ones too, and returns the
    /// first with that name, or null if there is none. For a name used more than once, such as
    /// pistol, the earliest match wins.
    /// </summary>
    public static GameObject Find(string name) => Engine.Scene().FirstOrDefault(go => go.name == name);

    public static void Build()
    {
        GameObject tempobjects = Make("tempobjects", null, 0, 0, 0);
        tempobjects.tag = "tempobjects";

        GameObject muzzle = Engine.Prefab("muzzleflash");
        GameObject hole = Engine.Prefab("hol_wood");
        GameObject blood = Engine.Prefab("blood");
        GameObject popup = Engine.Prefab("itemtext");
        // The Text sits on a child object, and itemtext raises that child by its offset.
        Add<itemtext>(popup, "text", Add<Text>(Make("text", popup.transform, 0, 0, 0)));

        GameObject gundrop = Engine.Prefab("gundrop");
        Add<BoxCollider>(gundrop, "isTrigger", true);
        Make("pistol", gundrop.transform, 0, 0, 0);
        Make("shotgun", gundrop.transform, 0, 0, 0);
        Add<gunpickup>(gundrop, "txt", Add<Text>(Make("Canvas", gundrop.transform, 0, 1, 0)));

        // The player, its inventory and its hands.
        GameObject player = Make("Player", null, 0, 1, 0);
        player.tag = "Player";
        Add<BoxCollider>(player, "size", new Vector3(0.6f, 2, 0.6f));
        Add<Health>(player, "hp", 100f);
        Animator playeranim = Add<Animator>(player);
        // bitepoint sits 0.8 ahead of the player and returnpoint 3 ahead, both turned 180 so they
        // face back at the player.
        PlayerMovement movement = Add<PlayerMovement>(player, "bitepoint", Make("bitepoint", player.transform, 0, 0, 0.8f, 180).transform,
            "returnpoint", Make("returnpoint", player.transform, 0, 0, 3, 180).transform);
        GameObject canvas = Make("inventory", null, 0, 0, 0);
        Text[] counts = new[] { "ammocount", "shellcount", "herbcount", "keycount" }.Select(n => Add<Text>(Make(n, canvas.transform, 0, 0, 0))).ToArray();
        Image[] pictures = new[] { "inhand", "stowed" }.Select(n => Add<Image>(Make(n, canvas.transform, 0, 0, 0))).ToArray();
        // The order of resources and resourcenames defines the indices used below: 0 pistol ammo,
        // 1 shells, 2 herb, 3 key. The player starts with 8 pistol rounds and an empty second gun
        // slot.
        invmanager inv = Add<invmanager>(player, "guns", new List<string> { "pistol", "" }, "resources", new[] { 8, 0, 0, 0 },
            "resourcenames", new[] { "pistol ammo", "shotgun shells", "herb", "key" }, "canvas", canvas, "resourcetext", counts, "gunimages", pictures,
            "gunsprites", new[] { new Sprite { name = "pistol" }, new Sprite { name = "shotgun" } }, "transprite", new Sprite { name = "transparent" },
            "gundrop", gundrop, "playerMovement", movement, "healint", 2, "anim", playeranim);
        // This is set only after the inventory exists, because the inventory and the movement
        // refer to each other.
        movement.invman = inv;

        GameObject lefthand = Make("lefthand", player.transform, -0.2f, 0.5f, 0.4f);
        // Its copied target is set below to the pistol's grip.
        copyposandrot lhand = Add<copyposandrot>(lefthand);
        TwoBoneIKConstraint leftik = Add<TwoBoneIKConstraint>(lefthand);
        GameObject righthand = Make("righthand", player.transform, 0.2f, 0.5f, 0.4f);
        TwoBoneIKConstraint rightik = Add<TwoBoneIKConstraint>(righthand);
        GameObject arm = Make("arm", player.transform, 0, 0.8f, 0.3f);
        recoiler recoil = Add<recoiler>(arm);
        GameObject hand = Make("hand", arm.transform, 0, 0, 0);
        Add<gunhold>(hand, "invManager", inv, "lefthandconstraint", leftik, "righthandconstraint", rightik);
        GameObject holster = Make("holster", player.transform, 0, 0, -0.4f);
        Add<gunhold>(holster, "holster", true, "invManager", inv, "lefthandconstraint", leftik, "righthandconstraint", rightik);
        Make("pistol", holster.transform, 0.2f, 0, 0);
        Make("shotgun", holster.transform, -0.2f, 0, 0);

        // A gun in the hand, with its tip, its grip for the left hand and its aim line.
        Transform Gun(string name, params object[] own)
        {
            // Each gun sits 0.2 ahead of the hand. Its aim line is 5 ahead and its tip 0.3 ahead,
            // both in the gun's own space.
            GameObject gun = Make(name, hand.transform, 0, 0, 0.2f);
            Transform grip = Make("grip", gun.transform, -0.1f, -0.1f, 0.1f).transform;
            Make("aimline", gun.transform, 0, 0, 5).AddComponent<aimline>();
            object[] shared = { "lhand", lhand, "thislhand", grip, "rhand", righthand.transform, "rhandpos", new Vector3(0.2f, 0.5f, 0.4f),
                "muzzleprefab", muzzle, "invman", inv, "anim", playeranim, "shootname", "shoot", "reloadname", "reload", "reCoiler", recoil,
                "handspeed", new[] { 10f, 10f }, "lefthandconstraint", leftik, "righthandconstraint", rightik,
                "powers", new[] { new Vector2(0.2f, 1), new Vector2(0.5f, 1) }, "bulletholeprefabs", new[] { hole },
                "tip", Make("tip", gun.transform, 0, 0, 0.3f).transform };
            // The gun's own pairs come after the shared ones, so a name given in both would end up
            // with the gun's value.
            Add<guncontrol>(gun, shared.Concat(own).ToArray());
            return grip;
        }
        // The pistol's grip becomes the left hand's target.
        lhand.copied = Gun("pistol", "magsize", 8, "currentbullets", 8, "perreload", 8, "bulletcode", 0, "shotsper", 1, "damage", 25f,
            "timebetweenshots", 0.3f, "reloadtime", 1.5f);
        // Per shot the shotgun fires 6 pellets of 10 damage, against the pistol's one of 25. Its
        // bulletcode values 0 and 1 are the same numbers as the ammo and shell indices in
        // resources.
        Gun("shotgun", "magsize", 4, "currentbullets", 4, "perreload", 4, "bulletcode", 1, "shotsper", 6, "damage", 10f, "spreadAngle", 0.05f,
            "timebetweenshots", 0.8f, "reloadtime", 2f);

        GameObject gunsave = Make("gunsave", null, 0, 0, 0);
        gunsave.tag = "gunsave";
        Add<GunSaveManager>(gunsave, "Gundrop", gundrop);
        // The dropped copy lies at (0, 1, -2), behind the player's start. Its gun is set on the
        // copy only, so the gundrop prefab keeps its default.
        Place(gundrop, gunsave, 0, -2).GetComponent<gunpickup>().gun = "shotgun";

        // Pickups lying ahead of the player.
        GameObject Item(string itemname, int resource, int amount)
        {
            GameObject item = Engine.Prefab(itemname);
            Add<BoxCollider>(item, "isTrigger", true);
            // resource is an index into the inventory's resources and amount is what the pickup
            // adds there: ammo adds 8 at index 0, herb 1 at index 2, key 1 at index 3.
            Add<itempickup>(item, "itemname", itemname, "itemaddints", new[] { resource }, "addamounts", new[] { amount }, "textspawn", popup);
            return item;
        }
        GameObject[] itemprefabs = { Item("ammo", 0, 8), Item("herb", 2, 1), Item("key", 3, 1) };
        GameObject items = Make("items", null, 0, 0, 0);
        Add<ItemSaveManager>(items, "itemprefabs", itemprefabs);
        for (int i = 0; i < itemprefabs.Length; i++)
        {
            // The copies lie at z 2, 3 and 4, straight ahead of the player's start.
            Place(itemprefabs[i], items, 0, 2 + i);
        }

        // Doors to the player's left: one needs the key, one the shotgun shells.
        GameObject doors = Make("doors", null, 0, 0, 0);
        Add<DoorSaveManager>(doors);
        // needs is a resource index: 3 is the key and 1 the shotgun shells.
        foreach ((string name, float z, int needs) in new[] { ("keydoor", 0f, 3), ("shelldoor", 3f, 1) })
        {
            // Both doors stand at x -4, so the player must go left to reach their 2-unit trigger
            // boxes.
            GameObject entrance = Make(name, doors.transform, -4, 1, z);
            Add<BoxCollider>(entrance, "isTrigger", true, "size", new Vector3(2, 2, 2));
            GameObject prompt = Make("prompt", entrance.transform, 0, 1, 0);
            Add<Text>(prompt, "text", "Press E To Open");
            Add<door>(entrance, "anim", Add<Animator>(entrance), "requireditem", needs, "text", prompt);
        }

        // A wooden wall to the player's right.
        GameObject wall = Make("wall", null, 6, 1, 0);
        Add<BoxCollider>(wall, "size", new Vector3(0.5f, 4, 10));
        // wood pairs with the hol_wood bullet-hole prefab made above.
        Add<material>(wall, "mat", "wood");

        // The zombie prefab: its name's first digit picks it on load.
        GameObject zombie = Engine.Prefab("1zombie");
        Health total = Add<Health>(zombie, "hp", 100f);
        healthpart Part(string name, float y, float size, float hp, float mult)
        {
            GameObject part = Make(name, zombie.transform, 0, y, 0);
            // Only the body (y 0) is stretched: its box is 0.6 by 1.2 by 0.6, while the head is a
            // 0.4 cube 0.8 up.
            Add<BoxCollider>(part, "size", new Vector3(size, y == 0 ? 1.2f : size, size));
            Add<Health>(part, "hp", hp);
            Add<Rigidbody>(part, "isKinematic", true);
            return Add<healthpart>(part, "damagemult", mult);
        }
        // The head gets damagemult 2 and 50 hp; the body gets damagemult 1 and 100 hp.
        healthpart[] parts = { Part("head", 0.8f, 0.4f, 50, 2), Part("body", 0, 0.6f, 100, 1) };
        foreach (GameObject go in new[] { zombie, parts[0].gameObject, parts[1].gameObject })
        {
            go.tag = "Zombie";
            // Layer 8 is the bit set in otherzombiemask below: 1 << 8 is 256.
            go.layer = 8;
        }
        Add<healthparts>(zombie, "hp", 100f, "parts", parts, "Health", total);
        // speedcurve runs from 1 at time 0 to 2 at time 1.
        Add<zombiescript>(zombie, "hp", total, "anim", Add<Animator>(zombie), "agent", Add<NavMeshAgent>(zombie), "audioSource", Add<AudioSource>(zombie),
            "rigidbodies", parts.Select(p => p.GetComponent<Rigidbody>()).ToArray(), "head", parts[0].transform,
            "speedcurve", new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 2)),
            "audioClips", new[] { new AudioClip { name = "groan1" }, new AudioClip { name = "groan2" } }, "soundelay", new[] { 4f, 8f },
            "coneOfVisionAngle", 60f, "coneOfVisionRange", 12f, "smellrange", 4f, "timeseeplayerset", 5f, "otherzombiemask", (LayerMask)(1 << 8));
        Add<Dismemberment>(zombie, "bones", new[] { parts[0].transform }, "shabloombloom", blood);
        GameObject zombies = Make("zombies", null, 0, 0, 0);
        Add<ZombieSaveManager>(zombies, "zombieprefabs", new[] { zombie });
        // There are two copies: one 10 ahead of the start and one at x 12, z 20.
        Place(zombie, zombies, 0, 10);
        Place(zombie, zombies, 12, 20);

        // Fixed cameras: one behind the start, one beyond the doors.
        GameObject cams = Make("cameras", null, 0, 0, 0);
        Add<Camera>(Make("startcam", cams.transform, 0, 3, -4));
        // doorcam stands at x -8, beyond the doors at x -4, turned 90 so it looks along +x back
        // toward them.
        Add<Camera>(Make("doorcam", cams.transform, -8, 3, 0, 90));
        Add<cameras>(cams, "player", player, "maxdis", 15f);
    }

    private static GameObject Make(string name, Transform parent, float x, float y, float z, float yaw = 0)
    {
        GameObject go = new GameObject(name);
        if (parent != null)
        {
            // The local position is set after parenting, so x, y and z are relative to the parent.
            go.transform.SetParent(parent);
        }
        go.transform.localPosition = new Vector3(x, y, z);
        // Only yaw is applied; pitch and roll stay 0.
        go.transform.localRotation = Quaternion.Euler(0, yaw, 0);
        return go;
    }

    // A copy of a prefab lying on the floor under parent, named as the prefab.
    private static GameObject Place(GameObject prefab, GameObject parent, float x, float z)
    {
        // The parents used with Place all sit at the origin, so the world position (x, 1, z) is
        // also the local one.
        GameObject go = Object.Instantiate(prefab, new Vector3(x, 1, z), Quaternion.identity);
        // Restores the prefab's name in place of the "(Clone)" suffix that Instantiate adds.
        go.name = prefab.name;
        go.transform.SetParent(parent.transform);
        return go;
    }

    // Adds a component and sets its fields by name, private ones too, as the Inspector does.
    private static T Add<T>(GameObject go, params object[] fields) where T : Component, new()
    {
        T component = go.AddComponent<T>();
        // fields alternates name and value. A name GetField cannot find on T gives null and
        // SetValue then throws, and a value of the wrong type throws too.
        for (int i = 0; i < fields.Length; i += 2)
        {
            typeof(T).GetField((string)fields[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(component, fields[i + 1]);
        }
        return component;
    }
}
