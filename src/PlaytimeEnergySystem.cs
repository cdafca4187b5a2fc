/*
 * Refills game energy over real time and shows it on screen. The persistent instance (isUI false)
 * keeps the last fill time in PlayerPrefs, adds one energy per thirty minutes while energy is
 * below DataManager.maxGameEnergy, and writes the countdown to PlayerPrefs and to its timer text.
 * Instances with isUI set only draw the bar and count from DataManager, and hand their timer Text
 * to the persistent object found by name so the countdown appears there.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PlaytimeEnergySystem : MonoBehaviour
{
    public bool isUI;
    public Image energyBar;
    public Text energyBarText, timer;
    private TimeSpan timeSinceEnergyFill, timeToEnergyRefill;
    private DateTime lastEnergyFill;
    private int minutesToRefill = 30;

    public string debug;

    private static PlaytimeEnergySystem instanceRef;

    /// <summary>
    /// Only the logic instance is kept across scenes; any later copy is destroyed at once, so a
    /// single object counts refill time.
    /// </summary>
    void Awake()
    {
        if (!isUI)
        {
            //This makes sure the object will be kept while moving onto other scenes making it into a singleton
            if (instanceRef == null)
            {
                instanceRef = this;
                DontDestroyOnLoad(gameObject);
            }
            else
            {
                DestroyImmediate(gameObject);
            }
        }
    }

    void Start()
    {
        if (!isUI)
        {
            string string_init_energy = "Init Energy";
            // On the very first run energy starts full and the fill clock starts now; the unlock
            // flag keeps this from running again.
            if (DataManager.IsItemUnlocked(string_init_energy) == false)
            {
                DataManager.SetGameEnergy(DataManager.maxGameEnergy);
                PlayerPrefs.SetString("lastEnergyFill", DateTime.Now.ToString("o"));
                DataManager.UnlockItem(string_init_energy);
            }

            // The fill time is saved in the round-trip format, which parses back the same under
            // any region setting; with nothing saved it falls back to now.
            lastEnergyFill = DateTime.Parse(PlayerPrefs.GetString("lastEnergyFill", DateTime.Now.ToString()));
            Debug.Log(PlayerPrefs.GetString("lastEnergyFill"));
        }
        //UI
        else
        {
            if (energyBar != null)
            {
                energyBar.fillAmount = 1;
            }

            energyBarText.text = DataManager.GetGameEnergy() + "/" + DataManager.maxGameEnergy;

            if (timer != null)
            {
                GameObject.Find("GameTimeController").GetComponent<PlaytimeEnergySystem>().timer = timer;
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (!isUI)
        {
            // Elapsed time is taken from the fill time held in memory, before it is reloaded from
            // the saved string on the next line.
            timeSinceEnergyFill = System.DateTime.Now - lastEnergyFill;
            lastEnergyFill = System.DateTime.Parse(PlayerPrefs.GetString("lastEnergyFill", DateTime.Now.ToString()));

            timeToEnergyRefill = TimeSpan.FromMinutes(minutesToRefill) - timeSinceEnergyFill;
            PlayerPrefs.SetString("Energy Timer", string.Format("{0:D2}:{1:D2}", timeToEnergyRefill.Minutes, timeToEnergyRefill.Seconds));

            if (DataManager.GetGameEnergy() < DataManager.maxGameEnergy)
            {
                // Each refill advances the fill time by exactly thirty minutes rather than to now,
                // so extra time carries over: after 95 minutes away, three frames in a row each
                // add one energy and leave 5 minutes toward the next.
                if (timeSinceEnergyFill > TimeSpan.FromMinutes(minutesToRefill))
                {
                    DataManager.AddEnergy(1);
                    lastEnergyFill = lastEnergyFill + TimeSpan.FromMinutes(minutesToRefill);
                    PlayerPrefs.SetString("lastEnergyFill", lastEnergyFill.ToString("o"));
                }

                if (timer != null)
                {
                    timer.text = PlayerPrefs.GetString("Energy Timer");
                }
            }
            else
            {
                // At full energy the fill time is kept at now, so the thirty-minute countdown only
                // starts once energy drops below max.
                PlayerPrefs.SetString("lastEnergyFill", DateTime.Now.ToString("o"));

                if (timer != null)
                {
                    timer.text = string.Empty;
                }
            }
        }
        //UI
        else
        {
            if (energyBar != null)
            {
                energyBar.fillAmount = (float)DataManager.GetGameEnergy() / DataManager.maxGameEnergy;
            }

            energyBarText.text = DataManager.GetGameEnergy() + "/" + DataManager.maxGameEnergy;
        }

        // For UI instances timeSinceEnergyFill is never set and stays zero, so this shows
        // 00:30:00.
        debug = Convert.ToString(TimeSpan.FromMinutes(minutesToRefill) - timeSinceEnergyFill);
    }
}
