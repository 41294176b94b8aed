/*
 * Runs timed shipwreck events on the world map. Each GameTimeEvent subclass owns a TimeEvent under
 * its own key. WreckManager initializes the events when the player starts and checks them whenever
 * the map opens. A check gives an active event a free ShipWreckGenerator from Awalible and
 * releases it when the event ends. Active maps event keys to their wrecks: Update writes each
 * wreck's remaining time on its map pointer, and on save active wrecks store their state while the
 * rest delete theirs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GALMEZA.Game.GlobalMap;
using UnityEngine;

[System.Serializable]
public class FirstWreckEvent : GameTimeEvent
{
    public override string EVENT_KEY
    {
        get
        {
            return "FIRST_WRECK";
        }
    }


    public override void Initialize()
    {
        // Reinitialization reuses the existing TimeEvent: it is disposed, its stored data is
        // deleted and it is started again without notification.
        if (TimeEvent != null)
        {
            TimeEvent.Dispose();
            TimeEvent.Delete();
            TimeEvent.Initialization(false);
        }
        else
        {
            TimeEvent = new TimeEvent(EVENT_KEY, 0, 60);
        }
    }
}


public class GameTimeEvent : MonoBehaviour
{
    public TimeEvent TimeEvent;

    /// <summary>
    /// Each subclass must override this; reading it on the base class throws.
    /// </summary>
    public virtual string EVENT_KEY
    {
        get
        {
            throw new Exception("EVENT_KEY NOT INITED");
        }
    }

    public void CheckIsActive(WreckManager manager)
    {
        // A missing or uninitialized timer is set up before its state is read.
        if (TimeEvent == null || !TimeEvent.IsInited)
        {
            Debug.LogError("TimeEvent == null");
            Initialize();
        }

        if (TimeEvent.IsActive())
        {
            // A random wreck that no other event shows is taken from the manager's pool (none free: no
            // wreck yet); AddEvent ignores this if the key is already active, so repeated checks keep the
            // first pick.
            var free = manager.Awalible.Except(manager.Active.Values).ToArray();
            if (free.Length > 0) manager.AddEvent(EVENT_KEY, free.PeekRandom());
        }

        // Checked after IsActive, so an ended event first restarts its timer and then gives its
        // wreck back.
        if (TimeEvent.IsEnded())
        {
            Debug.LogError("TimeEvent.IsEnded()");
            Initialize();
            manager.RemoveEvent(EVENT_KEY);
        }
    }


    public virtual void Initialize()
    {
        Debug.LogError("Not Implemented.");
    }




    private void OnDisable()
    {
        Dispose();
    }

    protected virtual void Dispose()
    {
        if (this.TimeEvent != null)
        {
            this.TimeEvent.Dispose();
        }
    }
}

public class OfflineWreckEvent : GameTimeEvent
{
    public bool Notify;

    public override string EVENT_KEY
    {
        get
        {
            return "OFFLINE_DELAYED_WRECK";
        }
    }


    public override void Initialize()
    {
        if (TimeEvent != null)
        {
            TimeEvent.Dispose();
            TimeEvent.Delete();
            TimeEvent.Initialization(false);
        }
        else
        {
            // Only a freshly created event gets Initialization(Notify); reinitialization passes
            // false.
            TimeEvent = new TimeEvent(EVENT_KEY, 1440, 60);
            TimeEvent.Initialization(Notify);
        }
    }
}

public class RegularWreckEvent : GameTimeEvent
{
    public override string EVENT_KEY
    {
        get
        {
            return "GAME_DELAYED_WRECK";
        }
    }


    public override void Initialize()
    {
        // A timer that exists but is not initialized is replaced rather than restarted.
        if (TimeEvent != null && TimeEvent.IsInited)
        {
            TimeEvent.Dispose();
            TimeEvent.Delete();
            TimeEvent.Initialization(false);
        }
        else
        {
            // The second TimeEvent argument depends on whether PlayerPrefs already holds a value
            // under this event's key.
            if (!PlayerPrefs.HasKey(EVENT_KEY))
            {
                TimeEvent = new TimeEvent(EVENT_KEY, 0, 60);
                TimeEvent.Initialization(false);
            }
            else 
            {
                TimeEvent = new TimeEvent(EVENT_KEY, 90, 60);
                TimeEvent.Initialization(false);
            }
        }
    }
}

public class WreckManager : MonoBehaviour
{
    /// <summary>
    /// Pool of wrecks the events draw from; CheckIsActive picks only wrecks not already in Active.
    /// </summary>
    public ShipWreckGenerator[] Awalible;

    public GameTimeEvent[] AllEvents;

    /// <summary>
    /// The same length in two units: 3600 s = 60 min.
    /// </summary>
    public const int WRECK_SECONDS_LENGTH = 3600;
    public const int WRECK_MINUTES_LENGTH = 60;

    public const string WRECK_KEY = "WRECK_INSTANCE";
    /// <summary>
    /// Maps each event key to the wreck that event is showing.
    /// </summary>
    public Dictionary<string, ShipWreckGenerator> Active = new Dictionary<string, ShipWreckGenerator>();

    public void OnEnable()
    {
        GlobalMapController.OnGlobalMapSetActive += ListenSetActive;
        PlayerStats.OnPlayerStart += Initialize;
        GALMEZA.Game.SaveLoadModule.SaveController.OnSave += Save;
        // The map loads at its first opening, after the player's start: it initializes on loading.
        if (PlayerStats.Instance != null && PlayerStats.Instance.IsStatsTick)
            Initialize();
    }

    private void OnDisable()
    {
        GlobalMapController.OnGlobalMapSetActive -= ListenSetActive;
        PlayerStats.OnPlayerStart -= Initialize;
        GALMEZA.Game.SaveLoadModule.SaveController.OnSave -= Save;
    }


    [ContextMenu("Initialize")]
    public void Initialize()
    {
        if (Active == null)
        {
            Active = new Dictionary<string, ShipWreckGenerator>();
        }
        foreach (GameTimeEvent gameEvent in AllEvents)
        {
            gameEvent.Initialize();
        }
        foreach (ShipWreckGenerator item in Awalible)
        {
            item.Initialize();
        }
        // Runs the same checks as opening the map, so active events get their wrecks right away.
        ListenSetActive(true);
    }


    private void ListenSetActive(bool state)
    {
        if (state)
        {
            foreach (GameTimeEvent gameEvent in AllEvents)
            {
                gameEvent.CheckIsActive(this);
            }
        }
    }

    public void AddEvent(string Key, ShipWreckGenerator gen)
    {
        if (!Active.ContainsKey(Key))
        {
            // Adding a wreck opens the info panel on its island and moves the map camera over it,
            // so GlobalMapController must exist.
            GlobalMapController.Instance.infoPanel.SetInfo(gen.info);
            GlobalMapController.Instance.SetFocus(gen.transform.position);
            Debug.LogError("SetActive true" + Key);

            // The wreck is switched on here only when Load reports false.
            if (!gen.Load())
            {
                gen.SetActive(true);
            }

            Active.Add(Key, gen);
        }
    }

    public void RemoveEvent(string Key)
    {
        if (Active.ContainsKey(Key))
        {
            Debug.LogError("SetActive false" + Key);
            Active[Key].SetActive(false);
            // Clears the countdown title that Update wrote on the pointer.
            Active[Key].info.pointer.SetTitle(null);
            Active.Remove(Key);
        }
    }

    private void Update()
    {
        foreach (GameTimeEvent gameEvent in AllEvents)
        {
            if (Active.ContainsKey(gameEvent.EVENT_KEY))
            {
                // Titles are refreshed every frame from each active event's remaining time.
                Active[gameEvent.EVENT_KEY].info.pointer.SetTitle(gameEvent.TimeEvent.SecondsToEndString());
            }
        }
    }

    private void Save(int saveId)
    {
        // Wrecks outside Active delete their saved state, so only wrecks active at save time keep
        // any.
        foreach (var item in Awalible)
        {
            if (Active.ContainsValue(item))
            {
                item.Save();
            }
            else
            {
                item.Delete();
            }
        }
    }
}
