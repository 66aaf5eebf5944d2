/*
 * A cutscene command that builds a DOTween sequence from its child commands, appending each
 * command's tween so they run one after another. It can also sit in another trigger's list, where
 * Execute appends the built sequence after the base command's. A top-level trigger builds its
 * sequence when enabled in play mode. On finishing it calls End, which gives input back if it or a
 * nested trigger locked it, disables the component, raises Completed and tries to open a pending
 * player-menu page.
 */
using IxviVex.InputSystem;
using DG.Tweening;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System;

[ExecuteInEditMode]
[Serializable]
public class SequenceTrigger : SequenceCommand
{
    /// <summary>
    /// Nested triggers set SubSequence so they neither build on enable nor call End on their own
    /// completion.
    /// </summary>
    [HideInInspector] public bool SubSequence = false;
    [HideInInspector] public StateCheck SubStateCheck;

    [ReadOnlyWhenPlaying, SerializeField]
    public List<SequenceCommand> Commands = new List<SequenceCommand>();
    [HideInInspector] public bool EndsOnSequenceFinish = true;
    public bool DisableInputOnStart = false;

    private Sequence _sequence;

    public Action Completed;
    private bool _finishingEarly;
    private bool _inputDisabled;

    /// <summary>
    /// Page index for a pending player-menu open; -1 means none. It is cleared only when the menu
    /// service reports success, otherwise it is retried on the next End.
    /// </summary>
    public static int OpenMenu = -1;

    public virtual void OnEnable()
    {
        if (Application.isPlaying && !SubSequence)
        {
            CreateSequence(EndsOnSequenceFinish);
        }
    }

    private void OnDisable()
    {
        if (_sequence != null && _sequence.IsActive())
        {
            _sequence.Kill();
        }
        // Clears the cutscene flag whenever any trigger is disabled, including through End.
        TriggerService.InCutscene = false;
    }

    public override Sequence Execute()
    {
        return base.Execute().Append(CreateSequence(false));
    }

    public virtual Sequence CreateSequence(bool end)
    {
        if(Commands == null)
        {
            Commands = new List<SequenceCommand>();
        }
        _finishingEarly = false;
        _inputDisabled = false;
        _sequence = DOTween.Sequence();

        foreach (SequenceCommand command in Commands)
        {
            // A nested trigger whose SubStateCheck fails is skipped entirely.
            if (command is SequenceTrigger trigger && !trigger.SubStateCheck.Output())
            {
                continue;
            }

            _sequence.Append(command.Execute());
            // Must follow Execute, because the nested trigger's CreateSequence, called inside
            // Execute, sets the _inputDisabled read here.
            _inputDisabled |= command is SequenceTrigger nested && nested._inputDisabled;
        }
        if (end && !SubSequence)
        {
            _sequence.OnComplete(() => { End(); });
        }
        // Input is locked only outside dialogue. End gives input back only if this build, or a
        // nested trigger in it, locked it.
        if (DisableInputOnStart && !DialogueService.InDialogue)
        {
            _inputDisabled = true;
            PlayerUnit.Instance.DisableInput();
            MenuService.Instance.CutsceneForceNoMenu = true;
            MenuService.Instance.HideHud(true);
            InteractObject.DisableInteractions(true);
        }
        return _sequence;
    }

    public void Pause()
    {
        _sequence.Pause();
    }
    public void Play()
    {
        _sequence?.Play();
    }
    public bool IsFinishingEarly()
    {
        return _finishingEarly;
    }
    public void Kill(bool finishEarlyCommands = true)
    {
        _finishingEarly = true;
        // Clears OnComplete before killing with complete = true, so jumping to the end does not
        // run End; End is called once below instead.
        _sequence.OnComplete(null);
        _sequence.Kill(true);
        if (finishEarlyCommands)
        {
            foreach (SequenceCommand command in Commands)
            {
                command.FinishEarly();
            }
        }
        End();
    }

    public void PlayToSkip()
    {
        // Builds a fresh sequence and kills it at once, jumping every tween to its end state.
        CreateSequence(EndsOnSequenceFinish);
        Kill(true);
    }

    public void End()
    {
        DebugService.Log("Finished trigger: " + name);
        if (_inputDisabled)
        {
            PlayerUnit.Instance.EnableInput();
            MenuService.Instance.CutsceneForceNoMenu = false;
            MenuService.Instance.HideHud(false);
            InteractObject.DisableInteractions(false);
        }
        // Disabling runs OnDisable, which kills any active sequence and clears
        // TriggerService.InCutscene before Completed is raised.
        this.enabled = false;
        Completed?.Invoke();
        TryOpenMenuFromCommand();
    }

    public static void TryOpenMenuFromCommand()
    {
        if (OpenMenu != -1 && MenuService.Instance.OpenPlayerMenuOnSpecificPage(OpenMenu))
        {
            OpenMenu = -1;
        }
    }
}
