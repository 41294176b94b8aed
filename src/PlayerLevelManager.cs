/*
 * Keeps the player's experience as a float and turns it into a fractional level through the
 * exponential curve in ExpToLevel, which CurrentLevel walks upward. Experience comes in from item
 * drops through AddExperience, scaled by a stored rate. Every change to the total goes through the
 * Experience setter, which raises the level-up and experience events. Save and load events write
 * and read the total per slot id; OnEnable attaches those handlers and OnDisable removes them.
 */
using System;
using Game.DataBase;
using GALMEZA.Game.SaveLoadModule;
using UnityEngine;

#pragma warning disable 67

public class PlayerLevelManager : SingletonMonoBehaviour<PlayerLevelManager>
{
    

    private float _experience;
    public const string EXPERIENCE_KEY = "EXPERIENCE";
    public const string EXPERIENCE_RATE_KEY = "EXPERIENCE_RATE_KEY";
    private float _experienceRate = 0f;
    public float CurrentLevel
    {
        get
        {
            // Steps i up while the next threshold is reached, then adds the share of the way to
            // the following one. Example: experience 10 passes level 1 (0) and level 2 (about
            // 7.72) but not level 3 (about 16.63), giving 2 + (10 - 7.72) / (16.63 - 7.72), about
            // 2.26.
            float i = 0;
            while (_experience >= ExpToLevel(i+1))
            {
                i += 1;
            }

            i += (_experience - ExpToLevel(i)) / (ExpToLevel(i + 1) - ExpToLevel(i));

            return i;
        }
    }
//    y = 50 * 2^(0.2070683x) -50
    public static float ExpToLevel(float level)
    {
        // The curve already gives 0 at level 1, and the clamp keeps levels below 1 at 0 instead of
        // going negative.
        if (level <= 1)
        {
            return 0;
        }

        return 50*Mathf.Pow(2,0.2070683f*(level-1))-50;
    }
    public float Experience
    {
        get { return _experience; }
        set
        {
            // The level is read before and after the change, so only a change in its whole-number
            // part counts. A jump over several levels sends one event with the new level, and a
            // drop to a lower level also fires it.
            var previousLevel = CurrentLevel;
            Debug.Log("Adding exp " + (value - _experience));
            _experience = value;
            var level = CurrentLevel;

            if ((int) level != (int) previousLevel)
            {
                GoogleAnalyticsService.SendEvent("Player", "LevelUp", (int)level);

                if (OnPlayerLevelUp != null)
                    OnPlayerLevelUp((int) level);
            }

            if (OnAddExperience != null)
            {
                OnAddExperience(CurrentLevel);
            }
        }
    }

    public float ExperienceRate
    {
        get
        {
            // A cached 0 means the rate has not been read yet, so it is loaded with 1 as the
            // default. A stored rate of 0 is therefore read again on every get.
            if (_experienceRate == 0)
            {
                _experienceRate = SafePlayerPrefs.GetFloat(EXPERIENCE_RATE_KEY, 1);
            }

            return _experienceRate;
        }
        set
        {
            SafePlayerPrefs.SetFloat(EXPERIENCE_RATE_KEY, value);
            _experienceRate = value;
        }
    }

    public static event Action<int> OnPlayerLevelUp = a => { };
    public static event Action<float> OnAddExperience = a => { };

    public void UpdateUI()
    {
        if (OnAddExperience != null)
        {
            OnAddExperience(CurrentLevel);
        }
    }
    public void AddExperience(int value)
    {
        Experience += (value* ExperienceRate);
    }

    public void OnEnable()
    {
        SaveController.OnSave += Serialize;
        SaveController.OnLoad += Deserialize;


        CraftManager.OnTakeItem += OnTakeItem;

        DataBaseManager.OnGetDrop += OnGetDrop;
    }

    private void OnDisable()
    {
        SaveController.OnSave -= Serialize;
        SaveController.OnLoad -= Deserialize;
        CraftManager.OnTakeItem -= OnTakeItem;

        DataBaseManager.OnGetDrop -= OnGetDrop;
    }

    private void OnTakeItem()
    {
    }

    private void OnGetDrop(System.Collections.Generic.List<InventoryRecord> list)
    {
        // Earns one point per record in the list, not per unit of a record's Count.
        AddExperience(list.Count);
    }

    private void Serialize(int id)
    {
        SafePlayerPrefs.SetFloat(EXPERIENCE_KEY + id, Experience);
    }

    private void Deserialize(int id)
    {
        // Loading goes through the setter, so it can fire the level-up event and analytics. A slot
        // with nothing saved loads 0.
        Experience = SafePlayerPrefs.GetFloat(EXPERIENCE_KEY + id, 0);
    }

    public float GetExpToNextLevel(int experience)
    {
        var level = (int)CurrentLevel;
        // Uses the whole level from the current total but the experience passed in. The result is
        // the share of that level already covered; at level 2 with 10 passed in, about 0.26.
        return (experience - ExpToLevel(level)) / (ExpToLevel(level+1) - ExpToLevel(level));
    }

    private void FishingSucseed(bool state)
    {
        if (state == false)
        {
            return;
        }

        Experience = Experience + 5;
    }

    private void GetExpForCraft(int deep)
    {
        Experience += (int) Mathf.Pow(5, (deep - 1));
        Debug.Log(deep);
    }
}
