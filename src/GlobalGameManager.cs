using GALMEZA.Game.SaveLoadModule;

/// <summary>
/// Game-wide state. A game is new while its save slot has never been saved, unless set otherwise for that slot.
/// </summary>
public static class GlobalGameManager
{
    private static string _setForSlot;
    private static bool _isNewGame;

    public static bool IsNewGame
    {
        get { return _setForSlot == SaveController.SlotPath(SaveController.GlobalSaveId) ? _isNewGame : !SaveController.HasSave(SaveController.GlobalSaveId); }
        set
        {
            _setForSlot = SaveController.SlotPath(SaveController.GlobalSaveId);
            _isNewGame = value;
        }
    }
}
