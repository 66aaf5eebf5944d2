/*
 * Static registry and runner for cutscene triggers. On each scene load it maps the names of
 * objects tagged Trigger to their SequenceTrigger, and PlayTrigger looks one up, enables it and
 * listens for Completed. Finished runs on completion and on every failed lookup: it unsubscribes,
 * clears the cutscene flag and raises OnTriggerEnded, so callers get an end event even when
 * nothing plays. Only one current trigger is tracked at a time.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class TriggerService : MonoBehaviour
{
    public static TriggerService Instance;
    static Dictionary<string, SequenceTrigger> Triggers;

    public static bool InCutscene = false;
    public static event Action OnTriggerEnded, OnTriggerStarted;

    static SequenceTrigger _currentTrigger;
    void OnEnable()
    {
        if (Instance == null)
        {
            // The first enabled instance is kept; later ones destroy their own object.
            Instance = this;
        }
        else
        {
            Destroy(gameObject);
        }
        SceneManager.sceneLoaded += LoadTriggers;
        // sceneLoaded does not fire for a scene already loaded, so the registry is filled once by
        // hand; LoadTriggers ignores its arguments.
        LoadTriggers(new Scene(), LoadSceneMode.Single);
    }
    private void OnDisable()
    {
        SceneManager.sceneLoaded -= LoadTriggers;
    }

    static void LoadTriggers(Scene scene, LoadSceneMode mode)
    {
        // Rebuilt on every load. FindGameObjectsWithTag returns only active objects, a duplicate
        // name keeps the first found, and an object without the component maps to null.
        Triggers = new Dictionary<string, SequenceTrigger>();
        GameObject[] triggerObjects = GameObject.FindGameObjectsWithTag("Trigger");
        foreach (GameObject triggerObject in triggerObjects)
        {
            string name = triggerObject.name;
            if (!Triggers.ContainsKey(name))
            {
                Triggers.Add(name, triggerObject.GetComponent<SequenceTrigger>());
            }
        }
    }

    public static void Finished()
    {
        if (_currentTrigger != null)
        {
            // Unsubscribing keeps a later Completed from this trigger from ending whichever
            // trigger is current then.
            _currentTrigger.Completed -= Finished;
        }
        InCutscene = false;
        _currentTrigger = null;
        OnTriggerEnded?.Invoke();
    }

    public static void PlayTrigger(string triggerName)
    {
        if(Triggers == null)
        {
            // Lazy load for calls made before any instance was enabled.
            LoadTriggers(new Scene(), LoadSceneMode.Single);
        }

        if (!Triggers.ContainsKey(triggerName))
        {
            // Fallback for untagged triggers: GameObject.Find only returns active objects, and a
            // found object without the component ends at once, as a missing trigger does.
            if(GameObject.Find(triggerName) != null)
            {
                SequenceTrigger trigger = GameObject.Find(triggerName).GetComponent<SequenceTrigger>();
                if(trigger != null)
                {
                    _currentTrigger = trigger;
                }
                else
                {
                    Finished();
                    return;
                }
            }
            else
            {
                DebugService.Log("Warning! Trigger was not found!! Check your trigger name: |" + triggerName + "|");
                Finished();
                return;
            }
        }
        else
        {
            _currentTrigger = Triggers[triggerName];
            // A registered trigger whose object is inactive now ends at once rather than playing.
            if (!_currentTrigger.gameObject.activeInHierarchy)
            {
                DebugService.Log("Warning! Trigger GameObject was not active in hierarchy! Check your trigger: |" + triggerName + "|");
                Finished();
                return;
            }
        }
        OnTriggerStarted?.Invoke();
        InCutscene = true;
        // Enabling runs the trigger's OnEnable, which builds its sequence unless it is a
        // SubSequence.
        _currentTrigger.enabled = true;
        _currentTrigger.Completed += Finished;
    }

    public static void PlayAndSkipTrigger(string triggerName)
    {
        if (Triggers == null)
        {
            LoadTriggers(new Scene(), LoadSceneMode.Single);
        }

        if (!Triggers.ContainsKey(triggerName))
        {
            DebugService.Log("Warning! Trigger was not found!! Check your trigger name: |" + triggerName + "|");
            return;
        }
        // Skipping looks up only the tagged registry and sets neither the current trigger nor
        // InCutscene.
        Triggers[triggerName].PlayToSkip();
    }

    public static void FakeCutsceneStart()
    {
        // Marks a cutscene with no trigger behind it; a later Finished clears the flag.
        InCutscene = true;
        OnTriggerStarted?.Invoke();
    }

    public static void KillCurrentTrigger(bool finishEarlyCommands = true)
    {
        // Does nothing when no trigger is current.
        _currentTrigger?.Kill(finishEarlyCommands);
    }
    public static void EndCurrentTrigger()
    {
        _currentTrigger.End();
    }
}
