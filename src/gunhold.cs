using UnityEngine;
using UnityEngine.Animations.Rigging;

/// <summary>
/// Each frame, shows or hides the gun models under this transform according to the inventory. In
/// hand mode (holster false) only the child named after the active gun is shown. If no child has
/// that name, both hand IK weights drop to zero. In holster mode the child named after the active
/// gun is hidden, unless it also fills the unselected slot. Any other child is shown if its name is
/// in the inventory and hidden if it is not. With noninv set, the active gun name comes from
/// noninvgun, but holster mode still reads invManager.guns.
/// </summary>
public class gunhold : MonoBehaviour
{
    [SerializeField] private bool holster;
    [SerializeField] private invmanager invManager;

    [SerializeField] private string noninvgun;
    [SerializeField] private bool noninv;

    [SerializeField] private TwoBoneIKConstraint lefthandconstraint;
    [SerializeField] private TwoBoneIKConstraint righthandconstraint;

    private bool empty;
    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        string activegun = "";
        if (!noninv)
        {
            activegun = invManager.activegun;
        }
        else
        {
            activegun = noninvgun;
        }
        empty = true;
        foreach (Transform child in transform)
        {
            if (child.transform.name == activegun)
            {
                empty = false;
                child.gameObject.SetActive(!holster);
                // The index here is the unselected slot, the opposite of the one invmanager uses
                // for activegun, so a gun held in both slots still shows on the holster.
                if (invManager.guns[invManager.selectedgun ? 0 : 1] == child.transform.name && holster)
                {
                    child.gameObject.SetActive(true);
                }
            }
            else if (holster && !invManager.guns.Contains(child.transform.name))
            {
                child.gameObject.SetActive(!holster);
            }
            else
            {
                child.gameObject.SetActive(holster);
            }
        }
        if (!holster && empty)
        {
            lefthandconstraint.weight = 0;
            righthandconstraint.weight = 0;
        }
    }
}
