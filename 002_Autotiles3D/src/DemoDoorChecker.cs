/*
 * On start, when the "b_is_demo" flag is set, locks the linked door and gives it the demo
 * conversation; otherwise the door is left untouched.
 */
using DG.Tweening;
using FMODUnity;
using IxviVex.InputSystem;
using UnityEngine;
using UnityEngine.UI;

public class DemoDoorChecker : MonoBehaviour {
    public DoorObject door;
    public TextAsset demoConversation;

    private void Start() {
        if (BoolService.CheckBool("b_is_demo")) {
            door.Locked = true;
            door.SetConversation(demoConversation);
        }
    }
}
