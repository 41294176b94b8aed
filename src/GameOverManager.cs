/*
 * Handles player death and respawn. Once the player starts, GameOver is subscribed to health
 * reaching its minimum. GameOver opens the game-over UI, keeps or sets a respawn deadline three
 * minutes ahead, marks the player dead and saves the deadline under a global key. Respawn moves
 * the character to the spawn location, restores stats, clears the dead state and deletes that key.
 * The spawn location comes from memory, then the saved key, then the PlayerSpawn position.
 */
using GALMEZA.Game.SaveLoadModule;
using GALMEZA.Patterns;
using System;
using UnityEngine;

public class GameOverManager : SingletonMonoBehaviour<GameOverManager>
{
    public GameOverUIConroller GameOverUIConroller;

    public const string GAME_OVER_KEY = "GameOver";
    private DateTime dieTime;

    [SerializeField]
    private Vector3 _spawnLocation = Vector3.zero;
    private string SpawLocationKey = "SPAWN_KEY";

    private void OnEnable()
    {
        // Health can be reached only after the player starts, so the GameOver hookup waits for
        // that event.
        PlayerStats.OnPlayerStart += PlayerStart;
    }

    private void PlayerStart()
    {
        PlayerStats.Instance.Health.OnBecomeMin += GameOver;
    }

    
    private void OnDisable()
    {
        PlayerStats.OnPlayerStart -= PlayerStart;
        if (PlayerStats.Instance)
            PlayerStats.Instance.Health.OnBecomeMin -= GameOver;
    }


    [ContextMenu("GameOver")]
    public void GameOver()
    {
        GameUIManager.Instance.SetActiveController(this.GameOverUIConroller);

        // A deadline already saved is kept, so a repeated GameOver does not restart the countdown;
        // only a new death sets now plus 180 seconds and sends the analytics event.
        if (!Load())
        {
            dieTime = TimeManager.CurrentDateTime.AddSeconds(180);
            GoogleAnalyticsService.SendEvent("Game", GAME_OVER_KEY, "true", 0);
        }
        SetDead(true);
        Save();
        SaveController.Instance.SaveAll(SaveController.GlobalSaveId);
    }



    private void Save()
    {
        // Written with DateTime.ToString and read back with DateTime.TryParse, both using the
        // current culture.
        SaveController.WriteKey(GAME_OVER_KEY, dieTime.ToString(), SaveController.GlobalSaveId);
    }

    private bool Load()
    {
        string saved = SaveController.GetKey<string>(GAME_OVER_KEY, SaveController.GlobalSaveId);
        return DateTime.TryParse(saved, out dieTime);
    }

    private void Clear()
    {
        SaveController.DeleteKey(GAME_OVER_KEY, SaveController.GlobalSaveId);
    }

    public DateTime DieTime
    {
        get
        {
            // An unset deadline reads as the current time, so the remaining time shows as zero.
            if (dieTime == default(DateTime))
            {
                return TimeManager.CurrentDateTime;
            }
            return dieTime;
        }
    }

    Vector3 savedSpawnLocation {
        get=> GALMEZA.Patterns.Base.ToVector(SaveController.GetKey<string>(SpawLocationKey, SaveController.GlobalSaveId));
        // The setter ignores value and writes SpawnLocation with three decimals;
        // SetRaspawnPosition assigns _spawnLocation first, so the same position is stored.
        set => SaveController.WriteKey(SpawLocationKey, SpawnLocation.ToString("F3"), SaveController.GlobalSaveId);
    }

    Vector3 SpawnLocation
    {
        get
        {
            // Zero means not known yet: the saved key is tried first, then the PlayerSpawn
            // position.
            if(_spawnLocation == Vector3.zero)
            {
                _spawnLocation = savedSpawnLocation;
            }


            if(_spawnLocation == Vector3.zero)
            {
                _spawnLocation = PlayerSpawn.Instance.transform.position;
                return _spawnLocation;
            }

            return _spawnLocation;
        }
    }

    [ContextMenu("Respawn")]
    public void Respawn()
    {
        GameUIManager.Instance.SetActiveController(GameUIManager.Instance.GetControllerRecursive<GALMEZA.Game.UI.GameCanvasUIController>());
        dieTime = TimeManager.CurrentDateTime;
        CharacterMove.Instance.transform.position = SpawnLocation;
        GameUIManager.Instance.SetActiveController(GameUIManager.ControllerNames.GameCanvasUIController);

        PlayerStats.Instance.SetStats(0.25f);
        GoogleAnalyticsService.SendEvent("Game", GAME_OVER_KEY, "false", 0);
        SetDead(false);
        // Removing the key lets the next GameOver start a new countdown.
        Clear();
    }

    public void SetRaspawnPosition(Vector3 position)
    {
        _spawnLocation = position;
        savedSpawnLocation = position;
    }
    /// <summary>
    /// Dead turns off hand and look IK, sets the animator's Dead flag and stops the stats ticking;
    /// alive restores all three.
    /// </summary>
    public void SetDead(bool state)
    {
        CharacterMove.Instance.DoHandsIk = !state;
        CharacterMove.Instance.DoLookIk = !state;

        CharacterMove.Instance._animator.SetBool("Dead", state);
        PlayerStats.Instance.IsStatsTick = !state;
    }
}
