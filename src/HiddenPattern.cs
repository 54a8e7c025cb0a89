/*
 * Hides a set of debug actions behind a knock sequence. The first PatternEvent call arms the
 * component and clears the buffer, and each Input call after that appends its name to the buffer.
 * The next PatternEvent call compares the buffer to a fixed digit string: a match turns on event
 * mode, and a mismatch disarms the component. In event mode, Input runs the action numbered by its
 * name instead of recording it. OnEnable and OnDisable both clear the state, so the sequence has
 * to be entered again after each toggle.
 */
using UnityEngine;

public class HiddenPattern : MonoBehaviour
{
    private string pattern;
    private bool eventReady = false;
    private bool eventMode = false;

    /// <summary>
    /// Inputs given before the first PatternEvent call are dropped.
    /// </summary>
    public void Input(string name)
    {
        if (eventReady)
        {
            if (eventMode)
            {
                if (name == "1")
                {
                    // Name "1" resets the profile: levels, best score, the item counts and both
                    // lists, then play points set from the default table.
                    SingletonMonoBehaviour<GameManager>.Instance.UserLevel = 1;
                    SingletonMonoBehaviour<GameManager>.Instance.UserCarportLevel = 1;
                    SingletonMonoBehaviour<GameManager>.Instance.BestSocre = 0;
                    SingletonMonoBehaviour<GameManager>.Instance.SetItem(SingletonMonoBehaviour<TableManager>.Instance.GetItemForType("exp"), 0);
                    SingletonMonoBehaviour<GameManager>.Instance.SetItem(SingletonMonoBehaviour<TableManager>.Instance.GetItemForType("gold"), 0);
                    SingletonMonoBehaviour<GameManager>.Instance.SetItem(SingletonMonoBehaviour<TableManager>.Instance.GetItemForType("ruby"), 0);
                    // int.Parse throws a FormatException if the play_point default is not an
                    // integer string, and the save below is then skipped.
                    SingletonMonoBehaviour<GameManager>.Instance.SetItem(SingletonMonoBehaviour<TableManager>.Instance.GetItemForType("playpoint"), int.Parse( SingletonMonoBehaviour<TableManager>.Instance.GetGameDefaultSet("play_point")));
                    SingletonMonoBehaviour<GameManager>.Instance.UserTimeMissionList.Clear();
                    SingletonMonoBehaviour<GameManager>.Instance.UserCarList.Clear();
                    SingletonMonoBehaviour<GameManager>.Instance.LobbyController.SpawnNewCar(1, false);
                    // The save runs only after every field has been reset, so it writes the whole
                    // reset state at once.
                    SingletonMonoBehaviour<DataManager>.Instance.Save(new string[]{"SaveData","data"});
                }
                if (name == "2")
                {
                    SingletonMonoBehaviour<GameManager>.Instance.AddItem(SingletonMonoBehaviour<TableManager>.Instance.GetItemForType("gold"),1000);
                    SingletonMonoBehaviour<DataManager>.Instance.Save(new string[] { "SaveData", "data" });
                }
                if (name == "3")
                {
                    SingletonMonoBehaviour<GameManager>.Instance.AddItem(SingletonMonoBehaviour<TableManager>.Instance.GetItemForType("ruby"), 30);
                    SingletonMonoBehaviour<DataManager>.Instance.Save(new string[] { "SaveData", "data" });
                }
                if (name == "4")
                {
                    Singleton<GooglePlayManager>.Instance.ActiveLeaderBoard();
                }
                // The two labels are refreshed after any input in event mode, even a name that
                // matches no action.
                SingletonMonoBehaviour<GameManager>.Instance.LobbyController.SetUserLevelLabel();
                SingletonMonoBehaviour<GameManager>.Instance.LobbyController.SetGoldLabel();

            }
            else
            {
                // Names are concatenated with no separator or length cap. A single extra or
                // missing entry makes the next check fail and disarms the component.
                pattern += name;
            }
        }
    }

    void OnEnable()
    {
       eventReady = false;
       eventMode = false;
       pattern = string.Empty;
    }
    void OnDisable()
    {
        eventReady = false;
        eventMode = false;
        pattern = string.Empty;
    }
    /// <summary>
    /// Once event mode is on, the buffer stops growing. Later calls therefore still find a match
    /// and keep event mode on.
    /// </summary>
    public void PatternEvent()
    {
        if (!eventReady)
        {
            eventReady = true;
            pattern = string.Empty;
        }
        else
        {
            if (pattern == "1443245153")
            {
                eventMode = true;
            }
            else
            {
                eventReady = false;
            }
        }
    }
}
