/*
 * Runs queued ControlEvents one at a time in a coroutine started in Start. Each event is taken
 * from the front and its Do is applied. When QCanSave is set, the event is appended to the saved
 * list and the whole list is written as JSON to "autosave". Act then runs, and the loop waits the
 * seconds Act returned. load reads such a list back, and reprocessEvents replays only the Do calls
 * before calling the OnEventsReprocessed hook.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Processes the game's events one at a time, and keeps the title's in the autosave.
/// </summary>
public class Control : MonoBehaviour
{
    public bool QCanSave;
    public bool QReprocessingEvents;

    private List<ControlEvent> myPending = new List<ControlEvent>();
    private List<ControlEvent> mySaved = new List<ControlEvent>();

    // Keep each event's type in the save
    private static JsonSerializerSettings mySettings = new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Auto };

    protected virtual void Start()
    {
        StartCoroutine(processEvents());
    }

    /// <summary>
    /// With qFront set, e goes ahead of every pending event and runs next.
    /// </summary>
    public void addEvent(ControlEvent e, bool qFront = false)
    {
        if (QReprocessingEvents)
            return; // already in the list being reprocessed

        if (qFront)
            myPending.Insert(0, e);
        else
            myPending.Add(e);
    }

    private IEnumerator processEvents()
    {
        while (true)
        {
            if (myPending.Count == 0)
            {
                // When the queue is empty, the loop checks again on the next frame.
                yield return null;
                continue;
            }

            ControlEvent e = myPending[0];
            myPending.RemoveAt(0);
            float wait = 0;
            // If Do throws, the event is neither saved nor shown. If Act throws, wait stays 0. In
            // both cases the exception is logged and the loop goes on with the next event.
            try
            {
                e.Do(this);
                if (QCanSave)
                {
                    // The event is saved after Do and before Act, so the file holds every event
                    // whose model change ran.
                    mySaved.Add(e);
                    save("autosave");
                }
                wait = e.Act();
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
            }
            yield return new WaitForSeconds(wait);
        }
    }

    private static string path(string name)
    {
        return Path.Combine(Application.persistentDataPath, name + ".json");
    }

    private void save(string name)
    {
        Directory.CreateDirectory(Application.persistentDataPath);
        // TypeNameHandling.Auto writes the concrete event types, so load can recreate the
        // subclasses.
        File.WriteAllText(path(name), JsonConvert.SerializeObject(mySaved, Formatting.Indented, mySettings));
    }

    public List<ControlEvent> load(string name)
    {
        // A missing save gives an empty list, not an error.
        if (!File.Exists(path(name)))
            return new List<ControlEvent>();

        return JsonConvert.DeserializeObject<List<ControlEvent>>(File.ReadAllText(path(name)), mySettings);
    }

    public void reprocessEvents(List<ControlEvent> events)
    {
        // While this flag is set, addEvent drops the events that Do calls add.
        QReprocessingEvents = true;
        foreach (ControlEvent e in events)
        {
            e.Do(this);
        }
        QReprocessingEvents = false;
        // The replayed events join the saved list, so the next autosave writes them again with the
        // new ones.
        mySaved.AddRange(events);

        OnEventsReprocessed();
    }

    public virtual void OnEventsReprocessed()
    {
    }
}
