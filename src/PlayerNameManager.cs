/*
 * Loads the player's name from the cloud save into an input field on start, and saves it back when
 * Check accepts the typed text; rejected text shows a message and starts a fresh load.
 */
using System.Text;
using UnityEngine;
using System.Xml.Serialization;
using Game.DataBase;
using UnityEngine.UI;


public class PlayerNameManager : MonoBehaviour
{
    public const string NAME_KEY = "PLAYER_NAME";
    public InputField InputField;
    void Start()
    {
        // Asks the cloud service for the saved name. The name comes back as the snapshot's bytes.
        AutoSingletonMonoBehaviour<CloudServicesManager>.Instance.LoadData(NAME_KEY, LoadResult);
    }


    void LoadResult(GP_SpanshotLoadResult result)
    {
        // Removing the handler first keeps a later result of that event from running it again.
        GooglePlaySavedGamesManager.ActionGameSaveResult -= LoadResult;
        Debug.Log("ActionGameSaveResult: " + result.Message);

        if (result.isSuccess)
        {//load

            InputField.text = Encoding.Default.GetString(result.Snapshot.bytes);
        }
        else
        {
            //new game
            InputField.text =  "BAD CONNECTION";
        }
    }

    public void Check(InputField inputField)
    {
        var text = inputField.text;


        for (int i = 0; i < inputField.text.Length; i++)
        {
            // The length test sits inside the loop, so text over 12 characters fails on its first
            // character. Empty text skips the loop and is saved as it is.
            if (!char.IsLetterOrDigit(inputField.text, i) || text.Length > 12)
            {
                InputField.text = "WRONG INPUT";
                Debug.Log("Wrong Name");
                // Calling Start reloads the saved name, which replaces the error text when the
                // result arrives.
                Start();

                return;
            }
        }

        AutoSingletonMonoBehaviour<CloudServicesManager>.Instance.SaveData(NAME_KEY, Encoding.Default.GetBytes(text));
    }
}
