/*
 * Drives the example game scene by typed lines and checks the outcome. The constructor's Load
 * builds a fresh scene, and Play hands lines to Program.Command in order. The helpers below reach
 * objects by name, walk child trees and read private fields by reflection. Engine, Input,
 * PlayerPrefs, Random and the data path are static, so parallel runs are turned off for the
 * assembly; two tests at once would share one world. Each instance saves into its own temporary
 * folder, which Dispose deletes.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test plays the example's scene through the program's own typed lines.
public class GameplayTests : IDisposable
{
    /// <summary>
    /// Each test instance gets a new random folder, so one test's save files never reach another's.
    /// </summary>
    private readonly string data = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

    public GameplayTests() => Load();

    public void Dispose()
    {
        if (Directory.Exists(data))
        {
            Directory.Delete(data, true);
        }
    }

    /// <summary>
    /// The seed of 1 makes random draws repeat from run to run. The preference is stored before
    /// Scene.Build so the build sees it, as AimLineOnlyWithEasyAim does with easyaim.
    /// </summary>
    private void Load(string pref = null, int value = 0)
    {
        Engine.Clear();
        Application.persistentDataPath = data;
        UnityEngine.Random.InitState(1);
        if (pref != null)
        {
            PlayerPrefs.SetInt(pref, value);
        }
        Scene.Build();
    }

    private static void Play(params string[] lines) => Array.ForEach(lines, Program.Command);
    private static GameObject Find(string name) => Scene.Find(name);
    private static Transform Child(string parent, string name) => Child(Find(parent).transform, name);

    /// <summary>
    /// The search is depth-first: a child's whole subtree is searched before its next sibling, the
    /// first match wins, and parent itself is never compared. Null means nothing matched.
    /// </summary>
    private static Transform Child(Transform parent, string name)
    {
        foreach (Transform child in parent)
        {
            Transform found = child.name == name ? child : Child(child, name);
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }

    private static invmanager Inv => Find("Player").GetComponent<invmanager>();
    private static guncontrol Pistol => Child("hand", "pistol").GetComponent<guncontrol>();
    private static Health Hp(string name) => Find(name).GetComponent<Health>();

    /// <summary>
    /// The field is looked up by name on the runtime type, public or not; a wrong name gives a null
    /// FieldInfo and a NullReferenceException.
    /// </summary>
    private static T Get<T>(object target, string field) => (T)target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);
    private static void Set(object target, string field, object value) => target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);

    /// <summary>
    /// Catches what the stub's Debug.Log prints while action runs, then restores the old writer.
    /// </summary>
    private static string Log(Action action)
    {
        TextWriter console = Console.Out;
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        action();
        Console.SetOut(console);
        return log.ToString();
    }

    [Fact]
    public void Moving()
    {
        Play("Vertical=1 *60");
        // Both values are rounded to 2 decimal places first, so 2.996 counts as 3.00.
        Assert.Equal(3, Find("Player").transform.position.z, 2);
        Play("Horizontal=1 *60");
        Assert.Equal(90, Find("Player").transform.eulerAngles.y, 2);
    }

    [Fact]
    public void DoorsOpenWithTheirItemOnlyInTheirTrigger()
    {
        Inv.resources[1] = 1;
        Play("Horizontal=-1 *60", "Vertical=1 *60", "E");
        Assert.True(Child("keydoor", "prompt").gameObject.activeSelf);
        Assert.False(Find("keydoor").GetComponent<door>().open);
        // Index 1 alone left the door shut. With index 3 it opens, sets the Animator's open flag,
        // hides the prompt and keeps the count at 1.
        Inv.resources[3] = 1;
        Play("E", "");
        Assert.True(Find("keydoor").GetComponent<door>().open);
        Assert.True(Find("keydoor").GetComponent<Animator>().GetBool("open"));
        Assert.False(Child("keydoor", "prompt").gameObject.activeSelf);
        Assert.Equal(1, Inv.resources[3]);
        Assert.False(Find("shelldoor").GetComponent<door>().open);
    }

    [Fact]
    public void ItemPickups()
    {
        Play("Vertical=1 *50");
        Assert.Equal(new[] { 16, 0, 1, 0 }, Inv.resources);
        Assert.Null(Find("ammo"));
        Assert.NotNull(Find("key"));
        Assert.Equal("+8 pistol ammo", Child("itemtext(Clone)", "text").GetComponent<UnityEngine.UI.Text>().text);
    }

    [Fact]
    public void GunDrops()
    {
        Play("Vertical=-1 *40");
        Assert.Equal("Press E To Pickup shotgun", Child("gundrop", "Canvas").GetComponent<UnityEngine.UI.Text>().text);
        Play("E");
        // The pickup swaps with the active gun, so the drop now holds the pistol. After Y the
        // empty second slot is active, so the next pickup just fills it and the drop is gone.
        Assert.Equal(new[] { "shotgun", "" }, Inv.guns);
        Assert.Equal("pistol", Find("gundrop").GetComponent<gunpickup>().gun);
        Play("Y", "E");
        Assert.Equal(new[] { "shotgun", "pistol" }, Inv.guns);
        Assert.Null(Find("gundrop"));
    }

    [Fact]
    public void Inventory()
    {
        // The first Y leaves the empty second slot active; after Y then back, the pistol is active
        // again with the inventory panel open.
        Play("Y", "");
        Assert.Equal("", Inv.activegun);
        Play("Y", "back", "");
        Assert.Equal("pistol", Inv.activegun);
        Assert.True(Find("inventory").activeSelf);
        Assert.Equal("8", Find("ammocount").GetComponent<UnityEngine.UI.Text>().text);
        Assert.Equal("pistol", Find("inhand").GetComponent<UnityEngine.UI.Image>().sprite.name);
        Assert.Equal("transparent", Find("stowed").GetComponent<UnityEngine.UI.Image>().sprite.name);
        Play("downpad");
        Assert.Equal("", Inv.guns[0]);
        Assert.Equal("pistol", Find("gunsave").transform.GetChild(1).GetComponent<gunpickup>().gun);

        // Index 2 is spent at 90 health. The player stays at z 0 through the walk input, and
        // health reaches 100 only after the wait.
        Inv.resources[2] = 1;
        Hp("Player").hp = 90;
        Play("realb", "Vertical=1 *198");
        Assert.Equal(0, Inv.resources[2]);
        Assert.Equal(0, Find("Player").transform.position.z);
        Assert.Equal(90, Hp("Player").hp);
        Play("wait 15");
        Assert.Equal(100, Hp("Player").hp);
    }

    [Fact]
    public void GunsShownInHandAndOnHolster()
    {
        Play("");
        Assert.True(Child("hand", "pistol").gameObject.activeSelf);
        Assert.False(Child("hand", "shotgun").gameObject.activeSelf);
        Assert.False(Child("holster", "pistol").gameObject.activeSelf);
        Assert.False(Child("holster", "shotgun").gameObject.activeSelf);
        Inv.guns[1] = "shotgun";
        Play("Y", "");
        Assert.True(Child("hand", "shotgun").gameObject.activeSelf);
        Assert.False(Child("hand", "pistol").gameObject.activeSelf);
        Assert.True(Child("holster", "pistol").gameObject.activeSelf);
        Assert.False(Child("holster", "shotgun").gameObject.activeSelf);
    }

    [Fact]
    public void Shooting()
    {
        Play("Mouse1 *30");
        Assert.Equal(1, Find("lefthand").GetComponent<UnityEngine.Animations.Rigging.TwoBoneIKConstraint>().weight, 2);
        // The pistol starts with 8 rounds, as ammocount shows in Inventory, so 7 means the two
        // lines fired one shot.
        Play("Mouse1 Mouse0", "Mouse1 Mouse0");
        Assert.Equal(7, Get<int>(Pistol, "currentbullets"));
        Assert.Equal("muzzleflash(Clone)", Find("tempobjects").transform.GetChild(0).name);
        Assert.Equal(25, Hp("head").hp);
        Play("Horizontal=1 *60", "Mouse1 *20", "Mouse1 Mouse0");
        Assert.Equal("hol_wood(Clone)", Find("wall").transform.GetChild(0).name);
    }

    [Fact]
    public void SemiAutomaticFiresOncePerPressAutomaticWhileHeld()
    {
        // Worked counts: 8 drops to 7 with Mouse0 held for 60 frames and to 6 after Fire1. With
        // buttonhold set it falls to 3, three shots in the same 60 frames.
        Play("Mouse1 Mouse0 *60");
        Assert.Equal(7, Get<int>(Pistol, "currentbullets"));
        Play("Mouse1 Fire1=1 *60");
        Assert.Equal(6, Get<int>(Pistol, "currentbullets"));
        Set(Pistol, "buttonhold", true);
        Play("Mouse1 Mouse0 *60");
        Assert.Equal(3, Get<int>(Pistol, "currentbullets"));
    }

    [Fact]
    public void ReloadingKeepsWhatDoesNotFit()
    {
        // Worked case: 5 loaded and 6 in reserve. With the walk input nothing loads; alone, the
        // reload takes 3 to reach 8 and leaves 3 in reserve.
        Set(Pistol, "currentbullets", 5);
        Set(Pistol, "perreload", 6);
        Inv.resources[0] = 6;
        Play("X Vertical=1");
        Assert.Equal(5, Get<int>(Pistol, "currentbullets"));
        Play("X");
        Assert.Equal(8, Get<int>(Pistol, "currentbullets"));
        Assert.Equal(3, Inv.resources[0]);
    }

    [Fact]
    public void ReloadLoadsWhatIsLeftAndNothingFromNone()
    {
        // From 0 with 3 spare, the reload loads all 3; a reload from an empty reserve changes
        // nothing and leaves reloading false.
        Set(Pistol, "currentbullets", 0);
        Inv.resources[0] = 3;
        Play("X");
        Assert.Equal(3, Get<int>(Pistol, "currentbullets"));
        Assert.Equal(0, Inv.resources[0]);
        Play("wait 100", "X");
        Assert.Equal(3, Get<int>(Pistol, "currentbullets"));
        Assert.False(Get<bool>(Pistol, "reloading"));
    }

    [Fact]
    public void ZombieDamage()
    {
        Play("");
        // Taking 10 from the head part leaves 1zombie's Health at 80 after the wait. Zero head
        // health shrinks the head to zero scale and leaves exactly one blood(Clone) under
        // tempobjects.
        Hp("head").hp -= 10;
        Play("wait 2");
        Assert.Equal(80, Hp("1zombie").hp);
        Hp("head").hp = 0;
        Play("wait 3");
        Assert.Equal(Vector3.zero, Find("head").transform.localScale);
        Assert.Single(Find("tempobjects").transform.Cast<Transform>(), t => t.name == "blood(Clone)");
    }

    [Fact]
    public void ZombiesChaseHitBiteAndDie()
    {
        Play("Vertical=1 *120");
        GameObject zombie = Find("1zombie");
        Assert.True(zombie.GetComponent<zombiescript>().timeseeplayer > 0);
        PlayerMovement player = Find("Player").GetComponent<PlayerMovement>();
        // Waits for bitemount to fall below 20, capped at 600 frames so a missed bite cannot loop
        // forever.
        for (int frame = 0; frame < 600 && player.bitemount >= 20; frame++)
        {
            Play("");
        }
        Assert.Equal(90, Hp("Player").hp);
        Assert.Equal(zombie, player.lastzombiehit);
        Play("Vertical=1 *30");
        Assert.Equal(6, player.transform.position.z, 2);
        // Twenty E presses bring bitemount back to 20 and leave the zombie at z 9.
        for (int press = 0; press < 20; press++)
        {
            Play("E");
        }
        Play("");
        Assert.Equal(20, player.bitemount);
        Assert.Equal(9, zombie.transform.position.z, 1);

        // A dead body moves the zombie under tempobjects, frees its Rigidbody and removes
        // zombiescript.
        Hp("body").hp = -100;
        Play("wait 3");
        Assert.Equal(Find("tempobjects").transform, zombie.transform.parent);
        Assert.False(Find("body").GetComponent<Rigidbody>().isKinematic);
        Assert.Null(zombie.GetComponent<zombiescript>());
    }

    [Fact]
    public void CamerasSwitchAsThePlayerWalks()
    {
        Play("");
        Assert.True(Find("startcam").activeSelf);
        Assert.False(Find("doorcam").activeSelf);
        Play("Horizontal=-1 *60", "Vertical=1 *60");
        Assert.False(Find("startcam").activeSelf);
        Assert.True(Find("doorcam").activeSelf);
    }

    [Fact]
    public void AimLineOnlyWithEasyAim()
    {
        Play("");
        Assert.Null(Child("pistol", "aimline"));
        Load("easyaim", 1);
        Play("");
        Assert.NotNull(Child("pistol", "aimline"));
    }

    [Fact]
    public void SaveAndLoadEachPart()
    {
        // Each change touches one saved part; the save writes 4 files into Saves/defaultsave.
        Find("keydoor").GetComponent<door>().open = true;
        Find("gundrop").transform.position = new Vector3(1, 1, -3);
        Find("1zombie").GetComponent<zombiescript>().timeseeplayer = 2;
        Find("1zombie").transform.position = new Vector3(3, 1, 12);
        Hp("head").hp = 30;
        Play("save");
        Assert.Equal(4, Directory.GetFiles(Path.Combine(data, "Saves", "defaultsave")).Length);

        Find("keydoor").GetComponent<door>().open = false;
        UnityEngine.Object.Destroy(Find("gundrop"));
        UnityEngine.Object.Destroy(Find("herb"));
        Find("1zombie").transform.position = new Vector3(0, 1, 10);
        Play("", "load");
        Assert.True(Find("keydoor").GetComponent<door>().open);
        // Load undoes the later changes: the drop is back under gunsave at z -3, the herb is
        // recreated as a clone, and the zombie is restored with its timer and head health.
        GameObject drop = Find("gunsave").transform.GetChild(0).gameObject;
        Assert.Equal(("shotgun", -3f), (drop.GetComponent<gunpickup>().gun, drop.transform.position.z));
        Assert.Equal(3, Find("herb(Clone)").transform.position.z);
        Assert.Equal(3, Find("items").transform.childCount);
        GameObject zombie = Find("zombies").transform.GetChild(0).gameObject;
        Assert.Equal(2, Find("zombies").transform.childCount);
        Assert.Equal(new Vector3(3, 1, 12), zombie.transform.position);
        Assert.Equal(2, zombie.GetComponent<zombiescript>().timeseeplayer, 1);
        Assert.Equal(30, zombie.transform.GetChild(0).GetComponent<Health>().hp);
    }

    [Fact]
    public void LoadWithoutSaveOrWithUnknownItemName()
    {
        string log = Log(() => Play("load"));
        // Split yields one more piece than there are matches, so Length - 1 counts the message:
        // once for each of the 4 missing files.
        Assert.Equal(4, log.Split("Save file not found.").Length - 1);
        Assert.Equal(2, Find("zombies").transform.childCount);

        Directory.CreateDirectory(Path.Combine(data, "Saves", "defaultsave"));
        // The arrays run in parallel: entry i of each describes one item, so key sits at (1, 1,
        // 7).
        File.WriteAllText(Path.Combine(data, "Saves", "defaultsave", "itemSave.json"),
            "{\"itemnames\":[\"bogus\",\"key\"],\"posx\":[0,1],\"posy\":[1,1],\"posz\":[0,7],\"rotx\":[0,0],\"roty\":[0,0],\"rotz\":[0,0]}");
        log = Log(() => Play("load"));
        Assert.Contains("Prefab not found for item name: bogus", log);
        // The bogus entry is logged and skipped, and items ends with only the key.
        Assert.Equal(7, Find("key(Clone)").transform.position.z);
        Assert.Equal(1, Find("items").transform.childCount);
    }
}
