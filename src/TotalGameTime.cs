/*
 * Counts seconds of play on a persistent object, starting from the saved Total Game Time stat and
 * saving it every three seconds; UI instances find that object by tag and display its count.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class TotalGameTime : MonoBehaviour
{
    public bool isUI;
    public Text textTotalGameTime;
    public float totalGameTime;
    TotalGameTime totalGameTimeController;

    void Awake()
    {
        if (!isUI)
        {
            DontDestroyOnLoad(this);
        }
    }

    void Start()
    {
        if (!isUI)
        {
            totalGameTime = DataManager.GetStat("Total Game Time");
        }
        else
        {
            totalGameTimeController = GameObject.FindWithTag("TotalGameTime").GetComponent<TotalGameTime>();
        }
    }

    float timeToUpdate = 3f;
    void Update()
    {
        if (!isUI)
        {
            // Time.deltaTime is scaled, so time spent with a zero time scale is not counted.
            totalGameTime += Time.deltaTime;
            timeToUpdate -= Time.deltaTime;

            if (timeToUpdate <= 0f)
            {
                SaveTotalGameTime(totalGameTime);
                timeToUpdate = 3f;
            }
        }
        else
        {
            textTotalGameTime.text = ParseToTime(totalGameTimeController.totalGameTime);
        }
    }

    public static void SaveTotalGameTime(float value)
    {
        DataManager.SetStat("Total Game Time", value);
    }

    public static string ParseToTime(float value)
    {
        // Minutes and seconds come from the TimeSpan, but hours come from a plain division so they
        // do not wrap at 24: 3725.9 seconds becomes 1:02:05.
        System.TimeSpan minuteSecond = System.TimeSpan.FromSeconds((int)value);
        string mins_secs =  string.Format("{0:D2}:{1:D2}", minuteSecond.Minutes, minuteSecond.Seconds);
        long h = (long)(value / 3600);
        return h + ":" + mins_secs;
    }
}
