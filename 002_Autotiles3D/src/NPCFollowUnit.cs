/*
 * Makes an NPC follow the player. When the player gets too far, it paths to a point near the
 * player and turns off its interaction collider. When it stops, it faces the player and turns the
 * collider back on after a delay. Following pauses during dialogue and cutscenes.
 */
using IxviVex;
using IxviVex.InputSystem;
using DG.Tweening;
using UnityEngine;
using UnityEngine.InputSystem;

public class NPCFollowUnit : NPCUnit
{
    public CustomPather pather;
    public GameObject InteractCollider;
    private Tween _interactTween;
    protected override void OnEnable()
    {
        base.OnEnable();
        OnFinishPath += SetInteractOn;
        InteractObject.OnEnableInteraction += SetInteractOn;
    }
    protected override void OnDisable()
    {
        base.OnDisable();
        _interactTween?.Kill();
        OnFinishPath -= SetInteractOn;
        InteractObject.OnEnableInteraction -= SetInteractOn;
    }

	protected override void Update()
	{
        base.Update();
        if (DialogueService.InDialogue ||
            TriggerService.InCutscene)
        {
            return;
        }
        float dist = GetDistanceFromPlayer();
        // Pathing starts only past 4.5 units. While pathing, the target point keeps updating until
        // the NPC is within 2.3 units.
        if (dist > 4.5f
            && !OnPath)
        {
            SetFollowPosition();
            pather.FindAndStartPath(PlayerUnit.Instance.followerPosition);
            InteractCollider.SetActive(false);
        }
        else if (OnPath
            && dist > 2.3f)
        {
            SetFollowPosition();
        }

        if (!OnPath)
        {
            var dir = GetDirectionFromVector3(PlayerUnit.Instance.transform.position - transform.position);
            SetDirectionForConversation(dir);
        }
    }
    private void SetFollowPosition()
    {
        // The follow point is 2 units from the player toward the NPC. An NPC 5 units east of the
        // player gets an offset of (2, 0, 0), set as a local position.
        Vector3 offset = (transform.position - PlayerUnit.Instance.transform.position).normalized * 2f;
        PlayerUnit.Instance.followerPosition.localPosition = offset;
    }
    private void SetInteractOn()
    {
        // Only one delayed re-enable can be pending, so a repeated event restarts the 0.66 s wait.
        _interactTween?.Kill();
        _interactTween = DOVirtual.DelayedCall(0.66f, delegate
		{
			// The conditions are checked again when the delay ends, because the NPC may have
			// started a new path or interaction may have been turned off.
			if (!OnPath
				&& !InteractObject.DisabledInteraction
				&& PlayerUnit.Instance.interactionChecker.GetLockingTriggerCount() < 1)
			{
				InteractCollider.SetActive(true);
			}
		});
    }
    private float GetDistanceFromPlayer()
    {
        return (transform.position - PlayerUnit.Instance.transform.position).magnitude;
    }
}
